/*
 * Setting Search, even in edit mode, fills FoundObjects once with all loaded objects of
 * ExampleObject's type and then clears Search.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FindAllComponents : MonoBehaviour {

	public Object ExampleObject;

	public bool Search;

	public Object[] FoundObjects;

	// Update is called once per frame
	void Update () {
		if (this.Search) {
			FoundObjects = FindObjectsOfType(this.ExampleObject.GetType());
			this.Search = false;
		}
	}
}
