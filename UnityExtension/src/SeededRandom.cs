using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Picks with UnityEngine.Random, so the seed LevelGenerator sets reproduces every pick.
/// </summary>
public static class SeededRandom
{
    /// <summary>
    /// default(T) for an empty sequence, which callers use to relax their rules.
    /// </summary>
    public static T GetSeededRandom<T>(IEnumerable<T> items)
    {
        var list = items.ToList();
        if (!list.Any())
        {
            return default(T);
        }

        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
