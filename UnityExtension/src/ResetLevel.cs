/*
 * Resets the first LevelGenerator found; Unity also calls a method named Reset when the component
 * is reset in the editor.
 */
using Assets.PlayerInformations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = System.Random;

public class ResetLevel : MonoBehaviour
{
    public void Reset()
    {
        FindObjectOfType<LevelGenerator>().ResetGenerator();
    }
}
