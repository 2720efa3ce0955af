using System.Collections.Generic;
using System.IO;
using Drakkar;
using UnityEngine;
using Xunit;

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

	static void ClearEquip()
	{
		Equip.online = false;
		Equip.Gold = Equip.MaxLevel = 0;
		Equip.Levels = null;
		Equip.CutWeapons = Equip.GunWeapons = Equip.BeamWeapons = Equip.Tools = null;
		Equip.WeaponSlots = new int[4];
		Equip.TrapSlots = new int[3];
		Equip.Achievements.Reset();
	}

	static void Unhook()
	{
		StoreKitManager.purchaseSuccessfulEvent -= Equip.StoreKit_PurchaseSuccessful;
		StoreKitManager.purchaseFailedEvent -= Equip.StoreKit_PurchaseFailed;
		StoreKitManager.purchaseCancelledEvent -= Equip.StoreKit_PurchaseCancelled;
	}

	[Fact]
	public void SavesComeBackAndADamagedSaveStartsAfresh()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		Application.persistentDataPath = dir;
		Engine.Reset();
		Scenes.BuildConfigReader();
		try
		{
			ClearEquip();
			Equip.Init();
			Equip.Gold = 1234;
			Equip.MaxLevel = 5;
			Equip.Levels[3].Trophy = TROPHY.SILVER;
			Equip.Levels[3].score = 4567;
			Equip.GunWeapons[2].owned = true;
			Equip.GunWeapons[2].ammo = 42;
			Equip.WeaponSlots[1] = 2;
			Equip.TrapSlots[2] = (int)Equip.TRAPS.MINA;
			Equip.Achievements[(int)ACHIEVEMENTS.market] = true;
			Equip.Save_Equip();
			Equip.Save_Player();
			Equip.Save_Achievements();

			ClearEquip();
			Engine.Reset();
			Equip.Init();
			Assert.Equal(1234, Equip.Gold);
			Assert.Equal(5, Equip.MaxLevel);
			Assert.Equal(TROPHY.SILVER, Equip.Levels[3].Trophy);
			Assert.Equal(4567, Equip.Levels[3].score);
			Assert.True(Equip.GunWeapons[2].owned);
			Assert.Equal(42f, Equip.GunWeapons[2].ammo);
			Assert.True(Equip.CutWeapons[0].owned);
			Assert.Equal(2, Equip.WeaponSlots[1]);
			Assert.Equal((int)Equip.TRAPS.MINA, Equip.TrapSlots[2]);
			Assert.True(Equip.Achievements[(int)ACHIEVEMENTS.market]);

			File.WriteAllText(Equip.PlayerFile, "not a save");
			ClearEquip();
			Equip.Init();
			Assert.Equal(0, Equip.Gold);
			Assert.Equal(TROPHY.NONE, Equip.Levels[3].Trophy);
			Assert.False(Equip.GunWeapons[2].owned);
			Assert.False(Equip.Achievements[(int)ACHIEVEMENTS.market]);
			Equip.Gold = 99;
			Assert.True(Equip.Load_Player());
			Assert.Equal(0, Equip.Gold);
			Assert.Equal(1f, PlayerPrefs.GetFloat("ver", 0));
		}
		finally
		{
			for (int i = 0; i < 3; i++)
				Unhook();
			Equip.online = false;
			Equip.Player_SaveGame = new Player_Save();
			Equip.Equip_SaveGame = new Equip_Save();
			Engine.Reset();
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
