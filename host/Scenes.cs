using UnityEngine;

/// <summary>The builders of the scenes and prefabs the game loads by name.</summary>
public static partial class Scenes
{
	public const string First = "BundleLoader";

	public static void Register()
	{
	}
}
