/*
 * A list wrapper that raises CollectionChanged after Add, Insert, Remove, RemoveAt and Clear. It
 * passes the affected items as NewElements or OldElements and leaves the other list null. Reads,
 * IndexOf, CopyTo and enumeration go straight to the inner List, and replacing an element through
 * the indexer raises no event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelsaVel.ObservableCollection
{
    /// <summary>
    /// Either list may be null: additions fill only NewElements, and removals fill only
    /// OldElements.
    /// </summary>
    public class ChangedEventArgs<T> : EventArgs
    {
        public ChangedEventArgs(IList<T> newElements, IList<T> oldElements)
        {
            NewElements = newElements;
            OldElements = oldElements;
        }

        public IList<T> NewElements { get; private set; }

        public IList<T> OldElements { get; private set; }
    }


    public class ObservableCollection<T> : IList<T>
    {
        public event EventHandler<ChangedEventArgs<T>> CollectionChanged;

        private List<T> _innerList;

        public ObservableCollection()
        {
            _innerList = new List<T>();
        }

        public T this[int index]
        {
            get { return _innerList[index]; }
            set { _innerList[index] = value; }
        }

        public int Count
        {
            get { return _innerList.Count; }
        }

        public void Add(T item)
        {
            _innerList.Add(item);
            // Insert reports its item the same way and without the index, so handlers can't tell
            // an append from an insert.
            OnCollectionChanged(new List<T>() { item }, null);
        }

        public void Clear()
        {
            // The old items are copied before clearing so handlers still receive them; clearing an
            // empty list still raises the event, with an empty OldElements.
            List<T> oldElements = new List<T>();

            foreach (var item in _innerList)
            {
                oldElements.Add(item);
            }

            _innerList.Clear();

            OnCollectionChanged(null, oldElements);
        }

        public bool Contains(T item)
        {
            return _innerList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _innerList.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return _innerList.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _innerList.Insert(index, item);
            OnCollectionChanged(new List<T>() { item }, null);
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            bool removed = _innerList.Remove(item);

            // No event is raised when the item wasn't found.
            if (removed)
            {
                List<T> oldElements = new List<T>();
                oldElements.Add(item);

                OnCollectionChanged(null, oldElements);
            }

            return removed;
        }

        public void RemoveAt(int index)
        {
            // The item is read first so it can be reported; an index out of range throws from List
            // before anything changes.
            T item = _innerList[index];

            _innerList.RemoveAt(index);

            List<T> oldElements = new List<T>();
            oldElements.Add(item);

            OnCollectionChanged(null, oldElements);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Handlers run synchronously, after the change has already been applied to the inner list.
        /// </summary>
        private void OnCollectionChanged(IList<T> newElements = null, IList<T> oldElements = null)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, new ChangedEventArgs<T>(newElements, oldElements));
        }
    }
}
