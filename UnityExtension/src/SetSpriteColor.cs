/*
 * Applies one color, alpha included, to every listed sprite renderer on each execution.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetSpriteColor : ActionBase
{
    public List<SpriteRenderer> SpriteRenderers;
    public Color Color;

    protected override bool Execute()
    {
        foreach (SpriteRenderer spriteRenderer in this.SpriteRenderers)
        {
            spriteRenderer.color = this.Color;
        }

        return true;
    }
}
