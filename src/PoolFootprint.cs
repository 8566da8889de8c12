/// <summary>
/// Binds the generic pool to Footprint and exposes it as IPoolFootprint, which FootprintController
/// uses to place prints.
/// </summary>
public class PoolFootprint : Pool<Footprint>, IPoolFootprint
{
}
