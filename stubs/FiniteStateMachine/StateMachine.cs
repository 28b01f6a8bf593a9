// Stand-in for the third-party FiniteStateMachine package's StateMachine<T>, written from this project's calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace FiniteStateMachine.StateMachine
{
	// Runs <State>_Enter / _Update / _Exit of the component; _Update once per EngineLoop.Tick while the component is alive and enabled.
	public class StateMachine<T> where T : struct, Enum
	{
		static readonly ConditionalWeakTable<MonoBehaviour, StateMachine<T>> s_tableCurrent = new ConditionalWeakTable<MonoBehaviour, StateMachine<T>>();

		readonly MonoBehaviour m_Component;
		readonly Dictionary<(T, string), MethodInfo> m_dictMethods = new Dictionary<(T, string), MethodInfo>();

		public T State { get; private set; }

		StateMachine(MonoBehaviour component) { m_Component = component; }

		public static StateMachine<T> Initialize(MonoBehaviour component, T startState)
		{
			var fsm = new StateMachine<T>(component);
			s_tableCurrent.AddOrUpdate(component, fsm);
			EngineLoop.s_listTickers.Add(fsm.Tick);
			fsm.State = startState;
			fsm.Run("Enter");
			return fsm;
		}

		public void ChangeState(T newState)
		{
			Run("Exit");
			State = newState;
			Run("Enter");
		}

		bool Tick()
		{
			if (!m_Component || !s_tableCurrent.TryGetValue(m_Component, out StateMachine<T> cur) || cur != this) return false;
			if (m_Component.enabled && m_Component.gameObject.activeInHierarchy) Run("Update");
			return true;
		}

		void Run(string step)
		{
			if (!m_dictMethods.TryGetValue((State, step), out MethodInfo m))
				m_dictMethods[(State, step)] = m = EngineLoop.FindMethod(m_Component.GetType(), State + "_" + step, 0);
			m?.Invoke(m_Component, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
}
