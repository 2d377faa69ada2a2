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
        private readonly object lockObject = new object();

        #region IList<T> Members

        public void Add(T item)
        {
            lock (lockObject) internalList.Add(item);
        }

        public void Clear()
        {
            lock (lockObject)
            {
                // Removing from the end backwards keeps the remaining indices valid and raises one
                // removed event per item.
                for (int i = internalList.Count - 1; i >= 0; i--)
                {
                    // The indexer and Remove take the same lock again, which works because Monitor
                    // locks are reentrant.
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
        /// Always returns true, whether or not the item was found.
        /// </summary>
        public bool Remove(T item)
        {
            lock (lockObject)
            {
                internalList.Remove(item);
                return true;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The lock covers only creating the enumerator; iteration itself runs unlocked and can
            // fail if another thread changes the list.
            lock (lockObject) return internalList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (lockObject) return internalList.GetEnumerator();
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
