/*
 * Keeps a List<T> that calls ItemAdded after Add and Insert, and ItemRemoved after Remove and
 * RemoveAt. These methods hide the base ones rather than override them, so calls made through a
 * List<T> or IList<T> reference skip the notifications.
 */
using System.Collections.Generic;
using System;

namespace GameLibrary.Binding
{
    [Serializable]
    public class ObservableList<T> : List<T>
    {
        [NonSerialized]
        public ItemAddedHandler<T> ItemAdded;

        [NonSerialized]
        public ItemRemovedHandler<T> ItemRemoved;

        public new void Add(T item)
        {
            base.Add(item);
            NotifyItemAdded(item);
        }

        void NotifyItemAdded(T item)
        {
            // The local copy means a handler removed on another thread between the check and the
            // call cannot turn into a null call.
            var itemAdded = ItemAdded;
            if (itemAdded != null) itemAdded(item);
        }


        public new void Remove(T item)
        {
            base.Remove(item);
            NotifyItemRemoved(item);
        }

        void NotifyItemRemoved(T item)
        {
            var itemRemoved = ItemRemoved;
            if (itemRemoved != null) itemRemoved(item);
        }


        public new void Insert(int index, T item)
        {
            base.Insert(index, item);
            NotifyItemAdded(item);
        }

        public new void RemoveAt(int index)
        {
            // The item is read before removal so the handler gets it, and a bad index throws
            // before anything changes.
            var item = this[index];
            base.RemoveAt(index);
            NotifyItemRemoved(item);
        }
    }
}
