/*
 * Base-class subclasses; CustomStateMachine starts its base at INIT and sets up no states.
 */
using UnityEngine;
using Drakkar;

public class CustomStateController : State_Controller
{
    
}


public class CustomStateMachine : StateMachine
{
    public enum STATES
    {
        INIT = 0,

        NUM_STATES
    }

    public STATES InitialState = STATES.INIT;


    void Awake()
    {
        // NUM_STATES follows the last state, so it equals the state count, here 1.
        Init_StateMachine((byte)STATES.NUM_STATES, (byte)InitialState);
    }

	protected override void Setup_States()
	{
	}
}
