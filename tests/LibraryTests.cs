/*
 * Drives a two-state StateMachine and its State_Controller on one GameObject through engine
 * frames, then checks the order of their logged callbacks: entry at start, a forced re-entry,
 * messages scoped to a state, and a single timer firing.
 */
using System.Collections.Generic;
using Drakkar;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs the classes of one collection one at a time, and the engine's static state needs
/// that.
/// </summary>
[Collection("engine")]
public class LibraryTests
{
	class TestSC : State_Controller
	{
	}

	class TestSM : StateMachine
	{
		public List<string> Log = new List<string>();

		void Awake()
		{
			Init_StateMachine(2, 0);
		}

		protected override void Setup_States()
		{
			for (byte s = 0; s < 2; s++)
			{
				// The lambdas get their own copy because they would otherwise capture s itself,
				// which is 2 once the loop ends.
				byte k = s;
				Edit_State(k);
				Set_State_Event(SM_STATE_EVENT.ENTER, () => Log.Add("enter" + k));
				Set_State_Event(SM_STATE_EVENT.EXIT, () => Log.Add("exit" + k));
				Set_State_Event(SM_STATE_EVENT.TIMER, () => Log.Add("timer" + k));
			}
			Register_State_Msg("only1", () => Log.Add("only1"));
			Register_Msg("any", () => Log.Add("any"));
		}
	}

	[Fact]
	public void StateMachineRules()
	{
		Engine.Reset();
		var go = new GameObject("SM");
		var sc = go.AddComponent<TestSC>();
		var sm = go.AddComponent<TestSM>();
		Engine.Frame();
		Assert.Equal(new[] { "enter0" }, sm.Log);

		sm.Change_State(0);
		Assert.Equal(new[] { "enter0" }, sm.Log);
		sm.Force_Change_State(0);
		Assert.Equal(new[] { "enter0", "exit0", "enter0" }, sm.Log);

		sm.Log.Clear();
		sc.Get_Msg("only1");
		sc.Get_Msg("any");
		sc.Change_State(1);
		sc.Get_Msg("only1");
		sc.Get_Msg("any");
		Assert.Equal(new[] { "any", "exit0", "enter1", "only1", "any" }, sm.Log);

		sm.Log.Clear();
		sm.Set_Timer(0.1f);
		for (int i = 0; i < 10; i++)
			Engine.Frame();
		Assert.Equal(new[] { "timer1" }, sm.Log);
		Engine.Reset();
	}
}
