/*
 * A scene component that keeps one pooled group per prefab name plus a list of shared objects
 * found by tag. Awake creates and prefills the configured groups; Get finds or makes the group for
 * a name and takes an object from it.
 */
namespace UnityExtension.ObjectPooling
{
    using System.Collections.Generic;
    using System.Linq;

    using GameLibrary.Binding;

    using UnityEngine;

    public class UnityObjectPooler : MonoBehaviour
    {
        #region Static Fields

        private static UnityObjectPooler instance;

        private static object lockObject = new object();

        #endregion

        #region Fields

        public List<PooledObjectConfiguration> PrefabConfiguration;

        public List<SharedObject> SharedObjects = new List<SharedObject>();

        public ThreadSafeObservableList<PooledObjectGroup> PooledObjectGroups = new ThreadSafeObservableList<PooledObjectGroup>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Looks up the scene's component on first use and caches it; while none exists it returns
        /// null and searches again on the next call.
        /// </summary>
        public static UnityObjectPooler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<UnityObjectPooler>();
                }

                return instance;
            }        
        }
        #endregion

        #region Public Methods and Operators

        public void Awake()
        {
            // Forced filling deactivates the created objects, so prefilled copies start free;
            // growing is switched on for every configured group.
            foreach (var prefab in this.PrefabConfiguration)
            {
                this.CreateOrUpdatePooledObjectGroup(
                    prefab.Name,
                    prefab.NumberOfPrefabsToLoadOnStart,
                    growPooledObjects: true,
                    forceInstanciation: true);
            }
        }
    
        public GameObject GetSharedObject(string tag)
        {
            // Takes the first entry whose tag matches exactly, case-sensitive, and gives null when
            // none does.
            var obj = this.SharedObjects.FirstOrDefault(x => x.Tag.Equals(tag));
            if (obj == null)
            {
                return null;
            }
            return obj.GameObject;
        }

        public PooledObjectGroup CreateOrUpdatePooledObjectGroup(GameObject prefab, int numberOfObjectsToInstantiate = 0, bool? growPooledObjects = null, bool forceInstanciation = false)
        {
            return this.CreateOrUpdatePooledObjectGroup(prefab.name, numberOfObjectsToInstantiate, growPooledObjects, forceInstanciation);
        }

        /// <summary>
        /// Groups are matched by name without regard to case. An existing group gets its grow flag
        /// overwritten when one is given and is filled up to the given total; with the default
        /// total of 0 nothing is added.
        /// </summary>
        public PooledObjectGroup CreateOrUpdatePooledObjectGroup(string prefabName, int numberOfObjectsToInstantiate = 0, bool? growPooledObjects = null, bool forceInstanciation = false)
        {
            var group = this.PooledObjectGroups.FirstOrDefault(x => x.Name.Equals(prefabName, System.StringComparison.InvariantCultureIgnoreCase));
            if (group == null)
            {
                group = new PooledObjectGroup(prefabName);

                this.PooledObjectGroups.Add(group);
            }

            // Null keeps the current flag; a group created just above starts with growing on from
            // the constructor default.
            group.GrowPooledObjects = growPooledObjects ?? group.GrowPooledObjects;

            // Both branches fill to the same total; only the forced one deactivates the new
            // objects.
            if (forceInstanciation)
            {
                group.InstanciateAdditionalObjects(numberOfObjectsToInstantiate);
            }
            else
            {
                group.InstaciateObjects(numberOfObjectsToInstantiate);
            }

            return group;
        }

        public GameObject Get(GameObject prefab)
        {
            return this.Get(prefab.name);
        }

        public GameObject Get(string prefabName)
        {
            // With the defaults nothing is prefilled and growing is unchanged, so the first Get
            // for an unknown name makes a group, finds nothing free and instantiates one.
            var group = this.CreateOrUpdatePooledObjectGroup(prefabName);

            return group.GetPooledObject();
        }
        #endregion
    }
}
