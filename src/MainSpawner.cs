/*
 * Concrete D_MainSpawner component listed under Drakkar/Unique in the component menu.
 */
using UnityEngine;

using Drakkar;

[AddComponentMenu("Drakkar/Unique/MainSpawner")]
public class MainSpawner : D_MainSpawner
{

}
