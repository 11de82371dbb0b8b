/*
 * Generic mutable holder for two values of independent types, exposed through read/write
 * properties.
 */
using UnityEngine;

public class Pair <T1, T2>
{	
    private T1 first;
    private T2 second;
    
    public T1 First
    {
        get{ return first; }
        set{ first = value; }
    }

    public T2 Second
    {
        get{ return second; }
        set{ second = value; }
    }
	
    public Pair()
    {
    }
}
