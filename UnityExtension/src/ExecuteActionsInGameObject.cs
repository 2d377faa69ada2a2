/*
 * Runs ExecuteAction, conditions included, on every ActionBase of each object tagged
 * GameObjectTag, and ignores their results. It returns false only when the tag is null or empty.
 */
using System;
using UnityEngine;

public class ExecuteActionsInGameObject : ActionBase 
{
    public string GameObjectTag;

    protected override bool Execute()
    {
        if (String.IsNullOrEmpty(GameObjectTag))
        {
            return false;
        }
        foreach (var gameObject in GameObject.FindGameObjectsWithTag(GameObjectTag))
        {
            foreach (var behaviour in gameObject.GetComponents<ActionBase>())
            {
                behaviour.ExecuteAction();
            }
        }

        return true;
    }
}
