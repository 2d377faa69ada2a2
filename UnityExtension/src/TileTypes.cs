/// <summary>
/// Ground of a map tile; the mixed kinds mark the row where one ground turns into the other.
/// </summary>
public enum TileTypes
{
    GrassDown,
    GrassDownSandUp,
    SandDown,
    SandDownGrassUp
}
