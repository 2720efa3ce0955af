/*
 * Plays a temporary effect: INIT fires the particle emitters and sound and, unless particle life
 * is used, sets a timer to DESTROYED after Life seconds; DESTROYED deactivates the object.
 */
using UnityEngine;
using Drakkar;

public class TempEffect_SM : StateMachine
{
	public enum STATES {INIT, DESTROYED,  NUM_STATES};
	public STATES InitialState;
		
	void Awake()
	{
		Init_StateMachine((byte) STATES.NUM_STATES, (byte) InitialState);
	}
	
	protected override void Setup_States()
	{
		Set_State_Event((byte) STATES.INIT, SM_STATE_EVENT.ENTER, Init_StateEnter);
		Set_State_Event((byte) STATES.INIT, SM_STATE_EVENT.UPDATE, Init_StateUpdate);
		
		Set_State_Event((byte) STATES.DESTROYED, SM_STATE_EVENT.ENTER, Destroyed_StateEnter);

	}
	
	private void Init_StateEnter()
	{
		TempEffect_SC st = (TempEffect_SC) sc;
		
		// With UseParticleLife the effect ends when its own emitter has no particles left, instead
		// of by timer.
		if(!st.UseParticleLife)
		Set_Timer_ChangeState(st.Life, (byte) STATES.DESTROYED);
		
		st.internallife = 0;
		
		if(st.UseParticle)
		{
			// An EmitLife of 0 or less emits one burst; a positive EmitLife keeps emitting until
			// Init_StateUpdate turns it off.
			if(st.EmitLife <= 0)
			sc._particleEmitter.Emit();
			else
			sc._particleEmitter.emit = true;
		}
		
		st.children = st._transform.GetChildCount();
		if(st.UseChildParticles)
		{
			if(st.EmitLife > 0)
			{
				for(int a = 0; a < st.children; a++)
				{
					st._transform.GetChild(a).particleEmitter.emit = true;
				}
			}
			else
			{
				for(int a = 0; a < st.children; a++)
				{
					st._transform.GetChild(a).particleEmitter.Emit();
				}
			}
					
		}
		
		if(st.PlaySound)
		st._audio.Play();
	}
	
	private void Init_StateUpdate()
	{
		TempEffect_SC st = (TempEffect_SC) sc;
		
		if(st.UseParticle)
		{
			if(st.UseParticleLife)
			{
				if(sc._particleEmitter.particleCount == 0)
				{
					Force_Change_State((byte) STATES.DESTROYED);
					return;
				}
			}
		}
		

		
		if(st.EmitLife > 0)
		{
			// The check runs before internallife grows, so with EmitLife 0.5 emission stops on the
			// first frame after at least 0.5 seconds have accumulated.
			if(st.internallife >= st.EmitLife)
			{
				if(st.UseParticle)
				{
					st._particleEmitter.emit = false;
				}
				
				if(st.UseChildParticles)
				{
					for(int a = 0; a < st.children; a++)
					{
						st._transform.GetChild(a).particleEmitter.emit = false;
					}
				}
			}
			st.internallife += Time.deltaTime;
		}
	}
	
	private void Destroyed_StateEnter()
	{
		sc._gameObject.SetActiveRecursively(false);
	}
}
