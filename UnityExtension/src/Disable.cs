/*
 * Sets the enabled flag on the components in three assigned lists to EnableMonoBehaviour when
 * executed. Stop sets the renderer and behaviour lists to the opposite value. A list left null is
 * skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class Disable : ActionBase 
{
    public List<Behaviour> MonoBehavioursToDisable;

    public List<Renderer> RenderersToDisable;

    public List<SpriteRenderer> SpriteRenderers;

    /// <summary>
    /// This is the value written on Execute and inverted on Stop, so false makes Execute disable
    /// the components and Stop re-enable them.
    /// </summary>
    public bool EnableMonoBehaviour;

    protected override bool Execute()
    {
        if (SpriteRenderers != null)
        {
            foreach (var renderer in SpriteRenderers)
            {
                renderer.enabled = EnableMonoBehaviour;
            }
        }
        if (RenderersToDisable != null)
        {
            foreach (var renderer in RenderersToDisable)
            {
                renderer.enabled = EnableMonoBehaviour;
            }
        }
        // The list is typed Behaviour, so it accepts any component with an enabled flag, not only
        // scripts.
        if (MonoBehavioursToDisable != null)
        {
            foreach (var mono in MonoBehavioursToDisable)
            {
                mono.enabled = EnableMonoBehaviour;
            }
        }

        return true;
    }

    protected override bool Stop()
    {
        if (RenderersToDisable != null)
        {
            foreach (var renderer in RenderersToDisable)
            {
                renderer.enabled = !EnableMonoBehaviour;
            }
        }
        if (MonoBehavioursToDisable != null)
        {
            foreach (var mono in MonoBehavioursToDisable)
            {
                mono.enabled = !EnableMonoBehaviour;
            }
        }

        return true;
    }
}
