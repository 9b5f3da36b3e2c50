/// <summary>
/// Named effect clips: the value is the clip's index in Audio_Manager.
/// </summary>
public enum AudioName
{
    SOFT_CLICK = 0
}
