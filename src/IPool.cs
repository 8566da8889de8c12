/// <summary>
/// Untyped pool handle: DestroyAll works whatever element type a pool holds.
/// </summary>
public interface IPool
{
    void DestroyAll();
}
