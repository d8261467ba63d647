// Stand-in for the Unity engine: the player loop (a class of the stand-in, not of Unity). The host
// steps frames: Start before a script's first Update, FixedUpdate, Update, Invoke calls, coroutines,
// LateUpdate, destruction, WaitForEndOfFrame, scene loads. It also keeps the scene's object lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class UnityPlayer
	{
		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
		}

		class DestroyEntry
		{
			public Object obj;
			public float time;
		}

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<DestroyEntry> s_Destroys = new List<DestroyEntry>();
		static readonly List<KeyValuePair<string, AsyncOperation>> s_LevelLoads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly HashSet<AsyncOperation> s_Additive = new HashSet<AsyncOperation>();
		static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
		static double s_LastStep = -1;
		static bool s_Quit;

		/// <summary>True once Application.Quit has been called; the host ends its loop.</summary>
		public static bool quitRequested { get { return s_Quit; } }

		/// <summary>One frame with the real time elapsed since the last step (at most Time.maximumDeltaTime).</summary>
		public static void Step()
		{
			double now = s_Clock.Elapsed.TotalSeconds;
			float dt = s_LastStep < 0 ? 1f / 60f : (float)(now - s_LastStep);
			Step(Math.Min(Math.Max(dt, 0.0001f), Time.maximumDeltaTime));
		}

		/// <summary>One frame of dt seconds of unscaled time.</summary>
		public static void Step(float dt)
		{
			s_LastStep = s_Clock.Elapsed.TotalSeconds;
			Time.Advance(dt);
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.BeginFixed();
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started && mb.isActiveAndEnabled)
						Call(mb, Lifecycle.Get(mb).FixedUpdate);
				}
				// WaitForFixedUpdate coroutines resume right after the FixedUpdate calls, with no
				// physics step or collision messages in between, unlike Unity, which simulates
				// physics there.
				RunCoroutines(typeof(WaitForFixedUpdate));
				Time.EndFixed();
			}
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && mb.isActiveAndEnabled)
					Call(mb, Lifecycle.Get(mb).Update);
			}
			RunInvokes();
			RunCoroutines(null);
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && mb.isActiveAndEnabled)
					Call(mb, Lifecycle.Get(mb).LateUpdate);
			}
			RunDestroys();
			// WaitForEndOfFrame coroutines resume here with no rendering or OnGUI pass before
			// them, unlike Unity, where they run after the frame is drawn.
			RunCoroutines(typeof(WaitForEndOfFrame));
			RunLevelLoads();
			Input.EndFrame();
		}

		/// <summary>Steps frames of dt seconds until seconds of game time have passed.</summary>
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			float end = Time.unscaledTime + seconds;
			while (Time.unscaledTime < end && !s_Quit)
				Step(dt);
		}

		/// <summary>Steps frames of dt seconds until done() is true or timeout seconds have passed; returns done().</summary>
		public static bool RunUntil(Func<bool> done, float timeout, float dt = 1f / 30f)
		{
			float end = Time.unscaledTime + timeout;
			while (!done() && Time.unscaledTime < end && !s_Quit)
				Step(dt);
			return done();
		}

		/// <summary>Empties the world for the next test: destroys every object, clears time, input and pending work.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!Object.IsNull(go) && ReferenceEquals(go.transform.m_Parent, null))
				{
					try { go.DestroyNow(); }
					catch (Exception e) { Debug.LogException(e); }
				}
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_LevelLoads.Clear();
			s_Additive.Clear();
			s_Quit = false;
			s_LastStep = -1;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			AssetBundle.ForgetAll();
			Application.ResetLevel();
		}

		// ---- registration ----

		internal static void Register(GameObject go)
		{
			if (!s_Objects.Contains(go))
				s_Objects.Add(go);
		}

		internal static void Unregister(GameObject go) { s_Objects.Remove(go); }

		internal static void Register(MonoBehaviour mb)
		{
			if (!s_Behaviours.Contains(mb))
				s_Behaviours.Add(mb);
		}

		internal static void Unregister(MonoBehaviour mb) { s_Behaviours.Remove(mb); }

		internal static GameObject[] SceneObjects() { return s_Objects.ToArray(); }

		internal static MonoBehaviour[] Behaviours() { return s_Behaviours.ToArray(); }

		// ---- calls ----

		internal static object Call(MonoBehaviour mb, MethodInfo m, params object[] args)
		{
			if (m == null)
				return null;
			try
			{
				return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}

		internal static void SendToAll(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (Object.IsNull(mb) || !mb.m_Awoken)
					continue;
				Lifecycle l = Lifecycle.Get(mb);
				MethodInfo m = message == "OnApplicationQuit" ? l.OnApplicationQuit
					: message == "OnApplicationPause" ? l.OnApplicationPause
					: message == "OnApplicationFocus" ? l.OnApplicationFocus : l.OnLevelWasLoaded;
				Call(mb, m, args);
			}
		}

		/// <summary>Sends OnApplicationPause(paused) and OnApplicationFocus(!paused) to every script.</summary>
		public static void Pause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
			SendToAll("OnApplicationFocus", !paused);
		}

		internal static void Quit()
		{
			if (s_Quit)
				return;
			s_Quit = true;
			SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// Awake (once) and OnEnable for a component whose object is active in the hierarchy.
		internal static void Awaken(Component c)
		{
			if (c.m_Destroyed)
				return;
			bool first = !c.m_Awoken;
			c.m_Awoken = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (ReferenceEquals(mb, null))
				return;
			if (first)
				Call(mb, Lifecycle.Get(mb).Awake);
			if (mb.isActiveAndEnabled)
				Call(mb, Lifecycle.Get(mb).OnEnable);
		}

		internal static void EnabledChanged(Behaviour b, bool now)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (ReferenceEquals(mb, null))
				return;
			Call(mb, now ? Lifecycle.Get(mb).OnEnable : Lifecycle.Get(mb).OnDisable);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now)
				return;
			if (now)
				Activate(go);
			else
				Deactivate(go);
		}

		internal static void Activate(GameObject go)
		{
			// Children switched on by an OnEnable below are activated by that SetActive, not again here.
			List<Transform> children = go.transform.m_Children.FindAll(t => t.gameObject.m_ActiveSelf);
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				if (!c.m_Awoken)
					Awaken(c);
				else if (c is MonoBehaviour && ((MonoBehaviour)c).isActiveAndEnabled)
					Call((MonoBehaviour)c, Lifecycle.Get((MonoBehaviour)c).OnEnable);
			}
			foreach (Transform child in children)
			{
				if (child.gameObject.activeInHierarchy)
					Activate(child.gameObject);
			}
		}

		// OnDisable for the enabled scripts of an object that was active, and its active children;
		// their coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (ReferenceEquals(mb, null) || mb.m_Destroyed || !mb.m_Awoken)
					continue;
				StopCoroutines(mb, null, null, null);
				if (mb.m_Enabled)
					Call(mb, Lifecycle.Get(mb).OnDisable);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (child.gameObject.m_ActiveSelf)
					Deactivate(child.gameObject);
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 4; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !mb.isActiveAndEnabled)
						continue;
					mb.m_Started = true;
					any = true;
					IEnumerator routine = Call(mb, Lifecycle.Get(mb).Start) as IEnumerator;
					if (routine != null && mb.isActiveAndEnabled)
						StartCoroutine(mb, routine, null);
				}
				if (!any)
					break;
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Routine = routine;
			c.m_MethodName = methodName;
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (!ReferenceEquals(c.m_Owner, owner))
					continue;
				if (routine != null && c.m_Routine != routine)
					continue;
				if (coroutine != null && c != coroutine)
					continue;
				if (methodName != null && c.m_MethodName != methodName)
					continue;
				Finish(c);
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			c.m_Stack.Clear();
			s_Coroutines.Remove(c);
		}

		// Runs the coroutine until it waits on something (or ends). Nested routines run at once.
		static void Advance(Coroutine c)
		{
			c.m_Wait = null;
			while (!c.m_Done)
			{
				if (Object.IsNull(c.m_Owner) || c.m_Stack.Count == 0)
				{
					Finish(c);
					return;
				}
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.m_Done)
					return;
				if (!more)
				{
					c.m_Stack.Pop();
					continue;
				}
				object y = top is CustomYieldInstruction ? null : top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					c.m_Stack.Push((IEnumerator)y);
					continue;
				}
				c.m_Wait = y;
				c.m_Frame = Time.frameCount;
				if (y is WaitForSeconds)
					c.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, Type phase)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame)
				return phase == typeof(WaitForEndOfFrame);
			if (w is WaitForFixedUpdate)
				return phase == typeof(WaitForFixedUpdate);
			if (phase != null)
				return false;
			if (c.m_Frame >= Time.frameCount)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= c.m_WaitUntil;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			if (w is CustomYieldInstruction)
				return !((CustomYieldInstruction)w).keepWaiting;
			if (w is Coroutine)
				return ((Coroutine)w).m_Done;
			return true;
		}

		static void RunCoroutines(Type phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done)
					continue;
				if (Object.IsNull(c.m_Owner) || !c.m_Owner.gameObject.activeInHierarchy)
				{
					Finish(c);
					continue;
				}
				if (Ready(c, phase))
					Advance(c);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Exists(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (Object.IsNull(e.owner))
				{
					s_Invokes.Remove(e);
					continue;
				}
				if (e.time > Time.time || !s_Invokes.Contains(e))
					continue;
				if (e.repeat > 0f)
					e.time += e.repeat;
				else
					s_Invokes.Remove(e);
				if (e.owner.gameObject.activeInHierarchy)
					Call(e.owner, Lifecycle.FindMessage(e.owner.GetType(), e.method, null));
			}
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t <= 0f)
				obj.m_DestroyPending = true;
			s_Destroys.Add(new DestroyEntry { obj = obj, time = Time.time + t });
		}

		static void RunDestroys()
		{
			foreach (DestroyEntry e in s_Destroys.ToArray())
			{
				if (e.time > Time.time)
					continue;
				s_Destroys.Remove(e);
				if (Object.IsNull(e.obj))
					continue;
				try { e.obj.DestroyNow(); }
				catch (Exception ex) { Debug.LogException(ex); }
			}
		}

		// ---- scenes ----

		internal static void LoadLevel(string name, AsyncOperation op, bool additive)
		{
			if (additive)
				s_Additive.Add(op);
			s_LevelLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
		}

		// A scene load ends the old scene: everything not kept by DontDestroyOnLoad goes.
		static void RunLevelLoads()
		{
			foreach (KeyValuePair<string, AsyncOperation> load in s_LevelLoads.ToArray())
			{
				if (!load.Value.allowSceneActivation)
				{
					load.Value.m_Progress = 0.9f;
					continue;
				}
				s_LevelLoads.Remove(load);
				bool additive = s_Additive.Remove(load.Value);
				foreach (GameObject go in additive ? new GameObject[0] : s_Objects.ToArray())
				{
					if (!Object.IsNull(go) && ReferenceEquals(go.transform.m_Parent, null) && !go.m_DontDestroyOnLoad)
					{
						try { go.DestroyNow(); }
						catch (Exception e) { Debug.LogException(e); }
					}
				}
				Application.LevelLoaded(load.Key, additive);
				load.Value.Complete();
				SendToAll("OnLevelWasLoaded", Application.loadedLevel);
			}
		}
	}
}
