/*
 * Static touch layer over Unity's Input that measures positions from the top of the screen and
 * tests them against GUI sprites. It offers hold tests, press-and-release tests, highlighting
 * variants, drag deltas and remapped acceleration. The fields v2, i and touch are shared, so each
 * query overwrites the values of the last one. The active flag gates GetTouch, GetTouchDown,
 * GetTouchUp, GetTouchNum and GetDrag. Button and the integer-state IsInside keep press data on
 * the sprite between frames.
 */
using UnityEngine;
using Drakkar;


public static class DrakkarInput
{
    /// <summary>
    /// When false, the gated queries report no touches, no presses and zero drag.
    /// </summary>
    public static bool active = true;
    public static bool GetBack()
    {
		return Input.GetKeyDown(KeyCode.Escape);
    }

	public static Vector2 GetPosition()
	{
		return GetPosition(0);
	}
	
	static Vector2 v2;
	/// <summary>
	/// Flips y so the origin is at the top. On an 800-pixel screen, a touch at y 100 becomes 700. A
	/// missing touch returns the previous v2 unchanged.
	/// </summary>
	public static Vector2 GetPosition(int touch)
	{
        if (Input.touchCount > touch)
        {
            v2.x = Input.GetTouch(touch).position.x;
            v2.y = Screen.height - Input.GetTouch(touch).position.y;
        }
		return v2;
	}

	/// <summary>
	/// Returns Unity's bottom-origin position. With no such touch it falls back to the shared,
	/// already flipped v2.
	/// </summary>
	public static Vector2 GetPositionRaw(int touch)
	{
        if (Input.touchCount > touch)
		    return Input.GetTouch(touch).position;
        return v2;
	}

	static int i;
	static Touch touch;
    // tansiente
    public static bool Button(Sprite s)
    {
        // A press counts only when a finger begins inside the sprite and the same finger ends
        // inside it. touchID carries the finger across frames.
        for (i = 0; i < Input.touchCount; ++i)
        {
			touch = Input.GetTouch(i);
            v2.x = touch.position.x;
            v2.y = Screen.height - touch.position.y;

            bool bInside = s.IsInside(v2, s.TouchScale);

            if (bInside)
            {
                if (touch.phase == TouchPhase.Began)
                {

                    s.touchID = touch.fingerId;
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    if (touch.fingerId == s.touchID)
					{
                        return true;
					}
                }
            }
        }
        return false;
    }
    // tansiente
    public static bool Button(Sprite s, int stateON, int stateOFF)
    {
        // The sprite state is rewritten for every touch, so the last touch decides it. bInside
        // keeps the last touch's test, and with no touches a button sprite falls back to stateOFF.
        bool bInside = false;
        for (i = 0; i < Input.touchCount; i++)
        {
			touch = Input.GetTouch(i);

            v2.x = touch.position.x;
            v2.y = Screen.height - touch.position.y;
            bInside = s.IsInside(v2, s.TouchScale);

            s.SetState(bInside ? stateON : stateOFF);

            if (bInside)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    s.touchID = touch.fingerId;
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    if (touch.fingerId == s.touchID)
                    {
                        // The state is reset before the release is reported, so the sprite does
                        // not stay highlighted.
                        s.SetState(stateOFF);
                        return true;
                    }
                }
            }
        }
        if (s.IsButton && !bInside)
            s.SetState(stateOFF);
        return false;
    }

    // fissa
    public static bool IsInside(Sprite s)
    {
        // Uses the sprite's own TouchScale.
        return IsInside(s, s.TouchScale);
    }

    /// <summary>
    /// True when any touch ends over the sprite; the touch need not have begun there. button
    /// chooses IsInsideButton over IsInside.
    /// </summary>
    public static bool IsInside(Sprite s, float scale, bool button)
    {
        for (i = 0; i < Input.touchCount; i++)
        {
            v2 = GetPosition(i);

            if (button)
            {
                if (s.IsInsideButton(v2, scale))
                    if (Input.touches[i].phase == TouchPhase.Ended)
                        return true;
            }
            else if (s.IsInside(v2, scale))
            {
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Hold test: true while any touch is over the sprite, in any phase.
    /// </summary>
    public static bool IsInside(Sprite s, float scale)
    {
        for (i = 0; i < Input.touchCount; i++)
        {
            v2 = GetPosition(i);
            if (s.IsInside(v2, scale))
                return true;
        }
        return false;
    }
    // tansiente
    public static bool IsInside(Sprite s, float scale, Color on, Color off)
    {
        // Only button sprites respond. The color follows the last touch checked and turns to off
        // when no touches remain.
        if (!s.IsButton) return false;

        for (i = 0; i < Input.touchCount; i++)
        {
            v2 = GetPosition(i);
            if (s.IsInside(v2, scale))
            {
                s.SetColor(on);

                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                    return true;
            }
            else
            {
                s.SetColor(off);
            }
        }

        if (Input.touchCount == 0)
            s.SetColor(off);

        return false;
    }
    // tansiente
    public static bool IsInside(Sprite s, float scale, Color on, Color off, float scaleON, float scaleOFF)
    {
        if (!s.IsButton) return false;

        for (i = 0; i < Input.touchCount; i++)
        {
            v2 = GetPosition(i);
            if (s.IsInside(v2, scale))
            {
                s.SetColor(on);
                // A pressed touch uses scaleON and a touch outside uses 1. When no touches remain,
                // the scale becomes scaleOFF.
                s.SetScale(scaleON, scaleON);

                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                    return true;
            }
            else
            {
                s.SetColor(off);
                s.SetScale(1, 1);
            }
        }

        if (Input.touchCount == 0)
        {
            s.SetColor(off);
            s.SetScale(scaleOFF, scaleOFF);
        }

        return false;
    }
    // tansiente
    public static bool IsInside(Sprite s, float scale, Color on, Color off, Transform tr, Vector2 textSize)
    {
        if (!s.IsButton) return false;

        for (i = 0; i < Input.touchCount; i++)
        {
            v2 = GetPosition(i);
            if (s.IsInside(v2, scale))
            {
                s.SetColor(on);
                // The text transform grows to textSize while pressed and returns to unit scale
                // otherwise.
                tr.localScale = new Vector3(textSize.x, textSize.y, 1);
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                    return true;
            }
            else
            {
                s.SetColor(off);
                tr.localScale = Vector3.one;
            }
        }

        if (Input.touchCount == 0)
        {
            s.SetColor(off);
            tr.localScale = Vector3.one;
        }
        return false;
    }
    // fissa
    public static bool IsInside(Sprite s, int stateON, int stateOFF)
    {
        // Returns at the first touch over the sprite and ignores later touches. A release counts
        // only if touchedOn was set by a touch that began inside. Any touch outside clears
        // touchedOn.
        for (i = 0; i < Input.touchCount; i++)
        {
            v2 = GetPosition(i);
            if (s.IsInside(v2))
            {
                if (GetTouchDown(i))
                    s.touchedOn = true;
                s.SetState(stateON);
                if (s.touchedOn)
                {
                    if (Input.touches[i].phase == TouchPhase.Ended)
                    {
                        return true;
                    }
                }
                return false;
            }

            if (GetTouchDown(i) || GetTouch(i))
                s.touchedOn = false;
        }

        // Fa il reset!
        if (s.IsButton)
            s.SetState(stateOFF);
        return false;
    }
	
    public static bool GetTouch()
	{
		return GetTouch(0);
	}

    public static bool GetTouch(int touch)
    {
        // True for any existing touch at that index, whatever its phase.
        return (Input.touchCount > touch) ? active : false;
    }

    public static bool GetTouchDown()
	{
		return GetTouchDown(0);
	}

    public static bool GetTouchDown(int touch)
    {
        return (Input.touchCount > touch 
			&& Input.GetTouch(touch).phase == TouchPhase.Began) ? active : false;
    }
    
	public static bool GetTouchUp()
	{
		return GetTouchUp(0);
	}

    public static bool GetTouchUp(int touch)
    {
        return (Input.touchCount > touch 
			&& Input.GetTouch(touch).phase == TouchPhase.Ended) ? active : false;
    }

    public static int GetTouchNum()
    {
        return active ? Input.touchCount : 0;
    }

    public static Vector2 drag;
    // Returns True if the player is dragging the hand
    public static bool IsDragging(int touch)
    {
        // drag is updated only on Moved frames and keeps its last value otherwise.
        if (Input.touchCount > touch && Input.GetTouch(touch).phase == TouchPhase.Moved)
        {
            drag = GetDrag(touch);
            return true;
        }
        return false;
    }

    public static Vector2 GetDrag(int touch)
    {
        if (Input.touchCount > touch && active)
            return Input.GetTouch(touch).deltaPosition;
        return Vector2.zero;
    }

    // Returns the corrected acceleration
    private static Vector3 v3;
    public static Vector3 GetAcceleration()
    {
        // Swaps the x and y axes and negates one of them: a device reading of (0, 1, 0) becomes
        // (-1, 0, 0).
        v3.x = -Input.acceleration.y;
        v3.y =  Input.acceleration.x;
        v3.z =  Input.acceleration.z;
        return v3;
    }
}
