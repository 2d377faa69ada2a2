/*
 * A pool of instances of one prefab loaded by name through Resources, where an inactive instance
 * counts as free. GetPooledObject activates and returns a free one, or adds a new one when growing
 * is allowed; callers hand an object back by deactivating it.
 */
namespace UnityExtension.ObjectPooling
{
    using System.Linq;

    using GameLibrary.Binding;

    using UnityEngine;

    public class PooledObjectGroup
    {
        #region Fields

        private ThreadSafeObservableList<GameObject> pooledObjects =
            new ThreadSafeObservableList<GameObject>();

        // Used for thread modifying
        private object lockObject = new object();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Creates the starting objects through InstaciateObjects, which leaves them in the
        /// prefab's own active state.
        /// </summary>
        public PooledObjectGroup(string prefabName, int numberOfObjectsToInstantiate = 0, bool growPooledObjects = true)
        {
            this.Name = prefabName;
            this.GrowPooledObjects = growPooledObjects;

            this.InstaciateObjects(numberOfObjectsToInstantiate);
        }

        /// <summary>
        /// Fills up to a total, not by an amount: with 3 pooled and a target of 5 it adds 2, and a
        /// target at or below the count adds nothing.
        /// </summary>
        public void InstaciateObjects(int numberOfObjectsToInstantiate)
        {
            for (var i = this.pooledObjects.Count; i < numberOfObjectsToInstantiate; i++)
            {
                this.pooledObjects.Add((GameObject)Object.Instantiate(Resources.Load(this.Name)));
            }
        }
        #endregion

        #region Public Properties

        public bool GrowPooledObjects { get; set; }

        public string Name { get; private set; }

        #endregion

        #region Public Methods and Operators

        public GameObject GetPooledObject()
        {
            // Destroyed entries compare equal to null in Unity, so the search passes over them,
            // but they stay in the list and still count toward the fill totals.
            lock (this.lockObject)
            {
                // We seek a GameObject that's not null and not active in the hierarchy.
                var gameObject = this.pooledObjects.FirstOrDefault(x => x != null && !x.activeInHierarchy);

                // If none are available but we're growing them, then instantialize a new object
                // return it and put it into the list
                if ((gameObject == null) && this.GrowPooledObjects)
                {
                    // The new object is returned as instantiated, without SetActive(true), and is
                    // added to the list.
                    return this.InstantiatePrefab();
                }
                if (gameObject == null)
                {
                    return null;
                }
                gameObject.SetActive(true);
                return gameObject;
            }               
        }

        /// <summary>
        /// Same fill-to-total rule as InstaciateObjects, but each new object is deactivated so it
        /// is free at once.
        /// </summary>
        public void InstanciateAdditionalObjects(int numberOfObjectsToInstantiate)
        {
            for (var i = this.pooledObjects.Count; i < numberOfObjectsToInstantiate; i++)
            {
                var gameObject = (GameObject)Object.Instantiate(Resources.Load(this.Name));
                gameObject.SetActive(false);
                this.pooledObjects.Add(gameObject);
            }
        }

        #endregion

        #region Methods

        private GameObject InstantiatePrefab()
        {
            var gameObject = (GameObject)Object.Instantiate(Resources.Load(this.Name));
            this.pooledObjects.Add(gameObject);
            return gameObject;
        }
        #endregion
    }
}
