/*
 * Static DrawCapsule entry taking two endpoints, a radius and a color.
 */
using UnityEngine;

public class DrakkarGizmos 
{
    public static void DrawCapsule(Vector3 point1, Vector3 point2, float radius, Color col)
    {
    }

}
