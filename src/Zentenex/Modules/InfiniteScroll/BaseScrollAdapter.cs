/*
 * Base for adapters that feed an InfiniteScrollRect: subclasses report how many items there are
 * and which category TM each position has, and the base turns that into view holders. At
 * construction it asks the getObject callback for a prefab per category and caches that prefab's
 * ViewHolder as a template. GetOrCreateViewHolder reuses a free holder from the owner or
 * instantiates the category prefab, then wires it to actions bound by code through
 * BindAdapterAction. Notify and NotifyByElement translate BaseScrollNotify commands into owner
 * reloads or rebinds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Zentenex.Architecture.Interfaces;
using Zentenex.Modules.PoolManger;
using UnityEngine;

namespace Zentenex.Modules.InfiniteScroll
{
    public abstract class BaseScrollAdapter<T, TM> : IScrollAdapter, INotify, INotifyCollection
    {
        protected readonly InfiniteScrollRect Owner;
        protected ViewContent Content => Owner.Content;

        /// <summary>
        /// Two registries keyed by enum code: one for parameterless actions, one for actions taking
        /// an object array. Each is created on its first bind.
        /// </summary>
        private Dictionary<System.Enum, System.Action> _bindenActions;
        private Dictionary<System.Enum, System.Action<object[]>> _bindenActionsObjects;
        private List<T> _tmpList;
        protected Func<TM, GameObject> GetObject;

        /// <summary>
        /// Maps each category to the ViewHolder on the prefab getObject returns for it; filled once
        /// by the constructor.
        /// </summary>
        private Dictionary<TM, ViewHolder> _typeInfoDictionary;

        protected abstract TM[] AllElementCategories { get; }
        public abstract int ItemCount { get; }

        /// <summary>
        /// CreateTypesMap runs here, before any derived constructor body, so AllElementCategories
        /// and getObject must already work without subclass fields.
        /// </summary>
        protected BaseScrollAdapter([NotNull] InfiniteScrollRect owner, [NotNull] Func<TM, GameObject> getObject)
        {
            GetObject = getObject;
            Owner = owner;
            CreateTypesMap();
        }

        /// <summary>
        /// Throws KeyNotFoundException for a category missing from AllElementCategories.
        /// </summary>
        protected ViewHolder GetBaseViewHolder(TM type)
        {
            return _typeInfoDictionary[type];
        }

        /// <summary>
        /// Binding the same code again replaces the earlier action.
        /// </summary>
        public void BindAdapterAction(Enum codeAction, Action action)
        {
            if (_bindenActions == null)
            {
                _bindenActions = new Dictionary<Enum, Action>();
            }
            _bindenActions[codeAction] = action;
        }
        
        public void BindAdapterAction(Enum codeAction, Action<object[]> action)
        {
            if (_bindenActionsObjects == null)
            {
                _bindenActionsObjects = new Dictionary<Enum, Action<object[]>>();
            }
            _bindenActionsObjects[codeAction] = action;
        }
        
        /// <summary>
        /// Вызывает связанное событие по коду
        /// </summary>
        public void NotifyAction(Enum codeAction)
        {

            // An unbound code is logged as an error rather than thrown.
            if (_bindenActions != null && _bindenActions.ContainsKey(codeAction))
            {
                _bindenActions[codeAction].Invoke();
            }
            else
            {
                Helper.SyrinoLogger.LogError($"ScrollAdapter:: NotFound action by code: {codeAction}");
            }
        }
        
        /// <summary>
        /// Вызывает связанное событие по коду и передает массив объектов в качестве параметров.
        /// </summary>
        public void NotifyAction(Enum codeAction, object[] paramObjects)
        {

            if (_bindenActionsObjects != null && _bindenActionsObjects.ContainsKey(codeAction))
            {
                _bindenActionsObjects[codeAction].Invoke(paramObjects);
            }
            else
            {
                Helper.SyrinoLogger.LogError($"ScrollAdapter:: NotFound action with params by code: {codeAction}");
            }
        }

        /// <summary>
        /// A category listed twice keeps the holder from its last getObject call.
        /// </summary>
        private void CreateTypesMap()
        {
            _typeInfoDictionary = new Dictionary<TM, ViewHolder>(AllElementCategories.Length);

            foreach (var elementType in AllElementCategories)
            {
                _typeInfoDictionary[elementType] = GetObject.Invoke(elementType).GetComponent<ViewHolder>();
            }
        }

        public ViewHolder GetOrCreateViewHolder(int position)
        {
            // ElementType must return a boxed TM; otherwise this cast throws InvalidCastException.
            var type = (TM)ElementType(position);
            var result = Owner.GetFreeHolder(type);

            if (result == null)
            {
                // Instantiated under the content RectTransform with worldPositionStays false, so
                // it takes local layout values instead of keeping the prefab's world placement.
                var go = UnityEngine.Object.Instantiate(GetObject.Invoke(type), Content.RectTransform, false);
                result = go.GetComponent<ViewHolder>();
            }

            // The lookup methods are passed rather than the actions themselves; each returns null
            // for a code that is not bound.
            result.BindHolderActions(GetNotifyAction, GetNotifyActionWithParams);
            result.InitHolder(Content, type);
            return result;
        }


        /// <summary>
        /// Overrides fill the holder for the given position. The base records the position and
        /// reactivates a disabled holder.
        /// </summary>
        public virtual void OnBindViewHolder(ViewHolder viewHolder, int position)
        {
            viewHolder.Position = position;
            if (!viewHolder.enabled)
            {
                //Если для доступа к вьюхолдеру используют индекс, в таком случае его активность нужно контролировать самостоятельно.
                viewHolder.SetActive(true);
            }
        }

        public ViewHolder GetViewHolderInfo(int postion)
        {
            return _typeInfoDictionary[((TM) ElementType(postion))];
        }

        public abstract object ElementType(int position);
        public abstract Type GetHolderType(int position);

        public virtual object GetValue(int position)
        {
            return null;
        }

        /// <summary>
        /// Matches by ToString, which for an enum category is its member name. The first match
        /// wins, and keyHolder is null when none matches.
        /// </summary>
        public virtual bool HaveHolder(string stringType, out object keyHolder)
        {
            foreach (var t in AllElementCategories)
            {
                var name = t.ToString();
                if (name.Equals(stringType))
                {
                    keyHolder = t;
                    return true;
                }
            }

            keyHolder = null;
            return false;
        }

        public virtual void TryInitPool(IPool<object, ViewHolder> poolElements)
        {
        }
        
        /// <summary>
        /// Yields each category boxed as object, lazily as the result is enumerated.
        /// </summary>
        public IEnumerable<object> GetAllElementTypes()
        {
            foreach (var elementType in AllElementCategories)
            {
                yield return elementType;
            }
        }
        
        private Action<object[]> GetNotifyActionWithParams(Enum codeAction)
        {
            if (_bindenActionsObjects != null && _bindenActionsObjects.ContainsKey(codeAction))
            {
                return _bindenActionsObjects[codeAction];
            }
            return null;
        }
        
        private Action GetNotifyAction(Enum codeAction)
        {
            if (_bindenActions != null && _bindenActions.ContainsKey(codeAction))
            {
                return _bindenActions[codeAction];
            }
            return null;
        }
        
        /// <summary>
        /// Same as Notify with RedrawAndClear; does nothing while the owner is null or disabled.
        /// </summary>
        public virtual void NotifyAll()
        {
            if (Owner == null || !Owner.enabled)
            {
                return;
            }

            Notify(BaseScrollNotify.RedrawAndClear, typeof(BaseScrollNotify));
        }

        public virtual void Notify(Enum notifyCommand, Type type = null)
        {
            if (Owner == null || !Owner.enabled)
            {
                return;
            }

            // Without an explicit type, the command's runtime enum type decides, so only
            // BaseScrollNotify values are handled here. Other enums fall through for overrides.
            if (type == null)
            {
                type = notifyCommand.GetType();
            }

            if (type == typeof(BaseScrollNotify))
            {
                switch ((BaseScrollNotify)notifyCommand)
                {
                    // RedrawAndClear passes true for both Reload flags and Redraw passes false for
                    // both; any other value is ignored.
                    case BaseScrollNotify.RedrawAndClear:
                        Owner.Reload(true, true, 0f);
                        break;

                    case BaseScrollNotify.Redraw:
                        Owner.Reload(false, false, 0f);
                        break;
                }
            }
        }

        public virtual void NotifyByElement(Enum notifyCommand, int position, Type typeEnum = null)
        {
            if (Owner == null || !Owner.enabled)
            {
                return;
            }

            if (typeEnum == null)
            {
                typeEnum = notifyCommand.GetType();
            }

            if (typeEnum == typeof(BaseScrollNotify))
            {
                switch ((BaseScrollNotify)notifyCommand)
                {
                    // Only a holder the owner returns for that position is rebound; if it returns
                    // none, nothing happens.
                    case BaseScrollNotify.ChangeElement:
                        var elementChanged = Owner.TryGetViewHolderByPosition(position);
                        if (elementChanged != null)
                        {
                            OnBindViewHolder(elementChanged, position);
                        }
                        break;
                    // Adding or removing shifts positions, so both trigger the same reload as
                    // Redraw.
                    case BaseScrollNotify.RemoveElement:
                    case BaseScrollNotify.AddElement:
                        Owner.Reload(false, false, 0f);
                        break;
                }
            }
        }
    }
}
