/// <summary>
/// A pickup that removes itself (Bomb, Crystall, Life).
/// </summary>
public interface IDestructable
{
    void Destruct();
}
