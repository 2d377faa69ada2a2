/*
 * Inspector entry pairing a tag with a GameObject, for lookup by tag.
 */
namespace UnityExtension.ObjectPooling
{
    using System;

    using UnityEngine;

    [Serializable]
    public class SharedObject
    {
        public string Tag;

        public GameObject GameObject;

        public bool Enabled = true;
    }
}
