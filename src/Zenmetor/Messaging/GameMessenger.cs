// The maker's messenger: the message instances by type.
using System;
using System.Collections.Generic;

public static class GameMessenger
{
	static readonly Dictionary<Type, Message> messages = new Dictionary<Type, Message>();

	public static T Get<T>() where T : Message, new()
	{
		Message message;
		if (!messages.TryGetValue(typeof(T), out message))
		{
			message = new T();
			messages.Add(typeof(T), message);
		}
		return (T)message;
	}

	public static void UnsubscribeFromAll(Message.ISubscriber subscriber)
	{
		foreach (Message message in messages.Values)
		{
			message.Unsubscribe(subscriber);
		}
	}
}
