/*
 * Reports a display scale factor that is always 1 on every device.
 */
using UnityEngine;

public class DeviceDisplay : MonoBehaviour
{
    public static int scaleFactor
    {
        get
        {
            return 1;
        }
    }
}
