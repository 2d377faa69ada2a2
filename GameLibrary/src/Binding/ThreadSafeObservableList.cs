/*
 * Wraps an ObservableList<T> behind IList<T> and takes one lock around every access, so callers on
 * different threads see each change whole. The inner list is typed as ObservableList<T>, so Add,
 * Insert, Remove and RemoveAt reach its notifying methods, and the handlers run while the lock is
 * held. Clear and Remove are built from the inner list's calls rather than passed straight
 * through.
 */
using System;
using System.Collections.Generic;

namespace GameLibrary.Binding
{
    public delegate void ItemAddedHandler<T>(T item);

    public delegate void ItemRemovedHandler<T>(T item);

    [Serializable]
    public class ThreadSafeObservableList<T> : IList<T>
    {
        private readonly ObservableList<T> internalList = new ObservableList<T>();
        // An empty array rather than a plain object, so binary serialization can carry the lock.
        private readonly object lockObject = new object[0];

        #region IList<T> Members

        public void Add(T item)
        {
            lock (lockObject) internalList.Add(item);
        }

        public void Clear()
        {
            lock (lockObject)
            {
                // Goes from last to first and removes each item through Remove, so every removal
                // raises ItemRemoved. The indexer and Remove take the lock again, which Monitor
                // allows on the same thread.
                for (int i = internalList.Count - 1; i >= 0; i--)
                {
                    var item = this[i];
                    Remove(item);
                }
            }
        }

        public bool Contains(T item)
        {
            lock (lockObject) return internalList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (lockObject) internalList.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { lock (lockObject) return internalList.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Returns whether the item was found and removed.
        /// </summary>
        public bool Remove(T item)
        {
            lock (lockObject)
            {
                // The inner Remove returns nothing, so presence is checked first to get the
                // result. Its ItemRemoved still fires when the item was absent.
                var contained = internalList.Contains(item);
                internalList.Remove(item);
                return contained;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a copy taken under the lock, so another thread's changes cannot break it.
            lock (lockObject) return new List<T>(internalList).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(T item)
        {
            lock (lockObject) return internalList.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            lock (lockObject) internalList.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            lock (lockObject) internalList.RemoveAt(index);
        }

        public T this[int index]
        {
            get { lock (lockObject) return internalList[index]; }
            set { lock (lockObject) internalList[index] = value; }
        }

        #endregion
    }
}
