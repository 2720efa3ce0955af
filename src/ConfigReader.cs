/*
 * Holds TextAsset references for weapon, consumable, coin and store data, reachable through the
 * static instance that Awake sets.
 */
using UnityEngine;


using Drakkar;

public class ConfigReader : MonoBehaviour 
{
	public static ConfigReader instance;
	
	public TextAsset CutConfig;
	public TextAsset GunConfig;
	public TextAsset BeamConfig;
	
	public TextAsset GunConsumablesConfig;
	public TextAsset BeamConsumablesConfig;
	public TextAsset ToolConsumablesConfig;
	public TextAsset CoinConfig;

	public TextAsset StoreKitData;
	
	// Use this for initialization
	void Awake() {
		
		instance = this;
	}
}
