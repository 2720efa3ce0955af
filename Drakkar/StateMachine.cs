// State machines: a StateMachine component runs the states of the State_Controller on the same object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Drakkar
{
	/// <summary>
	/// SM_EVENT values index the machine-wide handlers; SM_STATE_EVENT values index the four
	/// handlers kept for each state.
	/// </summary>
	public enum SM_EVENT { INITIALIZE, EXTERNAL_UPDATE }
	public enum SM_STATE_EVENT { ENTER, UPDATE, EXIT, TIMER }
	public enum NETWORK_MODE { MONO }

	/// <summary>
	/// Init_StateMachine makes the handler tables and calls Setup_States to fill them; Boot, on the
	/// first Start, message or state change, runs INITIALIZE and then ENTER of the current state;
	/// each later Update runs EXTERNAL_UPDATE, the state's UPDATE and then the timer.
	/// </summary>
	public class StateMachine : MonoBehaviour
	{
		public byte current_state;
		protected State_Controller sc;
		internal byte initial_state;
		internal bool booted;
		byte editing;
		Action[] events;
		Action[,] stateEvents;
		Dictionary<object, Action> msgs;
		Dictionary<object, Action>[] stateMsgs;
		float timer;
		int timerTarget = -2; // -2 none, -1 the state's TIMER event, else the state to change to

		/// <summary>
		/// True only after Init_StateMachine, so Boot and Reset do nothing before it.
		/// </summary>
		internal bool Ready { get { return stateEvents != null; } }

		public void Init_StateMachine(byte numStates, byte initialState)
		{
			sc = GetComponent<State_Controller>();
			initial_state = current_state = initialState;
			booted = false;
			timerTarget = -2;
			events = new Action[2];
			stateEvents = new Action[numStates, 4];
			msgs = new Dictionary<object, Action>();
			stateMsgs = new Dictionary<object, Action>[numStates];
			for (int i = 0; i < numStates; i++)
				stateMsgs[i] = new Dictionary<object, Action>();
			// Setup_States comes last so its handlers go into the tables just made.
			Setup_States();
		}

		protected virtual void Setup_States()
		{
		}

		public virtual NETWORK_MODE Get_NetMode()
		{
			return NETWORK_MODE.MONO;
		}

		public void Set_Event(byte ev, Action handler) { events[ev] = handler; }
		public void Edit_State(byte state) { editing = state; }
		public void Set_State_Event(SM_STATE_EVENT ev, Action handler) { stateEvents[editing, (int)ev] = handler; }
		public void Set_State_Event(byte state, SM_STATE_EVENT ev, Action handler) { stateEvents[state, (int)ev] = handler; }
		public void Register_Msg(string msg, Action handler) { msgs[msg] = handler; }
		public void Register_Msg(byte msg, Action handler) { msgs[msg] = handler; }
		/// <summary>
		/// The handler is kept for the state chosen by Edit_State; string and byte keys are
		/// distinct, so "1" and 1 are different messages.
		/// </summary>
		public void Register_State_Msg(string msg, Action handler) { stateMsgs[editing][msg] = handler; }

		public void Set_Timer(float time)
		{
			timer = time;
			// A time of zero or less cancels the timer rather than firing TIMER.
			timerTarget = time > 0 ? -1 : -2;
		}

		public void Set_Timer_ChangeState(float time, byte state)
		{
			timer = time;
			timerTarget = state;
		}

		public void Change_State(byte state)
		{
			// Booting first lets the initial state's ENTER run before its EXIT; changing to the
			// current state does nothing, while Force_Change_State exits and re-enters it.
			Boot();
			if (state != current_state)
				Go(state);
		}

		public void Force_Change_State(byte state)
		{
			Boot();
			Go(state);
		}

		void Go(byte state)
		{
			Fire(SM_STATE_EVENT.EXIT);
			current_state = state;
			// The pending timer is cleared before ENTER, so an ENTER handler can set a new one for
			// the state.
			timerTarget = -2;
			Fire(SM_STATE_EVENT.ENTER);
		}

		void Fire(SM_STATE_EVENT ev)
		{
			Action a = stateEvents[current_state, (int)ev];
			if (a != null)
				a();
		}

		internal void Boot()
		{
			if (booted || !Ready)
				return;
			booted = true;
			if (events[(int)SM_EVENT.INITIALIZE] != null)
				events[(int)SM_EVENT.INITIALIZE]();
			Fire(SM_STATE_EVENT.ENTER);
		}

		internal void Deliver(object msg)
		{
			Boot();
			Action a;
			// A state's own handler runs before the machine-wide one for the same message; both
			// run when both exist.
			if (stateMsgs[current_state].TryGetValue(msg, out a))
				a();
			if (msgs.TryGetValue(msg, out a))
				a();
		}

		protected void Start()
		{
			Boot();
		}

		protected void Update()
		{
			if (!booted)
				return;
			if (events[(int)SM_EVENT.EXTERNAL_UPDATE] != null)
				events[(int)SM_EVENT.EXTERNAL_UPDATE]();
			Fire(SM_STATE_EVENT.UPDATE);
			// The timer counts Time.deltaTime and is cleared before it acts, so the handler may
			// set a new timer; Set_Timer(0.5) fires after about 15 frames at 30 fps.
			if (timerTarget != -2 && (timer -= Time.deltaTime) <= 0)
			{
				int t = timerTarget;
				timerTarget = -2;
				if (t < 0)
					Fire(SM_STATE_EVENT.TIMER);
				else
					Change_State((byte)t);
			}
		}
	}

	public class State_Controller : MonoBehaviour
	{
		StateMachine sm;

		public StateMachine State_Machine
		{
			get
			{
				// The cached machine is looked up again when it is gone or belongs to another
				// object.
				if (sm == null || sm.gameObject != gameObject)
					sm = GetComponent<StateMachine>();
				return sm;
			}
		}

		public byte current_state { get { return State_Machine.current_state; } }

		public GameObject _gameObject { get { return gameObject; } }
		public Transform _transform { get { return transform; } }
		public Animation _animation { get { return animation; } }
		public Camera _camera { get { return camera; } }
		public AudioSource _audio { get { return audio; } }
		public ParticleEmitter _particleEmitter { get { return particleEmitter; } }
		public Skin_Manager _skin { get { return GetComponent<Skin_Manager>(); } }

		protected void Awake()
		{
			SC_Awake();
		}

		protected virtual void SC_Awake()
		{
		}

		public void Get_Msg(string msg, State_Controller sender = null) { State_Machine.Deliver(msg); }
		public void Get_Msg(byte msg, State_Controller sender = null) { State_Machine.Deliver(msg); }
		public void Change_State(byte state) { State_Machine.Change_State(state); }

		/// <summary>Force-enters the initial state (booting the machine first if it has not run yet).</summary>
		public void Reset()
		{
			StateMachine m = State_Machine;
			if (m == null || !m.Ready)
				return;
			// A booted machine exits its state and re-enters the initial one; an unbooted one only
			// boots, entering its current state.
			if (m.booted)
				m.Force_Change_State(m.initial_state);
			else
				m.Boot();
		}
	}
}
