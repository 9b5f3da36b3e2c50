using UnityEngine;

/// <summary>
/// Tells a tall, notched screen (height over twice the width), where the header sits lower.
/// </summary>
public class UI_IphoneX : MonoBehaviour
{
    public static bool Is_IphoneX()
    {
        return (float)Screen.height / Screen.width > 2f;
    }
}
