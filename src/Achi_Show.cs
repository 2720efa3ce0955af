/*
 * Marks an achievement as earned once and, when banners are enabled, queues its index so a banner
 * can show it. Update plays queued banners one at a time. Each one slides transform 0 from point 1
 * to point 2, holds there, then slides back. Reset then clears busy and hides the GUI if nothing
 * else is waiting. Set uses the static instance, so Awake must have run first.
 */
using UnityEngine;
using System.Collections;
using Drakkar;

public class Achi_Show : MonoBehaviour 
{
	public static Achi_Show instance;
	
	public AnimationCurve ShowCurve;
	public AnimationCurve HideCurve;
	
	internal DrakkarGUI gui;
	internal Drakkar.Sprite icona;
	
	internal bool 		busy;
	internal int		current_achi;
		
	public static Queue Coda 	= new Queue(10);

	// Use this for initialization
	void Awake()
	{
		instance = this;		//Singleton
		gui 		= GetComponent<DrakkarGUI>();
		icona		= gui.GetSprite("icona");

	}
	
	public static void Set(ACHIEVEMENTS achi)
	{
		// An achievement already recorded does nothing. The flag is set even with banners off, so
		// no banner is queued for it later.
		if( !Equip.Achievements[(int)achi] )
		{
			Equip.Achievements[(int)achi] = true;
			
			if( Equip.show_achievements)
			{
				instance.gui.Show();
				Coda.Enqueue( AchieView.Name_Index[achi.ToString().Trim()] );
			}
		}	
	}
	

	void Update()
	{
		// busy stays true from the dequeue until Reset ends the hide tween, so only one banner
		// animates at a time.
		if(busy)
		{
			return ;
		}
			
		if( Coda.Count > 0)
		{
			busy 		= true;
			current_achi = (int)Coda.Dequeue();
			
			icona.SetText( DrakkarText.Tables["Achievements"][current_achi]["<title>"] );
			
			Tweener.LerpCallGUI( this, 
				new Tweener.Caller(Showing), 
				new Tweener.Caller(Waiting),	
				1, ShowCurve);
		}
	}


	void Showing(float t)
	{	
		gui.CustomTransforms[0].localPosition = Vector3.Lerp(gui.CustomTransforms[1].localPosition, gui.CustomTransforms[2].localPosition, t);
	}
	
	void Waiting(float t)
	{
		// A tween with no per-frame callback works as a hold before Returning starts the hide.
		Tweener.LerpCallGUI( this, 
			null, 
			new Tweener.Caller(Returning),	
			1, null);
	}
	
	void Returning(float t)
	{
		Tweener.LerpCallGUI( this, 
			new Tweener.Caller(Hiding), 
			new Tweener.Caller(Reset),	
			1, HideCurve);
	}
	
	void Hiding(float t)
	{
		gui.CustomTransforms[0].localPosition = Vector3.Lerp(gui.CustomTransforms[2].localPosition, gui.CustomTransforms[1].localPosition, t);
	}
	
	void Reset(float t)
	{
		busy = false;

		//Check if any other achievement is waiting
		if(Coda.Count  <= 0)
		{			
			gui.Hide();
		}
	}

	
}
