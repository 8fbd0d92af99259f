// Stand-in for zenmetor.Gluon.Message (vendor's Gluon server SDK): a request's outcome; here every one completes failed.
using System;

namespace zenmetor.Gluon
{
	public class Message
	{
		public bool complete;
		public bool succeeded;

		public bool failed
		{
			get { return complete && !succeeded; }
		}

		internal static void Fail<T>(T msg, Action<T> onResponse) where T : Message
		{
			msg.complete = true;
			msg.succeeded = false;
			if (onResponse != null)
			{
				onResponse(msg);
			}
		}
	}
}
