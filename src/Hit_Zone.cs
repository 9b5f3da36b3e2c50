using UnityEngine;

/// <summary>
/// The touch area of a shop tab. UI_Controller switches it off on the selected tab.
/// </summary>
public class Hit_Zone : MonoBehaviour
{
}
