using UnityEngine;

/// <summary>
/// The no-ads badge on the menu; UI_Controller holds it as a reference.
/// </summary>
public class NoAds_Flipper : MonoBehaviour
{
}
