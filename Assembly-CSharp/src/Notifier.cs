/// <summary>
/// Calls every subscribed callback with one T value, and does nothing when there are none.
/// </summary>
public class Notifier<T>
{
	public event ValueCallback<T> Subscribers;

	public void Fire(T param)
	{
		if (Subscribers != null)
		{
			Subscribers(param);
		}
	}
}
