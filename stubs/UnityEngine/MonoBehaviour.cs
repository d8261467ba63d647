// Stand-in for the Unity engine: MonoBehaviour, the base of script components (coroutines, Invoke).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines, invokes and destroy callbacks are handed to UnityPlayer keyed by this component.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;
		internal Lifecycle m_Life;

		/// <summary>
		/// The value is only stored and affects nothing, unlike Unity, where false skips the layout
		/// pass of OnGUI.
		/// </summary>
		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new ArgumentNullException("routine");
			if (m_Destroyed || ReferenceEquals(m_GameObject, null) || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return UnityPlayer.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Lifecycle.FindMessage(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			Coroutine c = StartCoroutine(routine);
			if (c != null)
				c.m_MethodName = methodName;
			return c;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopCoroutine(IEnumerator routine) { UnityPlayer.StopCoroutines(this, routine, null, null); }

		public void StopCoroutine(Coroutine routine) { UnityPlayer.StopCoroutines(this, null, routine, null); }

		public void StopCoroutine(string methodName) { UnityPlayer.StopCoroutines(this, null, null, methodName); }

		public void StopAllCoroutines() { UnityPlayer.StopCoroutines(this, null, null, null); }

		public void Invoke(string methodName, float time) { UnityPlayer.AddInvoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { UnityPlayer.AddInvoke(this, methodName, time, repeatRate); }

		public void CancelInvoke() { UnityPlayer.CancelInvoke(this, null); }

		public void CancelInvoke(string methodName) { UnityPlayer.CancelInvoke(this, methodName); }

		public bool IsInvoking() { return UnityPlayer.IsInvoking(this, null); }

		public bool IsInvoking(string methodName) { return UnityPlayer.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }

		internal override void OnDestroying()
		{
			if (isActiveAndEnabled)
				UnityPlayer.EnabledChanged(this, false);
			UnityPlayer.StopCoroutines(this, null, null, null);
			UnityPlayer.CancelInvoke(this, null);
			if (m_Awoken)
				UnityPlayer.Call(this, Lifecycle.Get(this).OnDestroy);
			UnityPlayer.Unregister(this);
		}
	}
}
