using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lays out the ground of a level as a grid of tiles, one ground per row, starting at this object's
/// position. The tile infos are static, so a level shown again reuses its map until they are reset.
/// </summary>
public class TileMapGenerator : MonoBehaviour
{
    public int Width = 6;
    public int Height = 10;
    public float TileSize = 2f;

    /// <summary>
    /// One prefab per ground, found by its TileType.
    /// </summary>
    public List<GameObject> TilePrefabs;

    public static List<TileInfo> TileInfos = new List<TileInfo>();
    public static Vector3 LeftBottomStarting;
    public static float TileWidhtAndHeight;

    public class TileInfo
    {
        public int X;
        public int Y;
        public TileTypes Type;

        public Vector3 GetRelativePosition(Vector3 leftBottom, float size)
        {
            return leftBottom + new Vector3(X, Y) * size;
        }
    }

    /// <summary>
    /// Each row is grass or sand from UnityEngine.Random. A row whose ground changes in the row
    /// above is marked as the border between the two.
    /// </summary>
    public void CreateTileInfos()
    {
        ResetTileInfos();
        LeftBottomStarting = transform.position;
        TileWidhtAndHeight = TileSize;

        var grassRows = Enumerable.Range(0, Height).Select(x => Random.Range(0, 2) == 0).ToList();

        for (int y = 0; y < Height; y++)
        {
            var grass = grassRows[y];
            var nextGrass = y + 1 < Height ? grassRows[y + 1] : grass;
            var type = grass ? (nextGrass ? TileTypes.GrassDown : TileTypes.GrassDownSandUp) : (nextGrass ? TileTypes.SandDownGrassUp : TileTypes.SandDown);

            for (int x = 0; x < Width; x++)
            {
                TileInfos.Add(new TileInfo() { X = x, Y = y, Type = type });
            }
        }
    }

    public void InstantiateMap()
    {
        foreach (var info in TileInfos)
        {
            var prefab = TilePrefabs.First(x => x.GetComponent<TileType>().Type == info.Type);
            var tile = Instantiate(prefab);
            tile.transform.position = info.GetRelativePosition(LeftBottomStarting, TileWidhtAndHeight);
            tile.transform.SetParent(transform);
        }
    }

    public static void ResetTileInfos()
    {
        TileInfos = new List<TileInfo>();
    }
}
