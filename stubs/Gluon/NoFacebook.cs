// Stand-in for the Facebook wrapper handed to the vendor's Gluon server SDK (zenmetor.Gluon): no Facebook here, so sign-in answers not signed in.
using System;

namespace zenmetor.Gluon
{
	internal class NoFacebook : FacebookWrapper
	{
		public FacebookStatus status
		{
			get { return FacebookStatus.NOT_STARTED; }
		}

		public string id
		{
			get { return null; }
		}

		public string name
		{
			get { return null; }
		}

		public string auth
		{
			get { return null; }
		}

		public void Login(Action<bool> onFacebookLoggedIn)
		{
			if (onFacebookLoggedIn != null)
			{
				onFacebookLoggedIn(false);
			}
		}

		public void Logout()
		{
		}
	}
}
