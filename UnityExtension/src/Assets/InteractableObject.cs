using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets
{
    /// <summary>
    /// A prefab LevelGenerator may place on the listed grounds, weighted by ProbabilityRating.
    /// </summary>
    [Serializable]
    public class InteractableObject
    {
        public GameObject Prefab;
        public List<TileTypes> Types;
        public int ProbabilityRating;
    }
}
