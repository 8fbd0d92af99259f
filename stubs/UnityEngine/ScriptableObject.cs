// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data object made by CreateInstance (Awake/OnEnable called).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			PlayerLoop.CallAny(so, "Awake");
			PlayerLoop.CallAny(so, "OnEnable");
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}
}
