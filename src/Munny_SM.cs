/*
 * A state machine whose only state is INIT: Awake sizes it by NUM_STATES and starts in
 * InitialState, and Setup_States registers no handlers.
 */
using UnityEngine;
using Drakkar;




public class Munny_SM : StateMachine
{
	
	public enum STATES {
		INIT,
		//************
		NUM_STATES
	}
	
	// Use this for initialization
	void Awake () {
		
		Init_StateMachine((byte)STATES.NUM_STATES,(byte)InitialState);
	}

	#region Setup Stati
	public STATES InitialState;
	
	protected override void Setup_States()
	{	
	}
	
	#endregion

	
}
