/*
 * Concrete D_GUI_Tracker component listed under Drakkar/GUI in the component menu.
 */
using UnityEngine;
using Drakkar;

[AddComponentMenu("Drakkar/GUI/GUI_Tracker")]
public class GUI_Tracker : D_GUI_Tracker 
{
}
