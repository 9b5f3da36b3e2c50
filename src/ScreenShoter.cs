using UnityEngine;

/// <summary>
/// Captures the screen for the share panel.
/// </summary>
public class ScreenShoter : MonoBehaviour
{
    public static ScreenShoter instance;

    void Awake()
    {
        instance = this;
    }

    public Texture2D Get_Texture()
    {
        return ScreenCapture.CaptureScreenshotAsTexture();
    }
}
