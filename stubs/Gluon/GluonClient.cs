// Stand-in for zenmetor.Gluon.GluonClient (vendor's Gluon server SDK): the socket to the edge server, which never connects here.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace zenmetor.Gluon
{
	public class GluonClient
	{
		static readonly GluonClient instance = new GluonClient();

		public static GluonClient Instance
		{
			get { return instance; }
		}

		public event Action<DateTime> OnUtcHeartbeat;

		public bool IsConnected()
		{
			return false;
		}

		public void Connect()
		{
		}

		public void Disconnect()
		{
		}

		public void LogMessage(string message, LogLevel level, WSClassifications classification = WSClassifications.CLASS_USER)
		{
			Logger.Write(level, message);
		}

		public void OnException(Exception exception, List<StackFrame> stackFrames)
		{
			Logger.Write(LogLevel.LOG_LEVEL_ERROR, exception.ToString());
		}
	}
}
