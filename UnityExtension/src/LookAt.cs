/*
 * Turns GameObjectChangeLook to face a target. When the target is unset, it is found by Tag on
 * first use and kept in the public field for later calls.
 */
using System;
using UnityEngine;

public class LookAt : ActionBase 
{
    public GameObject GameObjectChangeLook;

    public GameObject GameObjectToLookAt;

	public string Tag;

    private GameObject gameObjectToLookAt
    {
        get
        {
            if (GameObjectToLookAt == null && !String.IsNullOrEmpty(Tag))
            {
                GameObjectToLookAt = GameObject.FindGameObjectWithTag(Tag);
            }
            return GameObjectToLookAt;
        }
    }

    protected override bool Execute()
    {
        GameObjectChangeLook.transform.LookAt(gameObjectToLookAt.transform);
        return true;
	}
}
