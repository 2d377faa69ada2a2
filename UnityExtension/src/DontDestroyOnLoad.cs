/*
 * Marks the assigned GameObject to persist across scene loads when executed.
 */
using System;
using UnityEngine;

public class DontDestroyOnLoad : ActionBase 
{
    public GameObject GameObject;

    protected override bool Execute()
    {
        UnityEngine.Object.DontDestroyOnLoad(GameObject);
        return true;
	}
}
