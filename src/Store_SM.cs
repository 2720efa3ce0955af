/*
 * Runs the store screen as a state machine over shared Store_SC fields. First_Boot caches sprites,
 * cards and text once; SLEEP then passes straight to WORKING, which polls tabs, scrolling and
 * buttons each frame. Confirmation dialogs answer with YES and NO messages that are routed by the
 * current state, so BUY spends gold while BUY_COINS opens the coins tab and loads the StoreKit
 * product list in STOREKIT_UPDATE. Buying a coin card enters STOREKIT_PROCESSING, which requests
 * the purchase and returns to WORKING once its alert is dismissed. StoreKit handlers are attached
 * on entering a state and removed on leaving it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Drakkar;

public class Store_SM : StateMachine
{
	/// <summary>
	/// NUM_STATES must stay last: its value is the state count given to Init_StateMachine, so any
	/// new state goes before it.
	/// </summary>
	public enum STATES {SLEEP, WORKING, BUY, BUY_COINS, EQUIP_TOOLS, STOREKIT_UPDATE, STOREKIT_PROCESSING, NUM_STATES};
	public STATES InitialState;
	
	private Store_SC st;
	
	void Awake()
	{
		Init_StateMachine((byte) STATES.NUM_STATES, (byte) InitialState);
	}
	
	protected override void Setup_States()
	{
		// First_Boot runs once to fetch sprites and card objects; every state handler below
		// assumes st has been set here.
		Set_Event((byte) SM_EVENT.INITIALIZE, First_Boot);
		Set_Event((byte) SM_EVENT.EXTERNAL_UPDATE, External_Update);
	
	////////////
	//Sleeping//
		Edit_State((byte) STATES.SLEEP);
		Set_State_Event(SM_STATE_EVENT.ENTER, Sleep_StateEnter);
	
	///////////
	//Working//
		Edit_State((byte) STATES.WORKING);
	
		Set_State_Event(SM_STATE_EVENT.ENTER, Working_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE, Working_StateUpdate);
		
		// BUY_COINS registers the same handler, so a tab change in either state can start the
		// product list fetch.
		Register_State_Msg("tabChange", Working_TabChange);
		
		Edit_State((byte) STATES.BUY);
	
		// The same YES and NO message names are bound per state, so one dialog answer does
		// different work in BUY, BUY_COINS and STOREKIT_PROCESSING.
		Register_State_Msg("YES", Buy_OK);
		Register_State_Msg("NO", Buy_NO);
		
		Edit_State((byte) STATES.BUY_COINS);
		
		Register_State_Msg("YES", BuyCoins_OK);
		Register_State_Msg("NO", Buy_NO);
		Register_State_Msg("tabChange", Working_TabChange);
		
		Edit_State((byte) STATES.EQUIP_TOOLS);
		
		Set_State_Event(SM_STATE_EVENT.ENTER, Equip_Tools_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE, Equip_Tools_StateUpdate);
		Set_State_Event(SM_STATE_EVENT.EXIT, Equip_Tools_StateExit);
		
		Edit_State((byte) STATES.STOREKIT_UPDATE);
		
		Set_State_Event(SM_STATE_EVENT.ENTER, StoreKit_Update_StateEnter);
		Set_State_Event(SM_STATE_EVENT.EXIT, StoreKit_Update_StateExit);
		
		Edit_State((byte) STATES.STOREKIT_PROCESSING);
		
		Set_State_Event(SM_STATE_EVENT.ENTER, StoreKit_Processing_StateEnter);
		Set_State_Event(SM_STATE_EVENT.EXIT, StoreKit_Processing_StateExit);
		
		// The cancel, complete and NO messages all share the cancel handler, so dismissing any of
		// those alerts returns to WORKING.
		Register_State_Msg("StoreKit_Processing_CancelMessage", StoreKit_Processing_CancelMessage);
		Register_State_Msg("StoreKit_Processing_CompleteMessage", StoreKit_Processing_CancelMessage);
		Register_State_Msg("StoreKit_Processing_ConfirmMessage", StoreKit_Processing_ConfirmMessage);
		Register_State_Msg("NO", StoreKit_Processing_CancelMessage);
		
		Register_State_Msg("StoreKit_CompleteMessage", Buy_NO);
		
	}
	
	
	
	private void First_Boot()
	{
		Debug.Log("Store Init");
		// st stays null until this runs, so no state may be entered before First_Boot.
		st = sc as Store_SC;
		Equip.Init();
		
		
		st.s_Tabs = st.Store2.GetSprite("Tabs");
		st.s_ScrollArea = st.Store2.GetSprite("ScrollArea");
		// scrollFactor scales scrolling to the scroll area's pixel width: a 400-pixel-wide area
		// gives 4 / 400 = 0.01.
		st.scrollFactor = 4f / st.s_ScrollArea.GetPixelSize().x;
		
		st.s_TabButtons = st.Store2.GetSpriteArray("Tab1", 5);
		
		st.s_Gold = st.Store1.GetSprite("Gold");
		st.s_DescName = st.Store1.GetSprite("Desc Name");
		st.s_Description = st.Store1.GetSprite("Description");
		
		st.s_ScrittaTools = st.Store1.GetSprite("TOOLS");
		st.s_Buy = st.Store1.GetSprite("Buy");
		st.s_Equip = st.Store1.GetSprite("Equip");
		st.s_Back = st.Store1.GetSprite("Back");
		st.s_Costo = st.Store1.GetSprite("Costo");
		st.s_MenoCoins = st.Store1.GetSprite("-Coins!");
		
		st.s_Cut_W = st.Store3.GetSprite("Cut_W");
		st.s_Gun_W = st.Store3.GetSprite("Gun_W");
		st.s_Beam_W = st.Store3.GetSprite("Beam_W");
		
		st.s_WSelect = st.Store3.GetSprite("Selected");

		st.s_ToolSlots = st.Store4.GetSpriteArray("T1", 3);
		st.s_ToolIcons = st.Store4.GetSpriteArray("Slot1", 3);
		
		st.StoreText = DrakkarText.Tables["Store"][0];
		
		st.Weapon_Cut = st.transform.Find("Cards/Scroller/Weapon_Cut").gameObject;
		st.tr_Cut = st.Weapon_Cut.transform;
		
		st.Weapon_Gun = st.transform.Find("Cards/Scroller/Weapon_Gun").gameObject;
		st.tr_Gun = st.Weapon_Gun.transform;
		
		st.Weapon_Beam = st.transform.Find("Cards/Scroller/Weapon_Beam").gameObject;
		st.tr_Beam = st.Weapon_Beam.transform;
		
		st.Tools = st.transform.Find("Cards/Scroller/Tools").gameObject;
		st.tr_Tools = st.Tools.transform;
		
		st.Coins = st.transform.Find("Cards/Scroller/Coins").gameObject;
		st.tr_Coins = st.Coins.transform;
		st.currentSelection = -1;
		
		st.Cut_Selection = 2;
	
		st.Audio = new AudioManager(st._gameObject, 2);
		
		// Cards are created only after the text table and card containers above are cached; the
		// card camera and the store object are then switched off, leaving the store hidden.
		st.CreateCards();
		
		st.CardCamera.camera.enabled = false;
		st._gameObject.active = false;
		
	}
	
	
/////////
//SLEEP//
	
	private void Sleep_StateEnter()
	{
		// SLEEP holds no work of its own: entering it moves straight to WORKING, which runs
		// Working_StateEnter.
		Change_State((byte) STATES.WORKING);
	}
	
	
///////////
//WORKING//
	
	private void Working_StateEnter()
	{
		st.UpdateNotesIcons();
		st.s_ScrittaTools.SetText(st.StoreText["<tools>"]);
		st.UpdateCards(true);
	}
	
	private void Working_StateUpdate()
	{
		// Tab selection and scrolling run before the per-frame card refresh, and every button
		// check below acts on the selection they leave.
		st.TabSelection();
		
		st.ScrollCards();
		
		st.UpdateCards(false);
		
		if(DrakkarInput.IsInside(st.s_Buy, 1, 0))
		{
			// CardToBuy keeps the pressed card so that BUY and EQUIP_TOOLS act on it after the
			// state changes.
			st.CardToBuy = st.selectedCardGroup[st.currentSelection];
			
			// Coin cards skip the gold check and go straight to the StoreKit purchase; return
			// stops the other buttons from being handled this frame.
			if(st.CardToBuy.WeaponData.type == Touch_Type.COIN)
			{
				st.Audio.PlaySound(st.ButtonSound);
				Change_State((byte) STATES.STOREKIT_PROCESSING);
				return;
			}
			
			// With 80 gold and a price of 100 the check fails and the player is offered coins
			// instead; at 100 gold the purchase prompt appears.
			if(Equip.Gold >= st.CardToBuy.Config.price)
			{
				// The dialog is given st and the YES message name; the state entered next decides
				// which handler that message reaches.
				Confirm_SC.Show(st.StoreText["<buy?>"], st, "YES");
				Change_State((byte) STATES.BUY);

				st.Audio.PlaySound(st.ButtonSound);
			}
			else
			{
				Confirm_SC.Show(st.StoreText["<buy coins?>"], st, "YES");
				Change_State((byte) STATES.BUY_COINS);
				
				st.Audio.PlaySound(st.ButtonSound);
			}
		}
		
		if(DrakkarInput.IsInside(st.s_Equip, 1, 0))
		{
			st.CardToBuy = st.selectedCardGroup[st.currentSelection];
		
			if(st.currentTab != Store_Tabs.TOOLS)
			{
				Equip.WeaponType = st.CardToBuy.WeaponData.type;
				
				// The slot index is the numeric value of the card's weapon type, so each type
				// keeps one equipped weapon.
				Equip.WeaponSlots[(int)Equip.WeaponType] = st.CardToBuy.WeaponData.weaponRef;
				
				Debug.Log(Equip.WeaponType + " " + st.CardToBuy.WeaponData.weaponRef);
				
				st.UpdateCards(true);
				
				st.UpdateNotesIcons();
				
				st.Audio.PlaySound(st.RechargeSound);
			}
			else
			{	
				Change_State((byte) STATES.EQUIP_TOOLS);
				
				st.Audio.PlaySound(st.ButtonSound);
			}
		}
		
		if(DrakkarInput.IsInside(st.s_Cut_W) && DrakkarInput.GetTouchDown())
		{
			Equip.WeaponType = Touch_Type.SWIPE;
			st.UpdateNotesIcons();
			st.Audio.PlaySound(st.ButtonSound);
			st.currentTab = Store_Tabs.WEAPONS_CUT;
			st.selectedCardGroup = st.CutWeaponCards;
			st.currentSelection = 0;
			
			// The cut search uses the matching index as is; if no card matches, the selection
			// stays 0 and neither SetTab nor SetCard is called.
			for(int a=0; a< 6; a++)
			{
				if(st.selectedCardGroup[a].WeaponData.weaponRef == Equip.WeaponSlots[0])
				{
					st.currentSelection = a;
					st.Cut_Selection = a;
					st.SetTab(Store_Tabs.WEAPONS_CUT);
					st.SetCard(a);
					break;
				}
			}
		}
		
		if(DrakkarInput.IsInside(st.s_Gun_W) && DrakkarInput.GetTouchDown())
		{
			Equip.WeaponType = Touch_Type.TAPHOLD;
			st.UpdateNotesIcons();
			st.Audio.PlaySound(st.ButtonSound);
			st.currentTab = Store_Tabs.WEAPONS_GUN;
			st.selectedCardGroup = st.GunWeaponCards;
			st.currentSelection = 0;
			
			// Unlike the cut tab, the selection here is one past the search index: a match at a =
			// 3 selects card 4.
			for(int a=0; a< 16; a++)
			{
				if(st.selectedCardGroup[a].WeaponData.weaponRef == Equip.WeaponSlots[2])
				{
					st.currentSelection = a+1;
					st.Gun_Selection = a+1;
					st.SetTab(Store_Tabs.WEAPONS_GUN);
					st.SetCard(a+1);
					break;
				}
			}
		}
		
		if(DrakkarInput.IsInside(st.s_Beam_W) && DrakkarInput.GetTouchDown())
		{
			Equip.WeaponType = Touch_Type.DOUBLE;
			st.UpdateNotesIcons();
			st.Audio.PlaySound(st.ButtonSound);
			st.currentTab = Store_Tabs.WEAPONS_BEAM;
			st.selectedCardGroup = st.BeamWeaponCards;
			st.currentSelection = 0;
			
			for(int a=0; a< 12; a++)
			{
				if(st.selectedCardGroup[a].WeaponData.weaponRef == Equip.WeaponSlots[3])
				{
					st.currentSelection = a+1;
					st.Gun_Selection = a+1;
					st.SetTab(Store_Tabs.WEAPONS_BEAM);
					st.SetCard(a+1);
					break;
				}
			}
		}
		
		for(int b = 0; b < 3; b++)
		{
			if(DrakkarInput.IsInside(st.s_ToolSlots[b]) && DrakkarInput.GetTouchDown())
			{
				st.Audio.PlaySound(st.ButtonSound);
				st.currentTab = Store_Tabs.TOOLS;
				st.selectedCardGroup = st.ToolCards;
				st.currentSelection = 0;
				
				for(int a=0; a< 25; a++)
				{
					// Tool slots store weaponRef + 1 (see Equip_Tools_StateUpdate), so 1 is
					// subtracted before comparing: a slot holding 5 matches the tool with
					// weaponRef 4.
					if(Store_SC.instance.selectedCardGroup[a].WeaponData.weaponRef == (Equip.TrapSlots[b] -1))
					{
						//SOLO aggiustamento di variabili interne
						Store_SC.instance.currentSelection = a + 1;
						Store_SC.instance.Tool_Selection = a + 1;
						
						Store_SC.instance.SetTab(Store_Tabs.TOOLS);
						Store_SC.instance.SetCard(a + 1);
						break;
					}
				}
				
				break;
			}
		}
		
		// Closing saves equipment and player data before hiding the store and sending StoreClosed
		// to last_caller.
		if(DrakkarInput.IsInside(st.s_Back, 1, 0) || DrakkarInput.GetBack())
		{
			Equip.Save_Equip();
			Equip.Save_Player();
			
			st.Store1.Hide();
			st.Store2.Hide();
			st.Store3.Hide();
			st.Store4.Hide();
			
			st.CardCamera.camera.enabled = false;
			st.last_caller.Get_Msg("StoreClosed", st);
			st._gameObject.active = false;
			
			st.Audio.PlaySound(st.BackSound);
			
			if(Trail_Maker.instance)
			{
				// Music volume goes back to 1, or to 0.5 when MusicLoud is false, and only when a
				// Trail_Maker instance exists.
				Trail_Maker.mainCameraTransform.audio.volume = Equip.MusicLoud ? 1f : 0.5f;
			}
		}
		
		// Debug builds only: Space adds 100 gold and U unlocks the selected card, each followed by
		// a full card refresh.
		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Space))
		{
			Debug.Log("Gold +100!");
			Equip.Gold += 100;
			st.UpdateCards(true);
		}
		
		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.U))
		{
			Debug.Log("Unlock: " + st.selectedCardGroup[st.currentSelection].Name.text);
			st.selectedCardGroup[st.currentSelection].WeaponData.unlocked = true;
			st.UpdateCards(true);
		}
	}
	
	private void Working_TabChange()
	{
		switch(st.currentTab)
		{
			case Store_Tabs.COINS:
				st.selectedCardGroup = st.CoinCards;
				Debug.Log("Count: " + StoreKitBindings.sharedManager().productList.Count);
				// The product list is fetched only while it is empty, so a list that is already
				// loaded is reused.
				if(StoreKitBindings.sharedManager().productList.Count <= 0)
				Change_State((byte) STATES.STOREKIT_UPDATE);
				break;
		}
	}
	
	
	private void Buy_OK()
	{
	
		// A -price label starts at the gold counter, is moved by MoveCoinsSpent and hidden by
		// HideCoinsSpent; its text is set further down.
		st.Audio.PlaySound(st.GoldSound, 0);
		st.s_MenoCoins.SetEnable(true);
		st.s_MenoCoins.SetPosition(st.s_Gold);
		Tweener.LerpCallGUI(st, MoveCoinsSpent, HideCoinsSpent, 1, null);
	
		// Consumables add the card's ammo to the matching gun, beam or tool stock; other types get
		// nothing here but are still charged.
		if(st.CardToBuy.consumable)
		{
			switch(st.CardToBuy.WeaponData.type)
			{
				case Touch_Type.TAPHOLD:
					Equip.GunWeapons[st.CardToBuy.WeaponData.weaponRef].ammo += st.CardToBuy.WeaponData.ammo; break;
				case Touch_Type.DOUBLE:
					Equip.BeamWeapons[st.CardToBuy.WeaponData.weaponRef].ammo += st.CardToBuy.WeaponData.ammo; break;
				case Touch_Type.TOOL:
					Equip.Tools[st.CardToBuy.WeaponData.weaponRef].ammo += st.CardToBuy.WeaponData.ammo; break;
			}
		}
		else
		{
			if(st.CardToBuy.WeaponData.type != Touch_Type.COIN)
			{
				// Permanent purchases are marked owned, put in their type's slot and made the
				// current type, so buying also equips.
				st.CardToBuy.WeaponData.owned = true;
				Equip.WeaponSlots[(int) st.CardToBuy.WeaponData.type] = st.CardToBuy.WeaponData.weaponRef;
				
				Equip.WeaponType = st.CardToBuy.WeaponData.type;
				
				switch(Equip.WeaponType)
				{
					case Touch_Type.TAP:
					// TAP and TAPHOLD share the gun arrays; a new gun or beam starts with ammo
					// equal to its config's reload value.
					case Touch_Type.TAPHOLD:
						Equip.GunWeapons[st.CardToBuy.WeaponData.weaponRef].ammo = Equip.GunWeaponsConfig[st.CardToBuy.WeaponData.weaponRef].reload;
						break;
						
					case Touch_Type.DOUBLE:
						Equip.BeamWeapons[st.CardToBuy.WeaponData.weaponRef].ammo = Equip.BeamWeaponsConfig[st.CardToBuy.WeaponData.weaponRef].reload;
						break;
				}
				
				st.UpdateNotesIcons();
			}
		}
		
		// Gold is charged after either branch: with 250 gold and a price of 100, 150 remains and
		// the label reads -100.
		Equip.Gold -= st.CardToBuy.Config.price;
		st.s_MenoCoins.SetText("-" + st.CardToBuy.Config.price);
		
		st.UpdateCards(true);
		
		Equip.Achi_CheckMarket();
		
		Equip.Save_Equip();
		Equip.Save_Player();
		Equip.Save_Achievements();
		
		Change_State((byte) STATES.WORKING);
	}
	
	private void MoveCoinsSpent(float t)
	{
		st.s_MenoCoins.SetPositionY(st.s_MenoCoins.Position.y + 0.01f * t);
	}
	
	private void HideCoinsSpent(float t)
	{
		st.s_MenoCoins.SetEnable(false);
	}
	
	private void Buy_NO()
	{
		Change_State((byte) STATES.WORKING);
	}
	
	
	//EQUIP TOOLS
	
	private void Equip_Tools_StateEnter()
	{
		// Slot buttons are enabled only while this state is active; Equip_Tools_StateExit turns
		// them off again.
		st.UpdateNotesIcons();
		st.s_ScrittaTools.SetText(st.StoreText["<selectSlot>"]);
		
		foreach(Sprite button in st.s_ToolSlots)
		{
			button.SetEnableButton(true);
		}
	}
	
	private void Equip_Tools_StateUpdate()
	{
		for(int a = 0; a < 3; a++)
		{
			if(DrakkarInput.IsInside(st.s_ToolSlots[a]) && DrakkarInput.GetTouchDown())
			{
				// The stored value is weaponRef + 1, so a tool with weaponRef 0 is saved as 1; the
				// tool slot handler in WORKING undoes this offset.
				Equip.TrapSlots[a] = st.CardToBuy.WeaponData.weaponRef + 1;
				
				st.UpdateNotesIcons();
				st.UpdateCards(true);
				
				Change_State((byte) STATES.WORKING);
				
				st.Audio.PlaySound(st.RechargeSound);
				
				break;
			}
			
		}
		
	}
	
	private void Equip_Tools_StateExit()
	{
		foreach(Sprite button in st.s_ToolSlots)
		{
			button.SetEnableButton(false);
		}
	}
	
	private void BuyCoins_OK()
	{
		st.SetTab(Store_Tabs.COINS);
		Change_State((byte) STATES.STOREKIT_UPDATE);
	}
	
	private void StoreKit_Update_StateEnter()
	{
		// Handlers are attached before the request is made; StoreKit_Update_StateExit removes them
		// whichever way the state is left.
		StoreKitManager.productListReceivedEvent += StoreKit_Update_ProductListReceived;
		StoreKitManager.productListRequestFailedEvent += StoreKit_Update_ProductListFailed;
		
		// With products already loaded, the state returns to WORKING at once.
		if(StoreKitBindings.sharedManager().productList.Count <= 0) //sempre necessario controllare se la lista è aggiornata
		StoreKitBindings.sharedManager().productListReceived(ConfigReader.instance.StoreKitData.text);
		else
		Change_State((byte) STATES.WORKING);

	}
	
	private void StoreKit_Update_StateExit()
	{
		StoreKitManager.productListReceivedEvent -= StoreKit_Update_ProductListReceived;
		StoreKitManager.productListRequestFailedEvent -= StoreKit_Update_ProductListFailed;
		
		st.UpdateCards(true);
	}
	
	private void StoreKit_Update_ProductListReceived(List<StoreKitProduct> productList)
	{
		Debug.Log("StoreKit product list received");

		// Every coin card is locked first, so only products in the received list end up unlocked;
		// two products mapping to indexes 0 and 3 unlock just those two cards.
		foreach(Weapon a in Equip.Coins) a.unlocked = false;
		
		Debug.Log("COINS LENGHT: " + Equip.Coins.Length);

		foreach(StoreKitProduct product in productList)
		{
			int index = StoreKitBindings.getProductIndex(product.productIdentifier);
			Equip.Coins[index].unlocked = true;

			Debug.Log(product);
		}
		
		st.UpdateCards(true);
		
		Change_State((byte) STATES.WORKING);
	}
	
	private void StoreKit_Update_ProductListFailed(string error)
	{
		// On failure the coin cards keep their previous unlocked flags; the cards are refreshed
		// and the store returns to WORKING.
		st.UpdateCards(true);
		
		Change_State((byte) STATES.WORKING);
	}
	
	
	// --- PROCESSING ---
	
	private void StoreKit_Processing_StateEnter()
	{
		StoreKitManager.purchaseSuccessfulEvent += StoreKit_PurchaseSuccessful;
		StoreKitManager.purchaseFailedEvent += StoreKit_PurchaseFailed;
		StoreKitManager.purchaseCancelledEvent += StoreKit_PurchaseCancelled;
		
		if(StoreKitBindings.canMakePayments())
		{
			// The selected card index picks a coin entry, whose weaponRef indexes the bundle ID
			// list; one unit of that product is requested.
			int n = Equip.Coins[st.currentSelection].weaponRef;
			string id = StoreKitBindings.sharedManager().bundleID[n];
			StoreKitBindings.purchaseProduct(id, 1);
		}
		else // --- ACQUISTI NON ABILITATI
		{
			// Without payment permission an alert is shown whose dismissal sends the cancel
			// message, which leads back to WORKING.
			Confirm_SC.ShowAlert(st.StoreText["<purchaseDisabled>"], st, "StoreKit_Processing_CancelMessage");
		}
	}
	
	private void StoreKit_Processing_StateExit()
	{
		StoreKitManager.purchaseSuccessfulEvent -= StoreKit_PurchaseSuccessful;
		StoreKitManager.purchaseFailedEvent -= StoreKit_PurchaseFailed;
		StoreKitManager.purchaseCancelledEvent -= StoreKit_PurchaseCancelled;
	}
	
	private void StoreKit_Processing_CancelMessage()
	{
		Debug.Log("Purchase cancelled");
		Change_State((byte) STATES.WORKING);
	}
	
	private void StoreKit_Processing_ConfirmMessage()
	{
	}
	
	private void StoreKit_Processing_ProductListReceived(List<StoreKitProduct> productList)
	{
		Debug.Log("Purchase ready for:");
		foreach(StoreKitProduct product in productList)
		{
			Debug.Log(product.localizedTitle);
			StoreKitBindings.purchaseProduct(product.productIdentifier, 1);
		}
	}
	
	private void StoreKit_Processing_ProductListFailed(string error)
	{
		PlatformUtilities.HideProgressDialog();
		Confirm_SC.ShowAlert(st.StoreText["<invalidProduct>"], st, "StoreKit_Processing_CancelMessage");
	}
	
	private void StoreKit_PurchaseSuccessful(StoreKitTransaction transaction)
	{
		st.UpdateCards(true);
		
		PlatformUtilities.HideProgressDialog();
		// The success alert answers with the complete message, which the cancel handler also
		// takes, returning to WORKING.
		Confirm_SC.ShowAlert(st.StoreText["<purchaseSuccessful>"], st, "StoreKit_Processing_CompleteMessage");
	}
	
	private void StoreKit_PurchaseFailed(string error)
	{
		PlatformUtilities.HideProgressDialog();
		Confirm_SC.ShowAlert(st.StoreText["<purchaseFailed>"], st, "StoreKit_Processing_CancelMessage");
	}
	
	private void StoreKit_PurchaseCancelled(string error)
	{
		PlatformUtilities.HideProgressDialog();
		Confirm_SC.ShowAlert(st.StoreText["<purchaseCancelled>"], st, "StoreKit_Processing_CancelMessage");
	}
	
	
	///////////////
	//Visualizza//
	
	private void External_Update()
	{
		// The tab strip frame is the numeric value of currentTab, and at most one card container
		// is active: the one matching the current tab.
		st.s_Tabs.SetFrame((int) st.currentTab);
		
		st.Weapon_Cut.SetActiveRecursively(st.currentTab == Store_Tabs.WEAPONS_CUT);
		st.Weapon_Gun.SetActiveRecursively(st.currentTab == Store_Tabs.WEAPONS_GUN);
		st.Weapon_Beam.SetActiveRecursively(st.currentTab == Store_Tabs.WEAPONS_BEAM);
		st.Tools.SetActiveRecursively(st.currentTab == Store_Tabs.TOOLS);
		st.Coins.SetActiveRecursively(st.currentTab == Store_Tabs.COINS);
	}
}
