/*
 * Activates or deactivates the assigned GameObject and every object found with GameObjectTag,
 * according to EnableGameObject; either target may be left unset.
 */
using System;
using UnityEngine;

public class DisableGameObject : ActionBase 
{
    public GameObject GameObjectToDisable;

    public string GameObjectTag;

    public bool EnableGameObject;

    public bool Alternate;

    protected override bool Execute()
    {
        if (GameObjectToDisable != null)
        {
            GameObjectToDisable.SetActive(EnableGameObject);
        }
        if (!String.IsNullOrEmpty(GameObjectTag))
        {
            foreach(var Object in GameObject.FindGameObjectsWithTag(GameObjectTag))
            {
                Object.SetActive(EnableGameObject);
            }
        }

        // With Alternate on, each call flips the flag, so successive calls toggle between the two
        // states.
        if (Alternate)
        {
            EnableGameObject = !EnableGameObject;
        }

        return true;
    }
}
