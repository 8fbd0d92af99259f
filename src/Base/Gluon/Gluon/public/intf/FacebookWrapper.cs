/*
 * Declares Facebook login and logout, plus the status, id, name and auth values callers read.
 */
using System;

namespace zenmetor.Gluon
{
	public interface FacebookWrapper
	{
		FacebookStatus status {get;}
		string id {get;}
		string name {get;}
		string auth {get;}

		void Login(Action<bool> onFacebookLoggedIn);
		void Logout();
	}
}
