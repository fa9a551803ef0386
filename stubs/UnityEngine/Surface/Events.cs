// Stand-in for Unity's UnityEngine.Events: UnityEvent with 0 to 2 arguments, runtime listeners and the persistent calls the editor stores.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized]
		List<Delegate> m_Calls;

		// A call the editor keeps: methodName, with no argument, on the target GameObject's MonoBehaviours.
		public void AddPersistentListener(Object target, string methodName)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
		}

		protected void AddCall(Delegate call)
		{
			if (m_Calls == null)
				m_Calls = new List<Delegate>();
			m_Calls.Add(call);
		}

		// Runs the persistent calls and hands back a copy of the runtime listeners for the caller to run.
		protected Delegate[] PrepareInvoke()
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				GameObject go = call.target as GameObject;
				if (go == null && call.target is Component)
					go = ((Component)call.target).gameObject;
				if (go == null || string.IsNullOrEmpty(call.methodName))
					continue;
				// Unlike Unity, where a persistent call binds one method on its target, this calls
				// the named parameterless method on every MonoBehaviour of the target's
				// GameObject, once per behaviour.
				foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
				{
					for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
					{
						MethodInfo method = type.GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
						if (method != null)
						{
							method.Invoke(behaviour, null);
							break;
						}
					}
				}
			}
			return m_Calls == null ? new Delegate[0] : m_Calls.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }

		public void Invoke()
		{
			foreach (Delegate call in PrepareInvoke())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in PrepareInvoke())
				((UnityAction<T0>)call)(arg0);
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate call in PrepareInvoke())
				((UnityAction<T0, T1>)call)(arg0, arg1);
		}
	}
}
