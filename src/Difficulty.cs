/// <summary>
/// Obstacle group a run draws from (Obstacle_Controller.Set_ObstacleGroup).
/// </summary>
public enum Difficulty
{
    easy
}
