/*
 * Runs an in-game store screen that lays out item cards on five horizontally scrolling strips: cut
 * weapons, guns with their ammo, beams with their ammo, tools with their refills, and coins. It
 * keeps prices, lock icons, descriptions and the Buy, Equip and cost widgets in step with the
 * equipment data in Equip. CreateCards builds every strip once, and Show, which relies on the
 * singleton set in SC_Awake, makes the store visible and refreshes it. TabSelection switches
 * strips and restores each strip's remembered offset, ScrollCards turns drag input into strip
 * movement and finds the centred card, and UpdateCards redraws card labels and the detail panel
 * for that card. The fields card, go, i, j, k and creationCard are scratch state shared between
 * these methods.
 */
using UnityEngine;
using System.Collections.Generic;
using Drakkar;

public class Store_SC : State_Controller {
	public static Store_SC instance;
	
	public const float PriceMultiplier = 1f;
	
	public GameObject CardPrefab;
	public GameObject CardCamera;
	public Material StartCardMaterial;
	public Material CardMaterial;
	public Material EndCardMaterial;
	
	public Material WeaponIconsMaterial;
	public Material TrapIconsMaterial;
	public Material AmmoIconsMaterial;
	public Material CoinIconsMaterial;
	
	public DrakkarGUI Store1;
	public DrakkarGUI Store2;
	public DrakkarGUI Store3;
	public DrakkarGUI Store4;
	
	public SoundFX GoldSound;
	public SoundFX ButtonSound;
	public SoundFX BackSound;
	public SoundFX PageSound;
	public SoundFX CardSound;
	public SoundFX RechargeSound;
	
	internal GameObject Weapon_Cut;
	internal GameObject Weapon_Gun;
	internal GameObject Weapon_Beam;
	internal GameObject Tools;
	internal GameObject Coins;
	
	internal Transform tr_Cut;
	internal Transform tr_Gun;
	internal Transform tr_Beam;
	internal Transform tr_Tools;
	internal Transform tr_Coins;
	
	// Cards group
	internal StoreCard[] CutWeaponCards;
	internal StoreCard[] GunWeaponCards;
	internal StoreCard[] BeamWeaponCards;
	internal StoreCard[] ToolCards;
	internal StoreCard[] CoinCards;
	
	/// <summary>
	/// Multiplier from horizontal drag delta to strip movement in each ScrollCards call.
	/// </summary>
	internal float scrollFactor;
	
	/// <summary>
	/// Sprite objects.
	/// </summary>
	internal Sprite s_Tabs;
	internal Sprite s_ScrollArea;
	
	internal Sprite s_Gold;
	internal Sprite s_DescName;
	internal Sprite s_Description;
	internal Sprite s_ScrittaTools;
	internal Sprite s_Buy;
	internal Sprite s_Equip;
	internal Sprite s_Back;
	internal Sprite s_Costo;
	internal Sprite s_MenoCoins;
	
	internal Sprite s_Cut_W;
	internal Sprite s_Gun_W;
	internal Sprite s_Beam_W;
	internal Sprite s_WSelect;
	
	internal Sprite[] s_TabButtons;
	internal Sprite[] s_ToolSlots;
	internal Sprite[] s_ToolIcons;
	
	/// <summary>
	/// The audio manager.
	/// </summary>
	internal AudioManager Audio;
	
	// Store old and new state
	internal Store_Tabs currentTab, lastTab;
	
	internal State_Controller last_caller;
	
	/// <summary>
	/// Horizontal spacing between adjacent cards; a strip local x of -cardSize * n centres card n,
	/// and ScrollCards inverts that to find the selection.
	/// </summary>
	internal float cardSize = 1.1127f;
	internal float scrollSpeed;
	
	/// <summary>
	/// The current selection on each store page.
	/// </summary>
	internal int currentSelection, lastSelection;
	/// <summary>
	/// Centred card index remembered per tab, so TabSelection can put each strip back where it was
	/// left.
	/// </summary>
	internal int Cut_Selection, Gun_Selection, Beam_Selection, Tool_Selection, Coin_Selection;
	
	/// <summary>
	/// Card array of the active tab; UpdateCards falls back to the cut weapon cards when it is
	/// null.
	/// </summary>
	internal StoreCard[] selectedCardGroup;
	internal StoreCard CardToBuy;
	
	#region Localized Text
		internal Dictionary<string, string> StoreText;
		/// <summary>
		/// Text table names indexed by (int)currentTab, so their order must match the Store_Tabs
		/// values and the order of the tab buttons in s_TabButtons.
		/// </summary>
		public static string[] TABLETEXTS = {
			"WeaponsCutText",
			"WeaponsGunText",
			"WeaponsBeamText",
			"ToolsText",
			"CoinsText"
		};
	#endregion
	
		/// <summary>
		/// Entry point used by other states: remembers the caller, turns on the card camera and the
		/// four GUI layers with fixed camera depths, then activates the store and refreshes cards
		/// and equipped-weapon icons. It reads instance, so SC_Awake must have run first.
		/// UpdateCards(true) is forced, so it rescrolls and redraws even when the selection has not
		/// changed.
		/// </summary>
		public static void Show(State_Controller caller){
			instance.last_caller = caller;
			instance.CardCamera.camera.enabled = true;
			
			instance.Store1.Show();
			instance.Store2.Show();
			instance.Store3.Show();
			instance.Store4.Show();
			
			instance.Store1.cam.depth = 50f;
			instance.Store2.cam.depth = 48f;
			instance.Store3.cam.depth = 51f;
			instance.Store4.cam.depth = 51f;
			
			instance._gameObject.active =  true;
			instance.Reset();
			instance.UpdateCards(true);
			instance.UpdateNotesIcons();
			
			instance.s_MenoCoins.SetEnable(false);
			
			// When the trail maker exists, its main camera audio is turned down to 0.4 while the
			// store is shown.
			if(Trail_Maker.instance){
				Trail_Maker.mainCameraTransform.audio.volume = 0.4f;
			}
			
			instance.UpdateCards(true);
		}
	
		/// <summary>
		/// Publishes this object as the singleton that the static Show goes through.
		/// </summary>
		protected override void SC_Awake ()
		{
			instance = this;
		}
		
	#region Card Creation Methods
		/// <summary>
		/// Scratch fields shared by the Create*Card methods and CreateCards; card always holds the
		/// last card created, which CreateCards reads right after each call to match ammo cards to
		/// their weapon.
		/// </summary>
		StoreCard card;
		GameObject go;
		int i, j, k, creationCard;
		
		/// <summary>
		/// Builds one cut weapon card at slot creationCard of its strip (x = creationCard *
		/// cardSize), so CreateCards must set creationCard before calling. The icon frame is
		/// shifted from position: position 0 gives 8, position 4 gives 12 then 16, position 8 gives
		/// 16, then 20, then 4.
		/// </summary>
		public StoreCard CreateCutWeaponCard(int position){
			
			go = Instantiate(CardPrefab) as GameObject;
			go.transform.parent = tr_Cut;
			go.transform.localPosition = new Vector3(creationCard * cardSize, 0f, 0f);
			
			card = go.GetComponent<StoreCard>();
			card.SetIconMaterial(WeaponIconsMaterial);
			
			j = position + 8;
			
			if(j > 11){
				j+= 4;
			}
			if(j > 19){
				j = 4;
			}
			card.SetFrame(j, 8, 8);
			card.SetText(DrakkarText.Tables["WeaponsCutText"][position]["<name>"], 0);
			
			card.WeaponData = Equip.CutWeapons[position];
			card.Config = Equip.CutWeaponsConfig[position];
			
			return card;
		}
		
		/// <summary>
		/// Same layout as the cut card with a different frame shift: position 2 gives 14, position
		/// 4 gives 16 then 20, position 8 gives 20, 24, then 28. Config is the entry paired with
		/// the gun at the same index.
		/// </summary>
		public StoreCard CreateGunWeaponCard(int position){
			
			go = Instantiate(CardPrefab) as GameObject;
			go.transform.parent = tr_Gun;
			go.transform.localPosition = new Vector3(creationCard * cardSize, 0f, 0f);
			
			card = go.GetComponent<StoreCard>();
			card.SetIconMaterial(WeaponIconsMaterial);
			
			j = position + 12;
			
			if(j>15){
				j+=4;
			}
			if(j>23){
				j+=4;
			}
			
			card.SetFrame(j, 8,8);
			
			card.WeaponData = Equip.GunWeapons[position];
			card.Config = Equip.GunWeaponsConfig[position];
			card.SetText(DrakkarText.Tables["WeaponsGunText"][position]["<name>"], 0);
			
			
			return card;
		}
		
		/// <summary>
		/// Beam cards use the position directly as the icon frame.
		/// </summary>
		public StoreCard CreateBeamWeaponCard(int position){
			go = Instantiate(CardPrefab) as GameObject;
			go.transform.parent = tr_Beam;
			go.transform.localPosition = new Vector3(creationCard * cardSize, 0f, 0f);
			
			card = go.GetComponent<StoreCard>();
			card.SetIconMaterial(WeaponIconsMaterial);
			
			j = position;
	
			card.SetFrame(j, 8,8);
			
			card.WeaponData = Equip.BeamWeapons[position];
			card.Config = Equip.BeamWeaponsConfig[position];
			card.SetText(DrakkarText.Tables["WeaponsBeamText"][position]["<name>"], 0);
			
			
			return card;
		}
		
		/// <summary>
		/// Tool cards use the trap icon sheet with frame 32 + position and carry no Config; their
		/// price text comes from the equipped, owned and tool branches of UpdateCards instead.
		/// </summary>
		public StoreCard CreateToolCard(int position){
			go = Instantiate(CardPrefab) as GameObject;
			go.transform.parent = tr_Tools;
			go.transform.localPosition = new Vector3(creationCard * cardSize, 0f, 0f);
			
			card = go.GetComponent<StoreCard>();
			card.SetIconMaterial(TrapIconsMaterial);
			
			j = position + 32;
			
			card.SetFrame(j, 8,8);
			
			card.SetText(DrakkarText.Tables["ToolsText"][position]["<name>"], 0);
			
			card.WeaponData = Equip.Tools[position];
			card.Config = null;
			return card;
		}
		
		/// <summary>
		/// Coin cards use a 4-by-2 frame layout on the coin icon sheet, with the frame equal to
		/// position.
		/// </summary>
		public StoreCard CreateCoinCard(int position){
			go = Instantiate(CardPrefab) as GameObject;
			go.transform.parent = tr_Coins;
			go.transform.localPosition = new Vector3(creationCard * cardSize, 0f, 0f);
			
			card = go.GetComponent<StoreCard>();
			card.SetIconMaterial(CoinIconsMaterial);
			
			j = position;
			
			card.SetFrame(j, 4,2);
			card.SetText(DrakkarText.Tables["CoinsText"][position]["<name>"], 0);
			
			card.WeaponData = Equip.Coins[position];
			card.Config = Equip.CoinsConfig[position];
			return card;
		}
	#endregion
	
		/// <summary>
		/// Builds all five strips once. creationCard is reset per strip and counts only placed
		/// cards, so skipped items leave no gaps; the first card gets the start material and a last
		/// card the end material.
		/// </summary>
		public void CreateCards(){
			
#region First weapon group (cuts)
			creationCard = 0;
			CutWeaponCards = new StoreCard[5];
			
			// Index 1 is left out of the strip; the array has five slots, matching the maxDist of
			// 4 used when scrolling this tab.
			for(i = 0; i < Equip.CutWeaponsNum; i++){
				if(i == 1)
					continue;
				CutWeaponCards[creationCard] = CreateCutWeaponCard(i);
				creationCard++;
			}
			
			CutWeaponCards[0].SetMaterial(StartCardMaterial);
			CutWeaponCards[creationCard-1].SetMaterial(EndCardMaterial);
#endregion
			
#region Second weapon group (Guns and relative ammo)
			creationCard = 0;
			GunWeaponCards = new StoreCard[12];
			
			// Guns 0 and 1 are left out. After each gun, every consumable whose weaponRef matches
			// it is placed right behind it, giving runs such as gun, ammo, ammo, next gun.
			for(i = 0; i < Equip.GunWeaponsNum; i++){
				
				if(i <= 1)
					continue;
				GunWeaponCards[creationCard] = CreateGunWeaponCard(i);
				creationCard++;
				
				for(int z = 0; z < Equip.GunConsumablesNum; z++){
					// card is the gun just created and, after a first match, the ammo card just
					// created; both share the same weaponRef, so later comparisons in this loop
					// still test against the current gun.
					if(Equip.GunConsumables[z].weaponRef == card.WeaponData.weaponRef){
						go = Instantiate(CardPrefab) as GameObject;
						go.transform.parent = tr_Gun;
						go.transform.localPosition = new Vector3(creationCard * cardSize, 0f, 0f);
						
						card = go.GetComponent<StoreCard>();
						card.SetIconMaterial(AmmoIconsMaterial);
						
						// Ammo frames use the gun shift without its second step: weaponRef 4 gives
						// 16 then 20.
						j = Equip.GunConsumables[z].weaponRef + 12;
			
						if(j>15){
							j+=4;
						}
						
						card.SetFrame(j, 8,4);
						
						card.SetText("X"+ Equip.GunConsumables[z].ammo, 0);
						
						card.WeaponData = Equip.GunConsumables[z];
						// consumable marks the card as ammo for UpdateCards, which then reads the
						// lock state from the parent weapon through GetWarray.
						card.consumable = true;
						card.Config = Equip.GunConsumablesConfig[z];
						GunWeaponCards[creationCard] = card;
						
						creationCard++;
					}
				}
			}
			
			GunWeaponCards[0].SetMaterial(StartCardMaterial);
			GunWeaponCards[creationCard - 1].SetMaterial(EndCardMaterial);
#endregion
			
#region Third weapon group (Beams and relative ammo)
			creationCard = 0;
			BeamWeaponCards = new StoreCard[12];
			
			// Beams are placed like guns, each followed by its matching consumables, with no
			// indices skipped.
			for(i = 0; i < Equip.BeamWeaponsNum; i++){
			
				BeamWeaponCards[creationCard] = CreateBeamWeaponCard(i);
				creationCard++;
				
				for(int z = 0; z < Equip.BeamConsumablesNum; z++){
					if(Equip.BeamConsumables[z].weaponRef == card.WeaponData.weaponRef){
						go = Instantiate(CardPrefab) as GameObject;
						go.transform.parent = tr_Beam;
						go.transform.localPosition = new Vector3(creationCard * cardSize, 0f, 0f);
						
						card = go.GetComponent<StoreCard>();
						card.SetIconMaterial(AmmoIconsMaterial);
						
						j = Equip.BeamConsumables[z].weaponRef;
						
						card.SetFrame(j, 8,4);
						
						card.SetText("X"+ Equip.BeamConsumables[z].ammo, 0);
						
						card.WeaponData = Equip.BeamConsumables[z];
						card.consumable = true;
						card.Config = Equip.BeamConsumablesConfig[z];
						BeamWeaponCards[creationCard] = card;
						
						creationCard++;
					}
				}
			}
			BeamWeaponCards[0].SetMaterial(StartCardMaterial);
			BeamWeaponCards[BeamWeaponCards.Length-1].SetMaterial(EndCardMaterial);
#endregion
			
#region Fourth weapon group (Tools)
			creationCard = 0;
			ToolCards = new StoreCard[25];
			
			// Tools follow the same pattern; each refill card uses frame weaponRef + 48 on the
			// trap sheet.
			for(i = 0; i < Equip.ToolsNum; i++){
				
				ToolCards[creationCard] = CreateToolCard(i);
				creationCard++;
				
				for(int z = 0; z < Equip.ToolConsumablesNum; z++){
					if(Equip.ToolConsumables[z].weaponRef == card.WeaponData.weaponRef){
						go = Instantiate(CardPrefab) as GameObject;
						go.transform.parent = tr_Tools;
						go.transform.localPosition = new Vector3(creationCard * cardSize, 0f, 0f);
						
						card = go.GetComponent<StoreCard>();
						card.SetIconMaterial(TrapIconsMaterial);
						
						j = Equip.ToolConsumables[z].weaponRef + 32 + 16;
						
						card.SetFrame(j, 8,8);
						
						card.SetText("X"+ Equip.ToolConsumables[z].ammo, 0);
						
						card.WeaponData = Equip.ToolConsumables[z];
						card.consumable = true;
						card.Config = Equip.ToolConsumablesConfig[z];
						ToolCards[creationCard] = card;
						
						creationCard++;
					}
				}
			}
			
			ToolCards[0].SetMaterial(StartCardMaterial);
			ToolCards[ToolCards.Length-1].SetMaterial(EndCardMaterial);
#endregion

#region Coins
			creationCard = 0;
			CoinCards = new StoreCard[4];
			
			for(i = 0; i < Equip.CoinsNum; i++){
				
				// Coins fill the array by i directly; creationCard is still advanced because
				// CreateCoinCard uses it to place each card one cardSize further along.
				CoinCards[i] = CreateCoinCard(i);
				creationCard++;
			}
			
			CoinCards[0].SetMaterial(StartCardMaterial);
			CoinCards[CoinCards.Length-1].SetMaterial(EndCardMaterial);
#endregion
			
			// Forced refresh so the default strip shows correct labels right after creation.
			UpdateCards(true);
		}
		
/// <summary>
/// Sets the tab.
/// </summary>
/// <param name='nextTab'>
/// Next tab.
/// </param>
		public void SetTab(Store_Tabs nextTab){
			// lastTab keeps the previous tab; the tabChange message is sent only on an actual
			// change, so tapping the active tab again does not send it.
			lastTab = currentTab;
			currentTab = nextTab;
			
			if(lastTab != currentTab){
				Get_Msg("tabChange", this);
			}
		}
		
		/// <summary>
		/// Polls the five tab buttons; the first one touched down on becomes the tab, its index
		/// cast straight to Store_Tabs. Scrolling speed is cleared and the strip is moved back to
		/// that tab's remembered selection before the forced UpdateCards recomputes
		/// currentSelection; the loop then stops, so at most one tab changes per call.
		/// </summary>
		public void TabSelection(){
			
			for(i = 0; i < 5; i++){
				if(DrakkarInput.IsInside(s_TabButtons[i], 1f) && DrakkarInput.GetTouchDown()){
					scrollSpeed = 0f;
					
					SetTab((Store_Tabs) i);
					
					// -1 marks no valid selection until ScrollCards, run by UpdateCards(true),
					// derives it again from the restored strip position.
					currentSelection = -1;
					
					// The cost widget is turned back on here; UpdateCards hides it again where the
					// selected item shows no cost.
					s_Costo.SetEnable(true);
					switch(currentTab){
					case Store_Tabs.WEAPONS_CUT:
						tr_Cut.localPosition = new Vector3(-cardSize * Cut_Selection, 0, 0);
						selectedCardGroup = CutWeaponCards;
						break;
					case Store_Tabs.WEAPONS_GUN:
						tr_Gun.localPosition = new Vector3(-cardSize * Gun_Selection, 0, 0);
						selectedCardGroup = GunWeaponCards;
						break;
					case Store_Tabs.WEAPONS_BEAM:
						tr_Beam.localPosition = new Vector3(-cardSize * Beam_Selection, 0, 0);
						selectedCardGroup = BeamWeaponCards;
						break;
					case Store_Tabs.TOOLS:
						tr_Tools.localPosition = new Vector3(-cardSize * Tool_Selection, 0, 0);
						selectedCardGroup = ToolCards;
						break;
					
					case Store_Tabs.COINS:
						
						tr_Coins.localPosition = new Vector3(-cardSize * Coin_Selection, 0, 0);
						selectedCardGroup = CoinCards;
						break;
					}
					
					UpdateCards(true);
					Audio.PlaySound(PageSound);
					break;
				}
			}
		}
		
		/// <summary>
		/// Jumps the active strip so card pos is centred, keeping y and z. Only the cut, gun, beam
		/// and tool tabs are handled; on the coin tab the strip stays where it is.
		/// </summary>
		public void SetCard(int pos){
			
			Vector3 position;
			Transform current = null;
			switch(currentTab){
			case Store_Tabs.WEAPONS_CUT:			
				current = tr_Cut;
				position = current.localPosition;
				position.x = -cardSize * pos;
				current.localPosition = position;
				break;
			case Store_Tabs.WEAPONS_GUN:
				current = tr_Gun;
				position = current.localPosition;
				position.x = -cardSize * pos;
				current.localPosition = position;
				break;
			case Store_Tabs.WEAPONS_BEAM:
				current = tr_Beam;
				position = current.localPosition;
				position.x = -cardSize * pos;
				current.localPosition = position;
				break;
			case Store_Tabs.TOOLS:
				current = tr_Tools;
				position = current.localPosition;
				position.x = -cardSize * pos;
				current.localPosition = position;
				break;
			}
		}
		
		/// <summary>
		/// Called while the store is scrolling: first derives the centred card from the strip x,
		/// then applies drag, snapping and clamping. The index formula rounds to the nearest card:
		/// with cardSize 1.1127, x = 0 gives floor(-0.5) = -1, index 0; x = -0.6 gives floor(-1.04)
		/// = -2, index 1; x = -1.1127 gives floor(-1.5) = -2, index 1.
		/// </summary>
		public void ScrollCards(){
			
			Vector3 position;
			Transform current = null;
			int maxDist = 0;
			
			// Get for selection group
			switch(currentTab){
			case Store_Tabs.WEAPONS_CUT:
				current = tr_Cut;
				// maxDist is the index of the last card the strip may centre; the clamp below
				// keeps x between -maxDist * cardSize and 0.
				maxDist = 3 + 1;
				
				Cut_Selection = -Mathf.FloorToInt((current.localPosition.x - cardSize / 2) / cardSize) - 1;
				currentSelection = Cut_Selection;
				break;
			case Store_Tabs.WEAPONS_GUN:
				current = tr_Gun;
				maxDist = 11;
				
				Gun_Selection = -Mathf.FloorToInt((current.localPosition.x - cardSize / 2) / cardSize) - 1;
				currentSelection = Gun_Selection;
				break;
			case Store_Tabs.WEAPONS_BEAM:
				current = tr_Beam;
				maxDist = 11;
				
				Beam_Selection = -Mathf.FloorToInt((current.localPosition.x - cardSize / 2) / cardSize) - 1;
				currentSelection = Beam_Selection;
				break;
			case Store_Tabs.TOOLS:
				current = tr_Tools;
				maxDist = 25 - 1;
				
				Tool_Selection = -Mathf.FloorToInt((current.localPosition.x - cardSize / 2) / cardSize) - 1;
				currentSelection = Tool_Selection;
				break;
			case Store_Tabs.COINS:
				current = tr_Coins;
				maxDist = 2 + 1;
				
				Coin_Selection = -Mathf.FloorToInt((current.localPosition.x - cardSize / 2) / cardSize) - 1;
				currentSelection = Coin_Selection;
				break;
			}
			// The selection above comes from the position before this call's drag, so it trails
			// the movement by one call.
			position = current.localPosition;
			
			// Check if player have actually drag on scroll area, on a particular time
			if(DrakkarInput.IsInside(s_ScrollArea, 1f)){
				// Drag applies only while the touch is inside the scroll area; scrollSpeed is
				// replaced each call, not accumulated.
				scrollSpeed = DrakkarInput.GetDrag(0).x * scrollFactor;					
				position += new Vector3(scrollSpeed, 0, 0);
				
			}
			
			// When I try to scroll, than it will try to snap to the closet card
			if(DrakkarInput.GetTouchNum() == 0){
				// With no touches, each call covers 30% of the remaining distance to the selected
				// card, so the strip eases into place over several frames.
				position.x = Mathf.Lerp(position.x, -currentSelection * cardSize, 0.3f);
			}
			
			// Keep the card in the scrolling area
			position.x = Mathf.Clamp(position.x, -(maxDist * cardSize), 0);
			
			
			// Final position for scrolling cards
			current.localPosition = position;
		}
		
		/// <summary>
		/// Refreshes every card in the active strip and the detail panel for currentSelection.
		/// Unforced calls return early when the selection is unchanged and otherwise play the card
		/// sound; forced calls rerun ScrollCards first so currentSelection is current, and stay
		/// silent.
		/// </summary>
		public void UpdateCards(bool force){
		
			if(currentSelection == lastSelection && !force)
				return;
			
			if(force)
				ScrollCards();
		
			if(selectedCardGroup == null)
				selectedCardGroup = CutWeaponCards;
			
			// Play sound only on different selection
			if(!force)
				Audio.AddSound(CardSound, 0);
			
			Weapon data;
			
			int numberOfCards = selectedCardGroup.Length;
			
			for(k = 0; k < numberOfCards; k++){
				data = selectedCardGroup[k].WeaponData;
				
				// Price text for non-consumables is chosen in order: equipped (with the floored
				// ammo count if any), owned (ammo count only), tool (ammo count, else blank or
				// locked), coin (platform store price), else the Config price while unlocked. A
				// card is enlarged to 1.2 only when it is selected and unlocked.
				if(!selectedCardGroup[k].consumable){
					
					selectedCardGroup[k].SetIconScale( k == currentSelection && data.unlocked? 1.2f : 0.8f );
					selectedCardGroup[k].Lock.enabled = !data.unlocked;
					if(IsEquipped(selectedCardGroup[k])){
						selectedCardGroup[k].Price.text = StoreText["<equipped>"] + (data.ammo > 0 ? " (" + Mathf.FloorToInt(data.ammo) + ")": string.Empty);
					}else if(data.owned){
						selectedCardGroup[k].Price.text = (data.ammo > 0 ? "(" + Mathf.FloorToInt(data.ammo) + ")": string.Empty);
					} else if(data.type == Touch_Type.TOOL){
						
						if(data.ammo > 0){
							selectedCardGroup[k].Price.text = "(" + Mathf.FloorToInt(data.ammo) + ")";
						}else{
							selectedCardGroup[k].Price.text = data.unlocked ? string.Empty : StoreText["<locked>"];
						}
					}else if(data.type == Touch_Type.COIN){
						
						// The product is found by the bundle ID at the card's own index k, so coin
						// cards must be in the same order as bundleID.
						var product = StoreKitBindings.sharedManager().productList.Find(item => item.productIdentifier == StoreKitBindings.sharedManager().bundleID[k]);
						selectedCardGroup[k].Price.text = data.unlocked ? product.localizedPrice : StoreText["<locked>"];
					}else if(selectedCardGroup[k].Config != null){
						selectedCardGroup[k].Price.text = data.unlocked ? selectedCardGroup[k].Config.price.ToString() : StoreText["<locked>"];
					}
					
				}else{
					
					// Ammo cards take their lock state from the parent weapon or tool, found
					// through GetWarray and weaponRef, not from their own data.
					selectedCardGroup[k].Lock.enabled = !GetWarray(data.type)[data.weaponRef].unlocked;
					selectedCardGroup[k].SetIconScale( k == currentSelection && !selectedCardGroup[k].Lock.enabled ? 1.2f : 0.8f );					
					
					if(selectedCardGroup[k].Config != null){
						selectedCardGroup[k].Price.text = !selectedCardGroup[k].Lock.enabled ? selectedCardGroup[k].Config.price.ToString() : StoreText["<locked>"] ;
					}
				}	
			}
			
			s_Gold.SetText(Equip.Gold.ToString());
			// Negative selections are raised to 0 before the array is indexed.
			currentSelection = Mathf.Clamp(currentSelection, 0,1000);
			data = selectedCardGroup[currentSelection].WeaponData;
			
			if(!selectedCardGroup[currentSelection].consumable){
				
				// Detail text is looked up in the current tab's table by the item's weaponRef.
				s_DescName.SetText(DrakkarText.Tables[TABLETEXTS[(int)currentTab]][data.weaponRef]["<namelong>"]);
				s_Description.SetText(DrakkarText.Tables[TABLETEXTS[(int)currentTab]][data.weaponRef]["<desc>"]);
				
				s_Buy.SetEnableButton(!data.owned && data.unlocked);
				// Tools are never bought here and can be equipped only with ammo while not already
				// slotted; coins show their platform price; weapons can be equipped when owned and
				// not in their slot, and show a cost only while unowned and unlocked.
				switch(selectedCardGroup[currentSelection].WeaponData.type){
				case Touch_Type.TOOL:
					s_Buy.SetEnableButton(false);

					s_Equip.SetEnableButton(data.ammo > 0 && data.unlocked && !IsEquipped(selectedCardGroup[currentSelection]));
					s_Costo.SetEnable(false);
					break;
				case Touch_Type.COIN:
					s_Equip.SetEnableButton(false);
					s_Costo.SetEnable(true);
				
					var product = StoreKitBindings.sharedManager().productList.Find(item => item.productIdentifier == StoreKitBindings.sharedManager().bundleID[currentSelection]);
					
					
					s_Costo.SetText(data.unlocked ? product.localizedPrice : StoreText["<locked>"]);
					break;
				default:
					s_Equip.SetEnableButton(Equip.WeaponSlots[(int)data.type] != data.weaponRef && data.owned);
					s_Costo.SetEnable(!data.owned && data.unlocked);
					s_Costo.SetText(StoreText["<cost>"] + selectedCardGroup[currentSelection].Config.price.ToString());
					break;
				}
			}else{
				// Ammo descriptions name the parent item by weaponRef from the current tab's table
				// and append the pack size.
				s_DescName.SetText(StoreText["<ammofor>"] + " " + DrakkarText.Tables[TABLETEXTS[(int)currentTab]][data.weaponRef]["<name>"]);
				s_Description.SetText(StoreText["<ammofor>"] + " " + DrakkarText.Tables[TABLETEXTS[(int)currentTab]][data.weaponRef]["<namelong>"] + " X" + data.ammo);
				
				Weapon[] weaponArray = null;
				
				// Ammo can be bought once its parent weapon is owned; tool refills need their tool
				// unlocked instead.
				switch(data.type){
				case Touch_Type.SWIPE:
					weaponArray = Equip.CutWeapons;
					s_Buy.SetEnableButton(weaponArray[data.weaponRef].owned);
					break;
				case Touch_Type.TAPHOLD:
					weaponArray = Equip.GunWeapons;
					s_Buy.SetEnableButton(weaponArray[data.weaponRef].owned);
					break;
				case Touch_Type.DOUBLE:
					
					weaponArray = Equip.BeamWeapons;
					s_Buy.SetEnableButton(weaponArray[data.weaponRef].owned);
					break;
				default:
				
					weaponArray = Equip.Tools;
					s_Buy.SetEnableButton(weaponArray[data.weaponRef].unlocked);
					break;
				}
				
				// Refills are equippable only for tools that still have ammo and are not already
				// in a trap slot.
				s_Equip.SetEnableButton(data.type == Touch_Type.TOOL && Equip.Tools[data.weaponRef].ammo > 0 && !IsEquippedToolConsumable(selectedCardGroup[currentSelection]));
				s_Costo.SetEnable(!data.owned && GetWarray(data.type)[data.weaponRef].unlocked);
				s_Costo.SetText(StoreText["<cost>"] + selectedCardGroup[currentSelection].Config.price.ToString());
			}
			
			// Recorded so the next unforced call can skip the redraw if the selection has not
			// moved.
			lastSelection = currentSelection;
		}
		
		/// <summary>
		/// This method checks if the data ammo is enough to be spent.
		/// </summary>
		/// <returns>
		/// <c>true</c>, if player is able to spend ammo, <c>false</c> otherwise.
		/// </returns>
		/// <param name='data'>
		/// Data.
		/// </param>
		public bool HasAmmo(Weapon data){
			// Cut (SWIPE) weapons count as always having ammo; any other type needs ammo above
			// zero.
			if(data.type == Touch_Type.SWIPE){
				return true;
			}
			
			return data.ammo > 0;
		}
		
		/// <summary>
		/// Updates the equipped-weapon icons: slot 0 is the cut weapon, slots 2 and 3 the gun and
		/// beam, where -1 means none and disables that button. Ammo counts are shown floored, or
		/// blank at zero, and the selection marker follows Equip.WeaponType.
		/// </summary>
		public void UpdateNotesIcons(){
			s_Cut_W.SetFrame(Equip.WeaponSlots[0]);
			
			// Check if equipped a gun weapon
			if(Equip.WeaponSlots[2] > -1){
				s_Gun_W.SetEnableButton(true);
				s_Gun_W.SetFrame(Equip.WeaponSlots[2]);
				
				if(Equip.GunWeapons[Equip.WeaponSlots[2]].ammo > 0)
					s_Gun_W.SetText(Mathf.FloorToInt( Equip.GunWeapons[Equip.WeaponSlots[2]].ammo).ToString());
				else 
					s_Gun_W.SetText(string.Empty);
				
			}else{
				s_Gun_W.SetEnableButton(false);
			}
			
			// Same as above
			if(Equip.WeaponSlots[3] > -1){
				s_Beam_W.SetEnableButton(true);
				s_Beam_W.SetFrame(Equip.WeaponSlots[3]);
				if(Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo > 0)
					s_Beam_W.SetText(Mathf.FloorToInt(Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo).ToString());
				else 
					s_Beam_W.SetText(string.Empty);
			}else{
				s_Beam_W.SetEnableButton(false);
			}
			
			switch(Equip.WeaponType){
			case Touch_Type.SWIPE:
				s_WSelect.SetDrivenOffset(s_Cut_W);
				break;
			case Touch_Type.TAPHOLD:
				s_WSelect.SetDrivenOffset(s_Gun_W);
				break;
			case Touch_Type.DOUBLE:
				s_WSelect.SetDrivenOffset(s_Beam_W);
				break;
			}
			
			// TrapSlots hold a tool index plus one, with 0 meaning empty; a slot value of 3 shows
			// the frame and ammo of tool 2.
			for(i = 0; i < 3; i++){
				s_ToolIcons[i].SetEnable(!(Equip.TrapSlots[i] == 0));
				if(s_ToolIcons[i].enable){
					s_ToolIcons[i].SetFrame(Equip.TrapSlots[i] - 1);
					s_ToolIcons[i].SetText(Mathf.FloorToInt(Equip.Tools[Equip.TrapSlots[i] - 1].ammo).ToString());
				}
			}
		}
		
		/// <summary>
		/// Maps a touch type to its weapon array; every type other than SWIPE, TAPHOLD and DOUBLE,
		/// coins included, falls through to Equip.Tools.
		/// </summary>
		public Weapon[] GetWarray(Touch_Type type){
			switch(type){
			case Touch_Type.SWIPE:
				return Equip.CutWeapons;
			case Touch_Type.TAPHOLD:
				return Equip.GunWeapons;
			case Touch_Type.DOUBLE:
				return Equip.BeamWeapons;
			default:
				return Equip.Tools;
			}
		}
		
	/// <summary>
	/// This method checks the compatibility of the current data with actual weapon/ammo/ equips.
	/// </summary>
	/// <returns>
	/// <c>true</c>, if player is already equipped with the current item in selected card, <c>false</c> otherwise.
	/// </returns>
	/// <param name='storeCard'>
	/// The card.
	/// </param>
		public bool IsEquipped(StoreCard storeCard){
			// Locked items and coins are never reported as equipped. Tools match when any of the
			// three trap slots holds weaponRef + 1; weapons match when WeaponSlots at the index of
			// their type holds their weaponRef.
			if(!storeCard.WeaponData.unlocked)
				return false;
			
			switch(storeCard.WeaponData.type){
			case Touch_Type.COIN:
				return false;
			case Touch_Type.TOOL:
			
				for(int i = 0; i < 3; i++){
					if(storeCard.WeaponData.weaponRef == Equip.TrapSlots[i] - 1){
						return true;
					}
				}
				break;
			default: // Any weapon
			
				if(Equip.WeaponSlots[(int)storeCard.WeaponData.type] == storeCard.WeaponData.weaponRef){
					return true;
				}
				break;
			}
			return false;
		}
		
		/// <summary>
		/// Only ammo cards qualify; they match when any trap slot holds the parent tool's index,
		/// which is the card's weaponRef, plus one.
		/// </summary>
		public bool IsEquippedToolConsumable(StoreCard tool){
			if(!tool.consumable)
				return false;
			
			for(int i = 0; i < 3; i++){
				if(tool.WeaponData.weaponRef == Equip.TrapSlots[i] - 1){
					return true;
				}
			}
			return false;
		}
}
