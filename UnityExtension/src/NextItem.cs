/*
 * Pairs a level index with the object to reveal as that level's unlock.
 */
using System;
using UnityEngine;

[Serializable]
public class NextItem
{
    public int LevelIndex;
    public GameObject Image;
}
