/*
 * Tags a GameObject with a TileTypes value set on the component.
 */
using UnityEngine;

public class TileType : MonoBehaviour {

	public TileTypes Type;
}
