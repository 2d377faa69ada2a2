/*
 * Inspector entry naming a prefab to pool and how many copies to create at startup.
 */
namespace UnityExtension.ObjectPooling
{
    using System;

    [Serializable]
    public class PooledObjectConfiguration
    {
        #region Public Fields

        public string Name;

        public int NumberOfPrefabsToLoadOnStart;

        #endregion
    }
}
