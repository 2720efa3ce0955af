/*
 * An empty controller type that adds no members to State_Controller.
 */
using UnityEngine;
using Drakkar;


public class Munny_SC : State_Controller
{
}
