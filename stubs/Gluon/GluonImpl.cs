// Stand-in for zenmetor.Gluon.GluonImpl (vendor's Gluon server SDK): the one Gluon instance; connecting fails (no server here).
using System;

namespace zenmetor.Gluon
{
	public class GluonImpl : Gluon
	{
		static GluonImpl instance;

		public static new GluonImpl Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GluonImpl();
				}
				return instance;
			}
		}

		public void Connect(Action<bool> onConnected)
		{
			if (onConnected != null)
			{
				onConnected(false);
			}
		}
	}
}
