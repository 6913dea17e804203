/*
 * Resolves objects by ElementCategory, asking ServerResourcesManager first and falling back to
 * CategoryBase assets loaded from the Resources folder "PrefabsData" and from the inspector list.
 * InitData fills that local table once, keyed by lowercased asset name, and most public entry
 * points call it before reading. Async requests whose object is not yet available become tasks
 * held in _tasks and subscribed to onNotifedTask. TasksNotifCompliteLoad raises that event with a
 * category name; each matching task then hands its result to its callback, unsubscribes and
 * removes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Zentenex.Helper;
using PrefabsManager = Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

namespace Zentenex.Modules.ResourcesSystem
{
    public class LocalResourcesManager : Zentenex.Architecture.BaseClasses.InstanceBase<LocalResourcesManager>, ResourcesSystem.IResourcesDectription
    {
        public interface ITaskLoadCategories : IDisposable
        {
            void NotifLoadComplite(string category);
            void Complete();
        }

        public class LoadOneCategory : ITaskLoadCategories
        {
            ElementCategory _element;
            Action<object> _onLoad;

            public LoadOneCategory(ElementCategory element, Action<object> onLoad)
            {
                _onLoad = onLoad;
                _element = element;
            }

            public void Complete()
            {
                if (_onLoad != null)
                {
                    // Reads from ServerResourcesManager directly rather than through GetObject, so
                    // the local table is not consulted here.
                    _onLoad(ServerResourcesManager.GetObject(_element));
                }

                Dispose();
            }

            public void Dispose()
            {
                // Unsubscribing during the event's own dispatch is allowed: C# invokes a snapshot
                // of the delegate list, so the other tasks still get the current notification.
                Instance.onNotifedTask -= NotifLoadComplite;

                _onLoad = null;
                Instance._tasks.Remove(this);
            }



            public void NotifLoadComplite(string category)
            {
                if (_element.Category == category)
                {
                    Complete();
                }
            }

            public static void Create(ElementCategory element, Action<object> onLoad)
            {
                var task = new LoadOneCategory(element, onLoad);
                // Needs Instance._tasks to exist, which InitData creates; GetPrefabAsync calls
                // InitData before creating a task.
                Instance._tasks.AddLast(task);

                Instance.onNotifedTask += task.NotifLoadComplite;
            }
        }

        public class LoadManyCategory : ITaskLoadCategories
        {
            ElementCategory[] _elements;
            Action<Dictionary<ElementCategory, object>> _dicAction;

            Dictionary<ElementCategory, object> _dicElements;

            public LoadManyCategory(ElementCategory[] elements, Action<Dictionary<ElementCategory, object>> dicAction)
            {
                _elements = elements;

                _dicElements = new Dictionary<ElementCategory, object>();

                // Objects already available are stored now, but completion is checked only on a
                // notification, so even a fully satisfied request waits for one.
                foreach (var element in _elements)
                {
                    var obj = LocalResourcesManager.Instance.GetObject(element);

                    if (obj != null)
                    {
                        _dicElements.Add(element, obj);
                    }
                }

                _dicAction = dicAction;
            }

            public void Complete()
            {
                if (_dicAction != null)
                {
                    _dicAction(_dicElements);
                }

                Dispose();
            }

            public void Dispose()
            {
                Instance.onNotifedTask -= NotifLoadComplite;

                _dicAction = null;
                _dicElements = null;
                _elements = null;

                Instance._tasks.Remove(this);

            }

            public void NotifLoadComplite(string category)
            {
                FindElementsIndex(category);

                // Completes only when the count reaches exactly the element count; an element
                // already found at creation and notified again is overwritten, not added twice.
                if (_dicElements.Count == _elements.Length)
                {
                    Complete();
                }
            }

            public static void Create(ElementCategory[] elements, Action<Dictionary<ElementCategory, object>> dicAction)
            {
                var task = new LoadManyCategory(elements, dicAction);
                Instance._tasks.AddLast(task);

                Instance.onNotifedTask += task.NotifLoadComplite;
            }

            void FindElementsIndex(string category)
            {
                foreach (var element in _elements.Where(element => element.Category == category))
                {
                    // Stores whatever GetObject returns, null included, so after a notification
                    // its elements count as found even if an object is still missing.
                    _dicElements[element] = LocalResourcesManager.Instance.GetObject(element);
                }
            }
        }
        public const string Path = "PrefabsData";

        [SerializeField]
        PrefabsManager.CategoryBase[] _preloadLocalCategories;

        Dictionary<string, PrefabsManager.CategoryBase> _data;

        LinkedList<ITaskLoadCategories> _tasks;

        string _localResourcesVersion;

        /// <summary>
        /// The server's category wins. The local lookup uses v as given while local keys are
        /// lowercased, so v must be lowercase to match.
        /// </summary>
        public virtual PrefabsManager.CategoryBase GetCategory(string v)
        {
            InitData();

            var cat = ServerResourcesManager.Instance.GetCategory(v);

            if (cat != null)
            {
                return cat;
            }

            if (_data.ContainsKey(v))
            {
                return _data[v];
            }

            return null;
        }

        public string FullPath { get { return "Resources/PrefabsData"; } }


        event Action<string> onNotifedTask;

        public override void Init()
        {
            InitData();
        }

        public Dictionary<string, int> GetResourcesLocalVersion(List<string> categoryList)
        {
            if (_localResourcesVersion == null)
            {
                InitData();
            }

            var result = new Dictionary<string, int>();
            foreach (var e in categoryList)
            {
                // Every listed category gets the same single version read from
                // ResourcesSystemConfiguration; a repeated name makes Add throw ArgumentException.
                result.Add(e, BundleInfo.GetIntVersion(_localResourcesVersion));
            }

            return result;
        }

        public static void TasksNotifCompliteLoad(string category)
        {
            if (Instance.onNotifedTask != null)
            {
                Instance.onNotifedTask(category);
            }
        }

        public virtual void GetObjByTypeAsync<T>(ElementCategory id, [NotNull] Action<T> getPrefabAction, object contex = null) where T : UnityEngine.Object
        {
            // The result is cast with 'as', so an object of another type reaches the callback as
            // null.
            GetPrefabAsync(id, x => getPrefabAction(x as T), contex);
        }

        public virtual void GetPrefabAsync(ElementCategory elementCategory, [NotNull] Action<object> getPrefabAction, object errorObject)
        {
            InitData();

            var obj = GetObject(elementCategory);

            // A task is queued only in the editor, when isWwwLoad is false and
            // ServerResourcesManager is initialized. Otherwise the callback is never called, and
            // an error is logged only in the uninitialized case.
            if (obj == null)
            {
                if (Application.isEditor)
                {
                    if (!ServerResourcesManager.isWwwLoad)
                    {
                        if (ServerResourcesManager.IsInitialized)
                        {
                            LoadOneCategory.Create(elementCategory, getPrefabAction);
                        }
                        else
                        {
                            SyrinoLogger.LogError("PrefabManager:: BundlesManager.IsInitialized == false");
                        }
                    }
                }
            }
            else
            {
                getPrefabAction(obj);
            }

        }

        public virtual GameObject GetPrefab(ElementCategory element)
        {
            InitData();

            // If the server knows the category, its result is used even when it lacks the name.
            // The cast throws InvalidCastException for a stored object that is not a GameObject.
            if (ServerResourcesManager.isCategoryFind(element.Category))
            {
                return (GameObject)ServerResourcesManager.GetObject(element);
            }
            else if (IsFindCategoryInResources(element.Category) && _data[element.Category].ContainsKey(element.ObjectName))
            {
                return (GameObject)_data[element.Category].Get(element.ObjectName);
            }
            else
            {
                SyrinoLogger.LogError(string.Format("Not found prefab by categoty: \"{0}\" with name: \"{1}\"", element.Category, element.ObjectName));
            }

            return null;
        }

        public virtual void GetPrefabAsync(string id, [NotNull] Action<object> getPrefabAction, object contex = null)
        {
            // Expects "category.name": text after a second dot is ignored, and an id without a dot
            // throws IndexOutOfRangeException.
            var parts = id.Split('.');
            GetPrefabAsync(new ElementCategory(parts[0], parts[1]), getPrefabAction, contex);
        }

        void InitData()
        {
            if (_data == null)
            {
                _data = new Dictionary<string, PrefabsManager.CategoryBase>();
                ResourcesSystemConfiguration SystemConfiguration = Resources.Load<ResourcesSystemConfiguration>("ResourcesSystemConfiguration");

                if (SystemConfiguration != null)
                {
                    _localResourcesVersion = SystemConfiguration.version;
                }

                var res = Resources.LoadAll<PrefabsManager.CategoryBase>(Path);

                foreach (var r in res)
                {
                    // Two assets whose names differ only by case make Add throw ArgumentException;
                    // inspector entries below overwrite instead of adding.
                    _data.Add(r.name.ToLower(), r);
                }

                if (_preloadLocalCategories != null)
                {
                    foreach (var r in _preloadLocalCategories)
                    {
                        _data[r.name.ToLower()] = r;
                    }
                }
            }

            if (_tasks == null)
            {
                _tasks = new LinkedList<ITaskLoadCategories>();
            }
        }

        bool IsFindCategoryInResources(string category)
        {
            return _data.ContainsKey(category);
        }

        /// <summary>
        /// Does not call InitData, so _data must already be built by Init or an earlier call;
        /// otherwise the local lookup throws NullReferenceException.
        /// </summary>
        public virtual object GetObject(ElementCategory element)
        {
            if (ServerResourcesManager.isCategoryFind(element.Category))
            {
                return ServerResourcesManager.GetObject(element);
            }
            else if (IsFindCategoryInResources(element.Category) && _data[element.Category].ContainsKey(element.ObjectName))
            {
                return _data[element.Category].Get(element.ObjectName);
            }

            return null;
        }



        Dictionary<ElementCategory, object> GetObjects(ElementCategory[] elementsCategory)
        {
            Dictionary<ElementCategory, object> dic = new Dictionary<ElementCategory, object>();

            foreach (ElementCategory el in elementsCategory)
            {
                // A repeated element makes Add throw, and missing objects are stored as null.
                dic.Add(el, GetObject(el));
            }

            return dic;
        }

        public bool IsResourcesValid(Dictionary<string, int> necesseryVersions)
        {
            // Checks only that each category is present in the local table, ignoring the version
            // numbers; an empty request counts as valid.
            return necesseryVersions.Keys.All(key => _data.ContainsKey(key));
        }

        public string[] GetNecesseryCategory()
        {
            return _data.Keys.ToArray();
        }

        public string[] GetDeferredCategory()
        {
            return new string[] { };
        }
    }
}
