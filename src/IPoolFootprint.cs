/// <summary>
/// Gives the pool of Footprint components a type of its own.
/// </summary>
public interface IPoolFootprint : IPool<Footprint>
{
}
