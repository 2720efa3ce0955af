/*
 * Drives the store screen through its GUI with typed taps and swipes, checking gold, ownership,
 * ammo, the weapon and trap slots and the store state machine after each step. Each test opens the
 * store from a fresh start on its own save folder. The long test then backs out and reopens on the
 * same folder, so its last checks read what was saved. Billing purchases fail unless
 * StoreKitBinding.PaidForTests is set.
 */
using System;
using Drakkar;
using UnityEngine;
using UnityEngine.AndroidPlugins;
using Xunit;
using static TestSupport;

[Collection("engine")]
public class StoreTests
{
	static Store_SM.STATES State => (Store_SM.STATES)Store_SC.instance.current_state;

	/// A fresh game in the main menu, through the title and level select into the store.
	static void OpenStore(string save)
	{
		Start(save);
		ToTitle();
		Tap("GUI_Title", "ButtonPlay", 30);
		Tap("GUI_LevelSelect", "Store");
		Assert.Equal(Store_SM.STATES.WORKING, State);
	}

	[Fact]
	public void BuyEquipAndSlotThroughTheStoreThenBackSaves()
	{
		string save = Tmp("store");
		OpenStore(save);
		// As levels would have left them: gold, two items unlocked, the katana owned, a tool with ammo.
		Equip.Gold = 7000;
		Equip.GunWeapons[2].unlocked = Equip.CutWeapons[3].unlocked = Equip.Tools[0].unlocked = true;
		Equip.CutWeapons[2].unlocked = Equip.CutWeapons[2].owned = true;
		Equip.Tools[0].ammo = 3;

		Tap("GUI_Store2", "Tab2");
		Assert.Equal("Old Pistol", S("GUI_Store1", "Desc Name").text);
		Tap("GUI_Store1", "Buy");
		Assert.Equal("Buy this item?", S("GUI_Confirm", "Dialog").text);
		Tap("GUI_Confirm", "Yes", 15);
		Assert.True(Equip.GunWeapons[2].owned);
		// Gold falls from 7000 to 5000, so the pistol cost 2000; buying it also put gun 2 in
		// weapon slot 2 with 40 ammo and made tap-hold the weapon.
		Assert.Equal(new[] { 2, 40, 5000 }, new[] { Equip.WeaponSlots[2], (int)Equip.GunWeapons[2].ammo, Equip.Gold });
		Assert.Equal(Touch_Type.TAPHOLD, Equip.WeaponType);

		Run("swipe 640 460 362 460", "frames 20");
		Assert.Equal("Ammo for Pistol", S("GUI_Store1", "Desc Name").text);
		Tap("GUI_Store1", "Buy");
		Tap("GUI_Confirm", "Yes", 15);
		// An ammo pack adds 40 more, giving 80, for 300 gold, leaving 4700.
		Assert.Equal(new[] { 80, 4700 }, new[] { (int)Equip.GunWeapons[2].ammo, Equip.Gold });

		Tap("GUI_Store2", "Tab1");
		Run("swipe 1100 460 544 460", "frames 20");
		Assert.Equal("Roaring Chainsaw", S("GUI_Store1", "Desc Name").text);
		Tap("GUI_Store1", "Buy");
		Assert.Equal("Not enough gold! Get more coins?", S("GUI_Confirm", "Dialog").text);
		// With too little gold, Yes on this dialog opens the coins tab instead of buying.
		Tap("GUI_Confirm", "Yes", 15);
		Assert.Equal((int)Store_Tabs.COINS, S("GUI_Store2", "Tabs").frame);
		Assert.Equal("$0.99", S("GUI_Store1", "Costo").text);
		Tap("GUI_Store1", "Buy");
		// The coin pack's purchase fails here, so Yes returns to WORKING and gold stays at 4700.
		Assert.Equal(Store_SM.STATES.STOREKIT_PROCESSING, State);
		Assert.Equal("The purchase failed.", S("GUI_Confirm", "Dialog").text);
		Tap("GUI_Confirm", "Yes", 15);
		Assert.Equal(Store_SM.STATES.WORKING, State);
		Assert.Equal(4700, Equip.Gold);

		Tap("GUI_Store2", "Tab1");
		Run("swipe 640 460 918 460", "frames 20");
		Assert.Equal("Ancient Katana", S("GUI_Store1", "Desc Name").text);
		Tap("GUI_Store1", "Equip");
		// Equipping the owned katana, cut index 2, fills weapon slot 0 and makes the swipe the
		// weapon.
		Assert.Equal(new[] { 2, (int)Touch_Type.SWIPE }, new[] { Equip.WeaponSlots[0], (int)Equip.WeaponType });

		Tap("GUI_Store2", "Tab4");
		Tap("GUI_Store1", "Equip");
		Assert.Equal(Store_SM.STATES.EQUIP_TOOLS, State);
		Tap("GUI_Store4", "T2");
		// T2 fills the second trap slot with tool index 0 plus one, and its label shows the tool's
		// 3 ammo.
		Assert.Equal(new[] { 0, 1, 0 }, Equip.TrapSlots);
		Assert.Equal("3", S("GUI_Store4", "Slot2").text);

		Tap("GUI_Store1", "Back");
		Assert.False(D_DrakkarGUI.Table["GUI_Store1"].gameObject.active);
		Assert.Equal(MenuManager_SM.STATES.LEVEL_SELECT, Menu);
		Assert.Null(Engine.LastError);

		// Start on the same folder resets the statics, so the values checked next come from the
		// save made on leaving.
		OpenStore(save);
		Assert.Equal(4700, Equip.Gold);
		Assert.True(Equip.GunWeapons[2].owned && Equip.CutWeapons[2].owned);
		Assert.Equal(80, (int)Equip.GunWeapons[2].ammo);
		Assert.Equal(new[] { 2, 0, 1, 0 }, new[] { Equip.WeaponSlots[0], Equip.TrapSlots[0], Equip.TrapSlots[1], Equip.TrapSlots[2] });
	}

	[Fact]
	public void JustEnoughGoldAsksToBuyAndNoKeepsIt()
	{
		OpenStore(Tmp("store"));
		// Gold equal to the pistol's 2000 price is enough: the BUY confirmation appears, and No
		// leaves the gold untouched.
		Equip.Gold = 2000;
		Equip.GunWeapons[2].unlocked = true;
		Tap("GUI_Store2", "Tab2");
		Tap("GUI_Store1", "Buy");
		Assert.Equal(Store_SM.STATES.BUY, State);
		Assert.Equal("Buy this item?", S("GUI_Confirm", "Dialog").text);
		Tap("GUI_Confirm", "No", 15);
		Assert.Equal(Store_SM.STATES.WORKING, State);
		Assert.Equal(2000, Equip.Gold);
	}

	[Fact]
	public void AmmoAddsToItsWeaponWhileAWeaponIsOwnedEquippedAndReloaded()
	{
		OpenStore(Tmp("store"));
		Equip.Gold = 10000;
		Equip.GunWeapons[2].owned = Equip.GunWeapons[3].unlocked = true;
		Equip.GunWeapons[2].ammo = Equip.GunWeapons[3].ammo = 5;
		Tap("GUI_Store2", "Tab2");
		Run("swipe 640 460 362 460", "frames 20");
		Tap("GUI_Store1", "Buy");
		Tap("GUI_Confirm", "Yes", 15);
		// Ammo for an owned gun adds 40, from 5 to 45, for 300 gold and equips nothing, so slot 2
		// stays -1 and the swipe stays the weapon.
		Assert.Equal(new[] { 45, -1, (int)Touch_Type.SWIPE, 9700 }, new[] { (int)Equip.GunWeapons[2].ammo, Equip.WeaponSlots[2], (int)Equip.WeaponType, Equip.Gold });
		Run("swipe 1100 460 544 460", "frames 20");
		Assert.Equal("Double Shotgun", S("GUI_Store1", "Desc Name").text);
		Tap("GUI_Store1", "Buy");
		Tap("GUI_Confirm", "Yes", 15);
		Assert.True(Equip.GunWeapons[3].owned);
		// The shotgun costs 4500, from 9700 to 5200; buying it puts gun 3 in slot 2, makes
		// tap-hold the weapon and sets its ammo to 24.
		Assert.Equal(new[] { 24, 3, (int)Touch_Type.TAPHOLD, 5200 }, new[] { (int)Equip.GunWeapons[3].ammo, Equip.WeaponSlots[2], (int)Equip.WeaponType, Equip.Gold });
	}

	[Fact]
	public void AToolSlotHoldsTheToolIndexPlusOne()
	{
		OpenStore(Tmp("store"));
		Equip.Tools[1].unlocked = true;
		Equip.Tools[1].ammo = 3;
		Tap("GUI_Store2", "Tab4");
		Run("swipe 1100 460 266 460", "frames 20");
		Assert.Equal("Circular Saw", S("GUI_Store1", "Desc Name").text);
		Tap("GUI_Store1", "Equip");
		Tap("GUI_Store4", "T3");
		// Circular Saw is tool index 1, so T3 stores 2 in the third slot; afterwards Slot1 and
		// Equip are disabled.
		Assert.Equal(new[] { 0, 0, 2 }, Equip.TrapSlots);
		Assert.Equal(1, S("GUI_Store4", "Slot3").frame);
		Assert.False(S("GUI_Store4", "Slot1").enable || S("GUI_Store1", "Equip").enable);
	}

	[Fact]
	public void APaidCoinPackAddsItsCoins()
	{
		OpenStore(Tmp("store"));
		StoreKitBinding.PaidForTests = true;
		try
		{
			Tap("GUI_Store2", "Tab5");
			Run("swipe 640 460 362 460", "frames 20");
			Tap("GUI_Store1", "Buy");
		}
		finally
		{
			// Cleared in finally so purchases in later tests fail again, as the first test
			// expects.
			StoreKitBinding.PaidForTests = false;
		}
		Assert.Equal(5000, Equip.Gold);
		Assert.Equal("Thank you! Your coins have arrived.", S("GUI_Confirm", "Dialog").text);
		Tap("GUI_Confirm", "Yes", 15);
		Assert.Equal(Store_SM.STATES.WORKING, State);
	}
}
