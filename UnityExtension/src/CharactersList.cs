/*
 * Serializable container holding a list of character image sprites.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CharactersList
{
    public List<Sprite> CharacterImages;
}
