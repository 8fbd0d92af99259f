// Stand-in extras (not Unity's): the frame loop that the player and the tests drive, levels, input setters and reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		sealed class Level
		{
			public string name;
			public Action build;
		}

		sealed class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float repeat;
		}

		sealed class Pending
		{
			public Object obj;
			public float due;
		}

		static List<GameObject> s_objects = new List<GameObject>();
		static List<MonoBehaviour> s_toStart = new List<MonoBehaviour>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<Timer> s_timers = new List<Timer>();
		static List<Pending> s_destroy = new List<Pending>();
		static Dictionary<int, Level> s_levels = new Dictionary<int, Level>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static int s_pendingLevel = -1;
		static float s_fixedTime;

		public static bool QuitRequested { get; internal set; }

		public static void RegisterLevel(int index, string name, Action build)
		{
			Level l = new Level();
			l.name = name;
			l.build = build;
			s_levels[index] = l;
		}

		internal static int LevelIndex(string name)
		{
			foreach (KeyValuePair<int, Level> kv in s_levels)
			{
				if (kv.Value.name == name)
				{
					return kv.Key;
				}
			}
			Debug.LogError("Level '" + name + "' is not registered");
			return -1;
		}

		internal static void RequestLevel(int index)
		{
			if (index >= 0)
			{
				s_pendingLevel = index;
			}
		}

		public static void LoadLevelNow(int index)
		{
			Level level;
			if (!s_levels.TryGetValue(index, out level))
			{
				Debug.LogError("Level " + index + " is not registered");
				return;
			}
			s_pendingLevel = -1;
			foreach (GameObject go in s_objects.ToArray())
			{
				if ((object)go.transform.parent == null && !go.m_dontDestroyOnLoad)
				{
					DestroyNow(go);
				}
			}
			Application.s_loadedLevel = index;
			Application.s_loadedLevelName = level.name;
			if (level.build != null)
			{
				level.build();
			}
		}

		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			RunStarts();
			RunFixedSteps();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.m_started && b.isActiveAndEnabled)
				{
					Call(b, "Update");
				}
			}
			RunTimers();
			StepCoroutines(false);
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.m_started && b.isActiveAndEnabled)
				{
					Call(b, "LateUpdate");
				}
			}
			StepCoroutines(true);
			RunDestroys();
			if (s_pendingLevel >= 0)
			{
				LoadLevelNow(s_pendingLevel);
				RunDestroys();
			}
			Input.EndFrame();
		}

		static void RunDestroys()
		{
			foreach (Pending p in s_destroy.ToArray())
			{
				if (p.due <= Time.time)
				{
					s_destroy.Remove(p);
					DestroyNow(p.obj);
				}
			}
		}

		// FixedUpdate every 0.02 s of scaled time (at most 20 steps a frame, as Unity caps its catch-up).
		static void RunFixedSteps()
		{
			for (int steps = 0; s_fixedTime + 0.02f <= Time.time; steps++)
			{
				if (steps == 20)
				{
					s_fixedTime = Time.time;
					break;
				}
				s_fixedTime += 0.02f;
				foreach (MonoBehaviour b in Behaviours())
				{
					if (b.m_started && b.isActiveAndEnabled)
					{
						Call(b, "FixedUpdate");
					}
				}
			}
		}

		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
		}

		public static void SetMouseButton(int button, bool down)
		{
			Input.SetMouse(button, down);
		}

		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if ((object)go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			s_objects.Clear();
			s_toStart.Clear();
			s_coroutines.Clear();
			s_timers.Clear();
			s_destroy.Clear();
			s_levels.Clear();
			s_pendingLevel = -1;
			QuitRequested = false;
			Application.s_loadedLevel = -1;
			Application.s_loadedLevelName = "";
			Application.targetFrameRate = 30;
			Time.Reset();
			s_fixedTime = 0f;
			Input.Reset();
			PlayerPrefs.Forget();
			Resources.Forget();
		}

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		internal static IEnumerable<GameObject> AllObjects()
		{
			return s_objects.ToArray();
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> r = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects)
			{
				foreach (Component c in go.m_components)
				{
					MonoBehaviour b = c as MonoBehaviour;
					if ((object)b != null)
					{
						r.Add(b);
					}
				}
			}
			return r;
		}

		static void RunStarts()
		{
			s_toStart.RemoveAll(b => !b.IsAlive);
			while (true)
			{
				List<MonoBehaviour> ready = s_toStart.FindAll(b => b.isActiveAndEnabled);
				if (ready.Count == 0)
				{
					break;
				}
				s_toStart.RemoveAll(b => b.isActiveAndEnabled);
				foreach (MonoBehaviour b in ready)
				{
					if (!b.isActiveAndEnabled)
					{
						if (b.IsAlive)
						{
							s_toStart.Add(b);
						}
						continue;
					}
					b.m_started = true;
					IEnumerator e = Call(b, "Start") as IEnumerator;
					if (e != null)
					{
						StartCoroutine(b, e);
					}
				}
			}
		}

		// Behaviours whose gameObject is active in the hierarchy, under go: to compare before/after an activity change.
		internal static List<Component> ActiveBehaviours(GameObject go)
		{
			List<Component> r = new List<Component>();
			CollectActive(go, r);
			return r;
		}

		static void CollectActive(GameObject go, List<Component> r)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			r.AddRange(go.m_components);
			foreach (Transform t in go.transform.m_children)
			{
				CollectActive(t.gameObject, r);
			}
		}

		internal static void ActivityChanged(GameObject go, List<Component> before)
		{
			List<Component> after = ActiveBehaviours(go);
			HashSet<Component> was = new HashSet<Component>(before);
			HashSet<Component> now = new HashSet<Component>(after);
			foreach (Component c in before)
			{
				if (!now.Contains(c))
				{
					Deactivated(c);
				}
			}
			foreach (Component c in after)
			{
				if (!was.Contains(c))
				{
					Activated(c);
				}
			}
		}

		static void Activated(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if ((object)b == null || !b.IsAlive || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (!b.m_awakened)
			{
				b.m_awakened = true;
				Call(b, "Awake");
			}
			if (b.m_enabled && b.IsAlive && b.gameObject.activeInHierarchy)
			{
				Call(b, "OnEnable");
				if (!b.m_startQueued)
				{
					b.m_startQueued = true;
					s_toStart.Add(b);
				}
			}
		}

		static void Deactivated(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if ((object)b == null)
			{
				return;
			}
			KillCoroutines(b);
			if (b.m_enabled && b.m_awakened)
			{
				Call(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour beh)
		{
			MonoBehaviour b = beh as MonoBehaviour;
			if ((object)b == null || !b.IsAlive || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (b.m_enabled)
			{
				Activated(b);
			}
			else if (b.m_awakened)
			{
				Call(b, "OnDisable");
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.activeInHierarchy)
			{
				Activated(c);
			}
		}

		internal static void ActivateNew(GameObject root)
		{
			foreach (Component c in ActiveBehaviours(root))
			{
				Activated(c);
			}
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			Pending p = new Pending();
			p.obj = obj;
			p.due = Time.time + t;
			s_destroy.Add(p);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				List<Component> active = ActiveBehaviours(go);
				foreach (Component c in active)
				{
					Deactivated(c);
				}
				DestroyTree(go);
				go.transform.SetParentRaw(null);
				return;
			}
			Component comp = obj as Component;
			if ((object)comp != null)
			{
				if (comp is Transform)
				{
					return;
				}
				if (comp.gameObject.activeInHierarchy)
				{
					Deactivated(comp);
				}
				DestroyComponent(comp);
				comp.gameObject.m_components.Remove(comp);
				return;
			}
			obj.m_destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			foreach (Component c in go.m_components.ToArray())
			{
				DestroyComponent(c);
			}
			go.m_destroyed = true;
			s_objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed)
			{
				return;
			}
			MonoBehaviour b = c as MonoBehaviour;
			if ((object)b != null)
			{
				if (b.m_awakened)
				{
					Call(b, "OnDestroy");
				}
				KillCoroutines(b);
				s_timers.RemoveAll(t => (object)t.owner == (object)b);
				s_toStart.Remove(b);
			}
			c.m_destroyed = true;
		}

		// Reflection calls of the engine's messages (any visibility, through the class hierarchy).
		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			Dictionary<string, MethodInfo> byName;
			if (!s_methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				s_methods[type] = byName;
			}
			string key = argCount == 0 ? name : name + "/" + argCount;
			MethodInfo mi;
			if (byName.TryGetValue(key, out mi))
			{
				return mi;
			}
			for (Type t = type; t != null && mi == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == argCount && !m.ContainsGenericParameters)
					{
						mi = m;
						break;
					}
				}
			}
			byName[key] = mi;
			return mi;
		}

		internal static object CallAny(object o, string name)
		{
			MethodInfo m = FindMethod(o.GetType(), name, 0);
			return m == null ? null : Invoke(o, m, new object[0]);
		}

		internal static object Call(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 0);
			if (m == null)
			{
				return null;
			}
			return Invoke(b, m, new object[0]);
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(m.IsStatic ? null : target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static object CallMethod(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), name, value == null ? 0 : 1) ?? FindMethod(b.GetType(), name, value == null ? 1 : 0);
			if (m == null)
			{
				Debug.LogError("Method " + name + " not found on " + b.GetType().Name);
				return null;
			}
			return Invoke(b, m, m.GetParameters().Length == 0 ? new object[0] : new object[] { value });
		}

		internal static bool CallMessage(Component c, string name, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 1);
			if (m == null || (value == null && m.GetParameters()[0].ParameterType.IsValueType) || (value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
			{
				m = FindMethod(c.GetType(), name, 0);
			}
			if (m == null)
			{
				return false;
			}
			Invoke(c, m, m.GetParameters().Length == 0 ? new object[0] : new object[] { value });
			return true;
		}

		// Coroutines.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			return StartCoroutine(owner, routine, null);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, methodName);
			if (!owner.IsAlive || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.done)
			{
				return;
			}
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				Finish(co);
				return;
			}
			object y = co.routine.Current;
			co.waitTime = -1f;
			co.waitFor = null;
			co.waitWww = null;
			co.endOfFrame = false;
			WaitForSeconds ws = y as WaitForSeconds;
			if (ws != null)
			{
				co.waitTime = Time.time + ws.m_Seconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				co.endOfFrame = true;
			}
			else if (y is Coroutine)
			{
				co.waitFor = (Coroutine)y;
			}
			else if (y is IEnumerator)
			{
				co.waitFor = StartCoroutine(co.owner, (IEnumerator)y);
			}
			else if (y is WWW)
			{
				co.waitWww = (WWW)y;
			}
			if (co.waitFor != null)
			{
				if (co.waitFor.done)
				{
					co.waitFor = null;
					Step(co);
				}
				else
				{
					co.waitFor.waiters.Add(co);
				}
			}
		}

		static void KillCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines)
			{
				if ((object)co.owner == (object)owner)
				{
					co.done = true;
				}
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			foreach (Coroutine other in co.waiters.ToArray())
			{
				if (!other.done && other.waitFor == co)
				{
					other.waitFor = null;
					Step(other);
				}
			}
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.done || co.startFrame == Time.frameCount && !endOfFrame)
				{
					continue;
				}
				if (!co.owner.IsAlive)
				{
					co.done = true;
					continue;
				}
				bool ready;
				if (endOfFrame)
				{
					ready = co.endOfFrame;
				}
				else if (co.endOfFrame || co.waitFor != null)
				{
					ready = false;
				}
				else if (co.waitTime >= 0f)
				{
					ready = Time.time >= co.waitTime;
				}
				else if (co.waitWww != null)
				{
					ready = co.waitWww.isDone;
				}
				else
				{
					ready = true;
				}
				if (ready)
				{
					Step(co);
				}
			}
			s_coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine handle, string methodName)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if ((object)co.owner != (object)owner)
				{
					continue;
				}
				if ((routine != null && co.routine != routine) || (handle != null && co != handle) || (methodName != null && co.methodName != methodName))
				{
					continue;
				}
				co.done = true;
			}
		}

		// Invoke timers (scaled time).
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			Timer t = new Timer();
			t.owner = owner;
			t.method = method;
			t.due = Time.time + time;
			t.repeat = repeat;
			s_timers.Add(t);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_timers.RemoveAll(t => (object)t.owner == (object)owner && (method == null || t.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_timers.Exists(t => (object)t.owner == (object)owner && (method == null || t.method == method));
		}

		static void RunTimers()
		{
			foreach (Timer t in s_timers.ToArray())
			{
				if (!s_timers.Contains(t) || t.due > Time.time)
				{
					continue;
				}
				if (!t.owner.IsAlive)
				{
					s_timers.Remove(t);
					continue;
				}
				if (t.repeat > 0f)
				{
					t.due += t.repeat;
				}
				else
				{
					s_timers.Remove(t);
				}
				if (t.owner.gameObject.activeInHierarchy || t.repeat <= 0f)
				{
					CallMethod(t.owner, t.method, null);
				}
			}
		}
	}
}
