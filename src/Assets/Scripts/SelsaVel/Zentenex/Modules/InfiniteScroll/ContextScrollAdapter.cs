/*
 * Scroll adapter base that holds a caller-supplied context value of type T for subclasses. It adds
 * no behaviour of its own and leaves the count, element-type, holder-type and category members to
 * concrete subclasses.
 */
using System;
using JetBrains.Annotations;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;

namespace Assets.Scripts.SelsaVel.Zentenex.Modules.InfiniteScroll
{
    public abstract class ContextScrollAdapter<T, TM> : BaseScrollAdapter<T, TM>
    {
        protected readonly T Context;

        public ContextScrollAdapter([NotNull] InfiniteScrollRect owner, T context, [NotNull] Func<TM, GameObject> getObject) : base(owner, getObject)
        {
            // The base constructor has already read AllElementCategories by this point, so that
            // override cannot rely on Context.
            Context = context;
        }

        public abstract override int ItemCount { get; }
        public abstract override object ElementType(int position);
        public abstract override Type GetHolderType(int position);

        protected abstract override TM[] AllElementCategories { get; }
    }
}
