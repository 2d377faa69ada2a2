using UnityEngine;

/// <summary>
/// Shows a character's image; CanDie is turned off while the character celebrates.
/// </summary>
public class CharacterSetup : MonoBehaviour
{
    public bool CanDie = true;

    public void Setup(Sprite character)
    {
        GetComponent<SpriteRenderer>().sprite = character;
    }
}
