/*
 * Stacks map sections: SetPosition places this part above the given one, raised by that part's
 * Height.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapPart : MonoBehaviour {

    public float Height;

    public List<Transform> LevelSpawnPositions;

    public void SetPosition(MapPart below)
    {
        transform.position = below.transform.position + new Vector3(0, below.Height, 0);
    }
}
