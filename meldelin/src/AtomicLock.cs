/*
 * Spin lock on one int: Lock busy-waits until it swaps 0 to 1, TryLock tries once, and Unlock
 * stores 0.
 */
using System.Threading;

internal class AtomicLock
{
    int atomic = 0;

    public void Lock()
    {
        do
        {

        } while (0 != Interlocked.Exchange(ref atomic, 1));
    }

    public void Unlock()
    {
        Interlocked.Exchange(ref atomic, 0);
    }

    public bool TryLock()
    {
        if (1 == Interlocked.Exchange(ref atomic, 1))
        {
            return false;
        }

        return true;
    }
}
