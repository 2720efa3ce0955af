/*
 * At wake, sets the TextMesh character size to NewSize on 4:3 displays.
 */
using UnityEngine;
using Drakkar;

public class TextSize_Changer : MonoBehaviour
{
    public float NewSize = 0.02f;

    void Awake()
    {
        if (DrakkarVideo.IsAspectRatio(1.3333334f))
            GetComponent<TextMesh>().characterSize = NewSize;
    }
}
