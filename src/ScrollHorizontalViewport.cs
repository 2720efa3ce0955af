/*
 * Scrolls Scroller sideways by touch drags inside a viewport sprite, converting pixels to world
 * units through this object's orthographic camera. The position is clamped between scrollSize and
 * 0, and a nonzero Dampening lets movement glide and decay.
 */
using UnityEngine;
using Drakkar;


public class ScrollHorizontalViewport : MonoBehaviour
{
    public float Dampening;
    public Transform Scroller, Limit;
    public DrakkarGUI Viewport_GUI;
    public bool RespectFocus;

    public string ViewportSprite;

    Camera scrollcam;
    float viewportSize, scrollSize;
    Vector2 v2;

    Sprite Viewport;

    void Start()
    {
		scrollcam = camera;
        // This is half the visible width. With aspect 1.5, size 2 and Limit at x 10, scrollSize is
        // -(10 - 3) = -7.
        viewportSize = scrollcam.aspect * scrollcam.orthographicSize;
        scrollSize = -(Limit.localPosition.x - viewportSize);
        if (Viewport_GUI)
            Viewport = Viewport_GUI.GetSprite(ViewportSprite);
    }

    void Update()
    {
        if (RespectFocus && !Viewport_GUI.Focus)
            return;

        // With no dampening, motion stops as soon as dragging stops. Otherwise v2 carries over and
        // shrinks by the Dampening fraction each frame.
        if (Dampening == 0)
            v2 = Vector2.zero;

        if (DrakkarInput.IsInside(Viewport))
        {
            if (DrakkarInput.GetTouch())
            {
                if (DrakkarInput.IsDragging(0))
                {
                    v2 = DrakkarInput.drag;
                    v2.x /= Screen.width * scrollcam.rect.width;
                    // Pixel drag over viewport width, times 2 * aspect * orthographic size, gives
                    // world units across the orthographic view.
                    v2.x *= 2f * scrollcam.aspect * scrollcam.orthographicSize;
                }

                // A fresh touch stops any gliding motion.
                if (DrakkarInput.GetTouchDown())
                    v2.x = 0;
            }
        }

        Scroller.localPosition = new Vector3(
            Mathf.Clamp(Scroller.localPosition.x + v2.x,
            scrollSize, 0),
            0, 0);


        if (Dampening != 0)
            v2.x = Mathf.Lerp(v2.x, 0, Dampening);

    }
}
