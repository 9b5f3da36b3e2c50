/// <summary>
/// Inspector field of Level; Level.Apply takes the level from its input text.
/// </summary>
public enum LevelEnum
{
    level_1
}
