/*
 * Brings up the resource pipeline. Init creates the config, server and local manager objects under
 * this one, restores the server manager from a save table under Application.persistentDataPath,
 * and merges category names from the static pre-lists and from both managers. StartLoad runs a
 * coroutine that waits for IsInitialized, records local versions for the necessary and deferred
 * categories, runs the server manager's loading with fail and complete callbacks, and then calls
 * CompleteInitialize. On quit or pause the server state is written back to the same file. Static
 * helpers forward to LocalResourcesManager and LocalConfigManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zentenex.Helper;
using Zentenex.Modules.IOHelper;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Architecture.UnityTreeLoader;
using Zentenex.Server;
using Object = UnityEngine.Object;

namespace Zentenex.Modules.ResourcesSystem
{
    public class ResourcesSystem : InstanceBase<ResourcesSystem>, ITreeLoaderReceiver
    {
        /// <summary>
        /// Set to false when the load coroutine starts and to true by either load callback, so it
        /// marks the end of the attempt, not its success.
        /// </summary>
        public bool IsServerLoaded;
        public bool UseTreeLoader;
        /// <summary>
        /// When true, Init ends by calling StartLoad; otherwise loading starts only through
        /// StartLoad or Loading.
        /// </summary>
        public bool StartInAwake;
        public List<string> NecesseryCategoryList;
        public List<string> DeferredCategoryList;
        public bool LocalIsNecessary = true;
        private Dictionary<string, int> _necesseryVersions;
        private Dictionary<string, int> _DeferredVersions;
        /// <summary>
        /// Static lists filled by BindResourcesPreLoad before an instance exists; Init copies only
        /// the necessary pre-list into the instance.
        /// </summary>
        public static List<string> NecesseryCategoryListPre;
        public static List<string> DeferredCategoryListPre;
        /// <summary>
        /// Created in Init; OnExitApp casts it to DictionarySaver, so it has to hold that type.
        /// </summary>
        private ISmartHashtable saveHashtable;
        private readonly int ResourcesGroup;
        /// <summary>
        /// Root folder used by LoadConfigByType and LoadCSVTables while LocalResourcesManager is
        /// not initialized.
        /// </summary>
        public static string StaticConfigPath;

        protected override bool CustomComleteInitialize { get { return true; } }

        public interface IResourcesDectription
        {
            string[] GetNecesseryCategory();
            string[] GetDeferredCategory();
        }

        /// <summary>
        /// Merges a descriptor's categories into the static pre-lists. Each list is created on
        /// first use, names already present are skipped, and a null or empty array leaves its list
        /// untouched. For example, pre-list {"ui"} plus {"ui","maps"} gives {"ui","maps"}.
        /// </summary>
        public static void BindResourcesPreLoad(IResourcesDectription descriptor)
        {
            var nessC = descriptor.GetNecesseryCategory();
            if ((nessC != null) && (nessC.Length > 0))
            {
                if (NecesseryCategoryListPre == null)
                    NecesseryCategoryListPre = new List<string>();

                foreach (var item in nessC)
                {
                    if (NecesseryCategoryListPre.Contains(item))
                        continue;
                    NecesseryCategoryListPre.Add(item);
                }
            }

            var defC = descriptor.GetDeferredCategory();
            if ((defC != null) && (defC.Length > 0))
            {
                if (DeferredCategoryListPre == null)
                    DeferredCategoryListPre = new List<string>();

                foreach (var item in defC)
                {
                    if (DeferredCategoryListPre.Contains(item))
                        continue;
                    DeferredCategoryListPre.Add(item);
                }
            }
        }

        /// <summary>
        /// Uses the same merge as BindResourcesPreLoad, but into the instance lists. Contains makes
        /// each add a linear scan, keeps the order of first appearance and drops duplicates.
        /// </summary>
        public void BindResources(IResourcesDectription descriptor)
        {
            var necCategory = descriptor.GetNecesseryCategory();
            if ((necCategory != null) && (necCategory.Length > 0))
            {
                if (NecesseryCategoryList == null)
                    NecesseryCategoryList = new List<string>();

                foreach (var item in necCategory)
                {
                    if (NecesseryCategoryList.Contains(item))
                    {
                        continue;
                    }
                    NecesseryCategoryList.Add(item);
                }
            }
            var defCat = descriptor.GetDeferredCategory();
            if ((defCat != null) && (defCat.Length > 0))
            {
                if (DeferredCategoryList == null)
                    DeferredCategoryList = new List<string>();
                foreach (var item in defCat)
                {
                    if (DeferredCategoryList.Contains(item))
                        continue;
                    DeferredCategoryList.Add(item);
                }
            }
        }

        public override void Init()
        {
            Timer.StartUp();

            // Each manager gets its own child GameObject built with its component type, and only
            // when its IsInitialized is false. A second Init therefore adds no object for a
            // manager that already reports initialized.
            if (!LocalConfigManager.IsInitialized)
            {
                var obj = new GameObject("LocalConfigManager", typeof(LocalConfigManager));
                obj.transform.SetParent(transform);
            }

            if (!ServerResourcesManager.IsInitialized)
            {
                var obj = new GameObject("ServerResourcesManager", typeof(ServerResourcesManager));
                obj.transform.SetParent(transform);
            }

            if (!LocalResourcesManager.IsInitialized)
            {
                var obj = new GameObject("LocalResourcesManager", typeof(LocalResourcesManager));
                obj.transform.SetParent(transform);
            }

            // A non-null pre-list replaces the serialized NecesseryCategoryList wholesale, and the
            // managers' categories are merged on top of it; the deferred pre-list is not copied
            // here.
            if (NecesseryCategoryListPre != null)
            {
                NecesseryCategoryList = new List<string>(NecesseryCategoryListPre);
            }

            // The same table is cleared, refilled and written back in OnExitApp.
            saveHashtable = new DictionarySaver(Application.persistentDataPath + "/res.data");

            // The server manager is loaded from the save table before the local and server
            // categories are merged into the instance lists.
            ServerResourcesManager.Instance.Load(saveHashtable);
            BindResources(LocalResourcesManager.Instance);
            BindResources(ServerResourcesManager.Instance);

            if (StartInAwake)
                    StartLoad();
        }

        private void OnApplicationQuit()
        {
            OnExitApp();
        }

        /// <summary>
        /// Only pausing, with pause true, saves; resuming writes nothing.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (pause)
                OnExitApp();
        }

        private void OnOpenApp()
        {
            Init();
        }

        private void OnExitApp()
        {
            // Clears the table, lets the server manager fill it and then saves, so the file holds
            // only what Save writes at that moment.
            var s = (DictionarySaver)saveHashtable;
            s.Clear();
            ServerResourcesManager.Instance.Save(saveHashtable);
            s.Save();
        }

        public void StartLoad()
        {
            StartCoroutine(StartLoadResources());
        }

        public void StopLoad()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Versions are recorded only after IsInitialized turns true. CompleteInitialize runs after
        /// the server loading coroutine returns, whether it failed or completed.
        /// </summary>
        IEnumerator StartLoadResources()
        {
            IsServerLoaded = false;

            // Polls once per frame until the base instance reports initialized.
            while (!IsInitialized)
            {
                yield return null;
            }

            InitResources();

            yield return ServerResourcesManager.Instance.Loading(OnFailLoad, OnCompliteLoad);
            CompleteInitialize();
        }

        void OnCompliteLoad()
        {
            IsServerLoaded = true;
        }

        /// <summary>
        /// Marks loading as finished. If the local copies fail validation against the necessary
        /// versions, only that error is logged and no connection error is raised. Otherwise the
        /// failed name is logged and InternetControler, when initialized, is told the internet or
        /// server is unavailable.
        /// </summary>
        void OnFailLoad(string name)
        {
            IsServerLoaded = true;
            if (!LocalResourcesManager.Instance.IsResourcesValid(_necesseryVersions))
            {   
                SyrinoLogger.LogError("IsResourcesValid == false");
                return;
            }
            SyrinoLogger.LogError("OnFailLoad:" + name);
            if (InternetControler.IsInitialized)
            {
                InternetControler.Instance.ErrorInternetOrServerNotAvaible(false, null);
            }
        }

        /// <summary>
        /// Both dictionaries come from LocalResourcesManager for the current category lists, so
        /// categories bound after this call are not included until it runs again.
        /// </summary>
        public void InitResources()
        {
            _necesseryVersions = LocalResourcesManager.Instance.GetResourcesLocalVersion(NecesseryCategoryList);
            _DeferredVersions = LocalResourcesManager.Instance.GetResourcesLocalVersion(DeferredCategoryList);
        }

        /// <summary>
        /// Writes into _DeferredVersions, which only InitResources assigns. The bundle name is the
        /// key, so a repeated name overwrites its version.
        /// </summary>
        public void AddDefferLoadingResource(BundleInfo info)
        {
            _DeferredVersions[info.Name] = info.GetCurrentVersionInt();
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made by callers affect the
        /// validation in OnFailLoad.
        /// </summary>
        public Dictionary<string, int> GetNessesaryResources()
        {
            return _necesseryVersions;
        }

        public void RefreshApp()
        {
        }

        internal void NextStep(float v)
        {
            Reloader.NextStep(v);
            if (!UseTreeLoader)
                return;
        }

        public void UpdateSubState(string s)
        {
            Reloader.UpdateSubState(s);
            if (!UseTreeLoader)
                return;
        }

        public void SetNewState(string stateName, int p1, float p2)
        {
            Reloader.SetNewState(stateName, p1, p2);
            if (!UseTreeLoader)
                return;
        }

        /// <summary>
        /// Tree loader entry: with UseTreeLoader off it ends at once; otherwise it nests the same
        /// load coroutine, so the caller waits for it.
        /// </summary>
        public IEnumerator Loading()
        {
            if (!UseTreeLoader)
                yield break;

            yield return StartLoadResources();
        }

        /// <summary>
        /// ResourcesGroup is readonly with no initializer or constructor assignment in this class,
        /// so this returns 0.
        /// </summary>
        public int GetGroup()
        {
            return ResourcesGroup;
        }

        internal void ClearNext()
        {
            if (!UseTreeLoader)
                return;

            TreeLoader.Instance.ClearNext();
        }

        internal static void GetObjByTypeAsync<T>(ElementCategory elementCategory, Action<T> getPrefabAction, object context = null) where T : Object
        {
            LocalResourcesManager.Instance.GetObjByTypeAsync(elementCategory, getPrefabAction, context);
        }

        internal static GameObject GetPrefab(ElementCategory elementCategory)
        {
            return LocalResourcesManager.Instance.GetPrefab(elementCategory);
        }

        internal static object GetObject(ElementCategory elementCategory)
        {
            return LocalResourcesManager.Instance.GetObject(elementCategory);
        }

        internal static void GetPrefabAsync(string v, Action<object> loadOffestGraphics)
        {
            LocalResourcesManager.Instance.GetPrefabAsync(v, loadOffestGraphics, null);
        }

        /// <summary>
        /// Lowercases the name before lookup, so "UI" and "ui" reach the same category; a null name
        /// throws NullReferenceException.
        /// </summary>
        public static Zentenex.Helper.PrefabsManager.CategoryBase GetCategory(string catName)
        {
            return LocalResourcesManager.Instance.GetCategory(catName.ToLower());
        }

        public static void GetPrefabAsync(ElementCategory elementCategory, Action<object> result)
        {
            LocalResourcesManager.Instance.GetPrefabAsync(elementCategory, result, null);
        }

        public static void GetPrefabAsync(ElementCategory elementCategory, Action<object> result, object context)
        {
            LocalResourcesManager.Instance.GetPrefabAsync(elementCategory, result, context);
        }

        /// <summary>
        /// While LocalResourcesManager is not initialized and StaticConfigPath is set, the path is
        /// rebased: StaticConfigPath "/data" with "shop.json" gives
        /// "/data/SpecialOfferConfig/shop.json". Otherwise the path goes through as given.
        /// </summary>
        public static JToken LoadConfigByType(string path, LocalConfigManager.TypeLoad type)
        {
            if (!InstanceBase<LocalResourcesManager>.IsInitialized && !String.IsNullOrEmpty(StaticConfigPath))
            {
                return LocalConfigManager.Load(StaticConfigPath + "/SpecialOfferConfig/" + path, type);
            }
            return LocalConfigManager.Load(path, type);
        }

        public static string LoadConfigAsString(string path, out int version)
        {
            return LocalConfigManager.GetFileByVersion(path, out version);
        }

        /// <summary>
        /// Applies the same rebasing rule as LoadConfigByType to CSV table paths.
        /// </summary>
        public static Dictionary<string, Dictionary<string, List<string>>> LoadCSVTables(string s)
        {
            if (!InstanceBase<LocalResourcesManager>.IsInitialized && !String.IsNullOrEmpty(StaticConfigPath))
            {
                return LocalConfigManager.LoadCSVTables(StaticConfigPath + "/SpecialOfferConfig/" + s);
            }
            return LocalConfigManager.LoadCSVTables(s);
        }
    }
}
