using System;
using UnityEngine;

/// <summary>What the `show` command prints.</summary>
public static class Show
{
	public static void Print()
	{
		Console.WriteLine("no scene is built yet");
	}
}
