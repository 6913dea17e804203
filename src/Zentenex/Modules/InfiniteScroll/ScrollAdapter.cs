/*
 * Holds the list of items that backs an infinite scroll view and reports each change to the base
 * adapter. Single-item edits change DataSet first and then send AddElement or RemoveElement with
 * the affected index, so the base already sees the updated list. Bulk removal rebuilds the list
 * and sends a single Redraw. Subclasses decide the element kind and holder type for each position.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Zentenex.Modules.InfiniteScroll
{
    public abstract class ScrollAdapter<T, TM> : BaseScrollAdapter<T, TM>
    {
        [NotNull]
        protected readonly List<T> DataSet;
        /// <summary>
        /// Scratch buffer reused across RemoveElementsWhere calls and cleared before and after use.
        /// </summary>
        private List<T> _tmpList;

        public abstract override object ElementType(int position);

        public abstract override Type GetHolderType(int position);
    
        /// <summary>
        /// DataSet is readonly and only assigned in a constructor, so here it always starts as a
        /// new empty list.
        /// </summary>
        protected ScrollAdapter([NotNull] InfiniteScrollRect owner, [NotNull] Func<TM, UnityEngine.GameObject> getObject) : base(owner, getObject)
        {
            if(DataSet == null)
                DataSet = new List<T>();
        }
        [PublicAPI]
        protected ScrollAdapter(InfiniteScrollRect owner, [NotNull] Func<TM, UnityEngine.GameObject> getObvjetc, [NotNull] ICollection<T> data):
            base (owner, getObvjetc)
        {
            // The items are copied, so later changes to the caller's collection do not reach the
            // adapter.
            DataSet = new System.Collections.Generic.List<T>(data.Count);
            DataSet.AddRange(data);
        }
    
        [PublicAPI]
        public List<T> GetData()
        {
            return DataSet;
        }
    
        public override int ItemCount
        {
            get { return DataSet.Count; }
        }
    
        [PublicAPI]
        public virtual void AddElement(T element)
        {
            DataSet.Add(element);
            // The new element sits at the last index; with 3 items before the add, the notice
            // carries index 3.
            NotifyByElement(BaseScrollNotify.AddElement, DataSet.Count - 1, typeof (BaseScrollNotify));
        }
    
        [PublicAPI]
        public virtual void AddElementByPosition(T element, int position)
        {
            // Insert throws if position lies outside 0 to Count.
            DataSet.Insert(position, element);
            NotifyByElement(BaseScrollNotify.AddElement, position, typeof (BaseScrollNotify));
        }
    
        [PublicAPI]
        public virtual void RemoveElement(int position)
        {
            DataSet.RemoveAt(position);
            NotifyByElement(BaseScrollNotify.RemoveElement, position, typeof (BaseScrollNotify));
        }
    
        [PublicAPI]
        public void RemoveElementsWhere(Func<T, bool> where)
        {
            if(_tmpList == null) _tmpList = new List<T>();
            _tmpList.Clear();
        
            for (int i = 0; i < DataSet.Count; i++)
            {
                T element = DataSet[i];
                // Keeps only the elements the predicate rejects, in their original order.
                if (!where(element))
                {
                    _tmpList.Add(element);
                }
            }
        
            DataSet.Clear();
            DataSet.AddRange(_tmpList);
        
            // A Redraw is sent even when every item matched, so the emptied list is shown.
            Notify(BaseScrollNotify.Redraw, typeof (BaseScrollNotify));
        
            _tmpList.Clear();
        }
    }
}
