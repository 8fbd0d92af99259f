// The maker's messenger: one instance per message type (GameMessenger.Get<T>()); each message class
// declares its own ISubscriber and a Send that calls SendAll.
using System;

public class Message
{
	public interface ISubscriber
	{
	}

	readonly CachedList<ISubscriber> subscribers = new CachedList<ISubscriber>();
	int sending;

	public void Subscribe(ISubscriber subscriber)
	{
		if (!subscribers.Contains(subscriber))
		{
			subscribers.Add(subscriber);
		}
	}

	public void Unsubscribe(ISubscriber subscriber)
	{
		if (subscribers.Contains(subscriber))
		{
			subscribers.Remove(subscriber);
		}
	}

	protected void SendAll(Action<ISubscriber> send)
	{
		if (sending++ == 0)
		{
			subscribers.Lock();
		}
		try
		{
			for (int i = 0; i < subscribers.Count; i++)
			{
				send(subscribers[i]);
			}
		}
		finally
		{
			if (--sending == 0)
			{
				subscribers.Unlock();
			}
		}
	}
}
