/*
 * Reflects layer-9 Cuttables off this plane. A horizontal plane flips vertical velocity and uses
 * up a bounce. A vertical plane flips horizontal velocity.
 */
using UnityEngine;


using Drakkar;

public class BouncePlane : MonoBehaviour 
{
	public ORIENTATION Orientation;
	
	private Cuttable Munny;
	
	//---------------------//
	void OnTriggerEnter(Collider coll)
	{
		if( coll.gameObject.layer != 9)
		{
			return;
		}
		
		Munny 		= coll.GetComponent<Cuttable>();
		
		if(!Munny.canBounce)
		{
			return ;
		}
		
		// An attacking Cuttable with no bounces left still reflects off vertical planes but passes
		// horizontal ones.
		if(Munny.bounces <=0 && !Munny.attacking)
		{
			return ;
		}
		
		if(Munny.linearRail != -1)
		{
			return ;
		}
		
		switch(Orientation)
		{
			case ORIENTATION.HORIZONTAL:
			//BUMP SU
			if(Munny.bounces > 0)
			{
				// Resetting gravityTime restarts gravity from the new InitialVelocity.
				Munny.gravityTime = 0;
				Munny.bounces --;
				
				// The first bounce only sets bounced, so currentBounce counts from the second
				// bounce.
				if(Munny.bounced)
				{
					Munny.currentBounce++;
				}
				else
				{
					Munny.bounced = true;
				}

				Munny.velocity.y *= -1;
	
				Munny.InitialVelocity = Munny.velocity;
					
				Munny.PlayLaunchAnim();
			}
			break;
			
			case ORIENTATION.VERTICAL:
			Munny.gravityTime = 0;
			Munny.velocity.x *= -1;
			// Keeps 99% of the speed on each side bounce.
			Munny.InitialVelocity = Munny.velocity * 0.99f;
			break;
		}
	}
	
	public enum ORIENTATION
	{
		HORIZONTAL,
		VERTICAL
	}
}
