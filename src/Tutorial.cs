/*
 * Shows each tutorial once, tracking the seen ones by index in Tutorials. With tutorials off, a
 * request only marks the tutorial as seen. Outside WAIT_TO_SPAWN, SPAWN and BOSS_LEVEL a request
 * is dropped unmarked, so it can show later, and while another tutorial is open it is queued in
 * Coda. Otherwise the tutorial's Name and index are recorded, and after 0.7 s for TUT_BONUS or 0.2
 * s for others, Report_SC switches to tutorial mode.
 */
using UnityEngine;
using System.Collections;
using Drakkar;
using System.Collections.Generic;


public class Tutorial
{
	public static bool TutorialOn = true;
	public static string Name;
	
	public static Drakkar.BitArray Tutorials;
	
	public static bool TutorialOpen=false;
	public static int currentTutorial=0;
	
	public static Queue Coda = new Queue();
	
	public static void ShowTutorial(TUTORIALS tut)
	{
		
		int i = (int)tut;
		float del = 0;

		if(Tutorials[i]) return;
		
		if(!TutorialOn) {
			Tutorials[i]=true;
			return;
		}

		if(WaveSpawner_SC.instance.current_state != (byte)WaveSpawner_SM.STATES.WAIT_TO_SPAWN
				&& WaveSpawner_SC.instance.current_state != (byte)WaveSpawner_SM.STATES.SPAWN
				&& WaveSpawner_SC.instance.current_state != (byte)WaveSpawner_SM.STATES.BOSS_LEVEL) return;
	
		if(TutorialOpen) {
			Coda.Enqueue(tut);
			return;
		}
		
		TutorialOpen=true;
		Tutorials[i]=true;
		
		switch(tut) {
			
			case TUTORIALS.TUT_BONUS : del=0.7f; break;
			default : del=0.2f; break; 
				
		}
		
		Name = tut.ToString();
		currentTutorial = i;
		
		if(del>0) Tweener.DelayCall(WaveSpawner_SC.instance,ShowDelayedTutorial,del);
		else ShowDelayedTutorial(0);

	}
	
	private static void ShowDelayedTutorial(float t) {
		Report_SC.SetMode(REPORT_MODE.TUTORIAL);
	}
	
}
