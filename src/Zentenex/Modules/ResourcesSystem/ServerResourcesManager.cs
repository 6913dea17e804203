/*
 * Loads asset bundles and makes their categories and text configs available through static
 * lookups. Init loads the configuration and the ConfigV2 text assets and starts loading the local
 * streaming-asset bundles. Load restores the saved bundle list and reloads those bundles from
 * cache, and Loading waits for both of these to finish before it asks the server for bundle links,
 * downloads the pending ones, and finally sets the flag that enables the category queries. Each
 * bundle goes through CompliteLoadBundleAsync, which registers its CategoryBase assets and text
 * files. The __isLock flag lets only one bundle be processed at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Helper.PrefabsManager;
using Zentenex.Server;
using static Zentenex.Server.ServerOptional;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Zentenex.Modules.ResourcesSystem
{
    /// <summary>
    /// Посылаем запрос на сравнение версий файлов котоырые нужны сейчас на клиенте
    /// </summary>
    public sealed class ServerResourcesManager : InstanceBase<ServerResourcesManager>, ResourcesSystem.IResourcesDectription
    {

        #region Vars

        //Datas
        private const string NAMEFIELDSPACKS = "RESOURCES_PACKS";
        private const string NAMEFIELDVERSION = "RESOURCE_PACK_VERSION";
        private const string NAMEFIELDURL = "RESOURCE_PACK_URL";

        private ResourcesSystemConfiguration config;
        /// <summary>
        /// Maps each lowercase category name to the bundle that supplied it, so isCategoryFind can
        /// check that bundle's state.
        /// </summary>
        private static readonly Dictionary<string, BundleInfo> CategoryLinkDictionary = new Dictionary<string, BundleInfo>();
        /// <summary>
        /// Lowercase category name to asset. A later bundle with the same category name replaces
        /// the earlier entry.
        /// </summary>
        private static readonly Dictionary<string, CategoryBase> Categories = new Dictionary<string, CategoryBase>();

        /// <summary>
        /// Version of the text configs from the last bundle that held text assets. It is compared
        /// with the server's config version in OnGetServerConfigs.
        /// </summary>
        private static int TextAssetsVersion = 1;
        /// <summary>
        /// Deadline for waiting on the server config reply. Setting it to -1 ends the wait at once.
        /// </summary>
        private static double TextAssetsWaitConfigTime = -1;
        /// <summary>
        /// Config text keyed by lowercase asset path without extension, the same form GetTextAsset
        /// builds from PathToRes.
        /// </summary>
        private static readonly Dictionary<string, string> TextAssets = new Dictionary<string, string>();
        private static bool _isInit;
        public static bool NeedUpVersion = false;

        /// <summary>
        /// Bundles that OnGetBundles found must be downloaded.
        /// </summary>
        private BundleInfo[] BundlesPending;
        private static List<BundleInfo> _allBundles;
        public static Action<GameValid> OnCompliteLoadBundle { get; set; }

        public static readonly string PathToRes = "Assets/EditorResources";

        //Загрузка
        private static bool _loadStreamed;
        /// <summary>
        /// Server config version; it is saved with every config file written in OnGetConfigRaw.
        /// </summary>
        private int _resourceVersion = 0;

        public static bool isWwwLoad { get; private set; }
        public static bool isCatcheLoad { get; private set; }
        public static bool isBundlesPendingGet { get; private set; }

        /// <summary>
        /// Set by WwwLoadBundle before each task. It is cleared when CompliteLoadBundleAsync
        /// finishes or a task fails, so tasks never overlap.
        /// </summary>
        private bool __isLock;

        #endregion

        #region Load

        /// <summary>
        /// Created lazily by WwwLoadBundle.
        /// </summary>
        private List<string> LoadedBundles;

        private void OnDestroy()
        {
            if (_allBundles != null)
            {
                // Iterates over a copy so the list may change while bundles unload; true also
                // unloads objects loaded from them.
                foreach (BundleInfo bundle in _allBundles.ToArray())
                    bundle.Unload(true);
            }
        }

        public void InitComplite()
        {
            _isInit = true;
        }

        public static bool BundleFound(string name)
        {
            // Matches by name prefix, takes the first bundle found and requires it to be cached at
            // its current version.
            BundleInfo bInfo = _allBundles.FirstOrDefault(el => el.Name.StartsWith(name));
            return bInfo != null && Caching.IsVersionCached(bInfo.Url, bInfo.GetCurrentVersionInt());
        }

        public static bool isAllBundleFound(string[] names)
        {
            if (names.Length == 0)
                return true;

            // Every known bundle must be cached, whether or not it matches a requested name.
            foreach (BundleInfo el in _allBundles)
            {
                if (!Caching.IsVersionCached(el.Url, el.GetCurrentVersionInt())) return false;
            }
            // Each name must start the name of some bundle, in any order.
            return names.All(name => _allBundles.Any(el => el.Name.StartsWith(name)));
        }

        public static bool isAllBundleCorrectVersion(string[] names)
        {
            // The names are not consulted; the result is true when no known bundle is flagged as
            // needing an update.
            return !_allBundles.Any(el => el.isNeedUpdate);
        }

        public override void Init()
        {
            SyrinoLogger.IsDebug = Debug.isDebugBuild;
            _allBundles = new List<BundleInfo>();
            config = Resources.Load<ResourcesSystemConfiguration>("ResourcesSystemConfiguration");

            // Keys use the same format GetTextAsset builds, e.g. asset "Items" becomes
            // "assets/editorresources/configv2/items", so GetTextAsset("ConfigV2/Items") finds it.
            TextAsset[] assets = Resources.LoadAll<TextAsset>("ConfigV2/");
            foreach (TextAsset asset in assets)
            {
                string filePath = $"{PathToRes}/ConfigV2/{asset.name}";
                TextAssets[filePath.ToLower()] = asset.text;
            }

            LoadFromGame();
        }

        private void LoadFromGame()
        {
            StartCoroutine(LoadSreamData());
        }

        private IEnumerator LoadSreamData()
        {
            while (!InstanceBase<ResourcesSystem>.IsInitialized) yield return null;

            string pathToAssets = string.Join("/", UnityEngine.Application.streamingAssetsPath, "bundles");
            List<string> files = new List<string>();

            if (config != null)
            {
                // Keeps only configured bundle paths containing "<quality>/" for the device's
                // quality level.
                string quality = DeviceInfo.GetQuality() + "/";

                for (int i = 0; i < config.CategoryPrefabLocalBundle.Length; i++)
                {
                    string newPath = string.Join("/", pathToAssets, config.CategoryPrefabLocalBundle[i]);

                    if(newPath.Contains(quality)) 
                    files.Add(newPath.Replace("\\", "/"));
                }
                foreach (string path in files)
                {
                    if (path.EndsWith(".meta") || path.EndsWith(".DS_Store")) continue;
                    WWW file = null;
                    try
                    {
                        file = new WWW(path);
                    }
                    catch (Exception e)
                    {
                        SyrinoLogger.LogError("BundleManager:: LoadSreamData() Error: " + e.Message);
                        continue;
                    }
                    while (!file.isDone) yield return null;

                    AssetBundle bundle = file.assetBundle;
                    if (bundle == null)
                        continue;

                    // Local bundles carry the url "local" and the configuration's version.
                    BundleInfo BI = new BundleInfo(bundle.name, "local", config.version);
                    // Bundles are processed one after another, each waiting for the previous one
                    // to finish.
                    yield return StartCoroutine(CompliteLoadBundleAsync(bundle, BI));
                }
            }
            // Set even when there is no configuration, so Loading is never blocked here.
            _loadStreamed = true;
        }


        public enum StateBundle
        {
            NoneQuery,
            LoadingBundle,
            GetInDisk,
            DownloadsComplite
        }

        /// <summary>
        /// Registers one bundle's categories and text configs. Progress passed here runs from 1 to
        /// 2, following the 0 to 1 range reported while downloading, which is why states are sized
        /// at two steps per bundle.
        /// </summary>
        private IEnumerator CompliteLoadBundleAsync(AssetBundle bundle, BundleInfo bundleInfo)
        {
            AssetBundleRequest ABR = null;
            try
            {
                bundleInfo.SetBundle(bundle);
                // If SetBundle or the request throws, ABR stays null and the else branch only
                // advances progress and releases the lock.
                ABR = bundle.LoadAllAssetsAsync<CategoryBase>();
            }
            catch (Exception e)
            {
                SyrinoLogger.LogError($"Message: {e.Message}, Stak: {e.StackTrace}");
            }

            if (ABR != null)
            {
                while (!ABR.isDone)
                {
                    InstanceBase<ResourcesSystem>.Instance.NextStep(1 + ABR.progress);
                    yield return null;
                }

                InstanceBase<ResourcesSystem>.Instance.NextStep(2);
                CategoryBase[] categoriesArray = ABR.allAssets.OfType<CategoryBase>().ToArray();
                List<string> categoriesList = new List<string>();

                for (int i = 0; i < categoriesArray.Length; i++)
                {
                    CategoryBase cb = categoriesArray[i];
                    string name = cb.name.ToLower();
                    categoriesList.Add(name);
                    Categories[name] = cb;
                    CategoryLinkDictionary[name] = bundleInfo;
                }

                // The bundle records the lowercase names of the categories it supplied.
                bundleInfo.SetCatigories(categoriesList.ToArray());

                string[] files = bundle.GetAllAssetNames();
                bool textAsset = false;
                int bundleVersion = bundleInfo.GetCurrentVersionInt();
                int textBundleVersion = bundleVersion;
                foreach (string file in files)
                {
                    UnityEngine.Object asset = bundle.LoadAsset(file);
                    if (asset is TextAsset textFile)
                    {
                        textAsset = true;
                        // The key is the asset path with its extension removed, which matches the
                        // keys GetTextAsset looks up.
                        string fileName = file.Replace(Path.GetExtension(file), String.Empty);
                        string fileNameLocal = Path.GetFileNameWithoutExtension(file);
                        int fileVersion = 0;
                        // Returns the locally saved copy of the file and its saved version.
                        string localAsset = InstanceBase<LocalConfigManager>.Instance.GetFileByName(fileNameLocal, out fileVersion);

                        // A local copy wins only when it is strictly newer than the bundle. For
                        // example, bundle version 5 with local version 7 uses the local text, and
                        // the text version becomes 7, set by the last file that overrides.
                        if (fileVersion > bundleVersion)
                        {
                            TextAssets[fileName] = localAsset;
                            textBundleVersion = fileVersion;
                        }
                        else TextAssets[fileName] = textFile.text;
                    }
                }

                if (textAsset)
                {
                    TextAssetsVersion = textBundleVersion;
                    // Asks the server for config versions, then waits until OnGetServerConfigs or
                    // OnGetConfigRaw sets the deadline to -1, or until 6000 beyond the current
                    // Timer value passes.
                    InstanceBase<SyrinoAuth>.Instance.GetConfigVersions(OnGetServerConfigs);
                    TextAssetsWaitConfigTime = Timer.GetTimeOutWith() + 6000;

                    double curTime = Timer.GetTimeOutWith();
                    while (TextAssetsWaitConfigTime > curTime)
                    {
                        yield return null;
                        curTime = Timer.GetTimeOutWith();
                    }
                }

                // Unload(false) frees the bundle but keeps the loaded assets alive, so the
                // CategoryBase objects stored above stay usable.
                bundle.Unload(false);
                __isLock = false;
            }
            else
            {
                InstanceBase<ResourcesSystem>.Instance.NextStep(2);
                __isLock = false;
            }
        }

        /// <summary>
        /// If the reply has no "version", nothing is changed and the wait runs until its deadline.
        /// </summary>
        private void OnGetServerConfigs(JObject obj)
        {
            if (obj["version"] != null)
            {
                _resourceVersion = BundleInfo.GetIntVersion(obj["version"].ToString());
                
                // Raw configs are fetched only when the server version is at least the local text
                // version; otherwise the wait ends at once.
                if (_resourceVersion >= TextAssetsVersion)
                {
                    InstanceBase<SyrinoAuth>.Instance.GetConfigRaw(OnGetConfigRaw);
                }
                else TextAssetsWaitConfigTime = -1;
            }
        }

        private void OnGetConfigRaw(JObject obj)
        {
            // Ends the wait before applying data, even if the reply holds no "data" object.
            TextAssetsWaitConfigTime = -1;

            if (obj["data"] is JObject data)
            {
                foreach (KeyValuePair<string, JToken> pair in data)
                {
                    string key = pair.Key.ToLower();
                    string prevPath = string.Empty;
                    // Takes the first stored key that contains the server key as a substring, in
                    // dictionary order. Server keys with no match are skipped.
                    foreach (var el in TextAssets)
                    {
                        if (el.Key.Contains(key))
                        {
                            prevPath = el.Key;
                            break;
                        }
                    }
                    
                    if (string.IsNullOrEmpty(prevPath)) continue;

                    string json = pair.Value.ToString();
                    TextAssets[prevPath] = json;
                    // Persists the server copy under _resourceVersion, so a later bundle load
                    // prefers it only if that version is newer than the bundle's.
                    InstanceBase<LocalConfigManager>.Instance.SetFileByName(key, json, _resourceVersion);
                }
            }
        }

        /// <summary>
        /// Downloads or reads from cache each task in turn, then processes it. onComplite runs
        /// after the last task; failures are reported through failedAction and the loop continues.
        /// </summary>
        private IEnumerator WwwLoadBundle(BundleInfo[] tasks, Action onComplite = null, Action<string> failedAction = null)
        {
            WWW downloadTask = null;

            while (!Caching.ready)
            {
                yield return null;
            }

            foreach (BundleInfo task in tasks)
            {
                while (__isLock)
                {
                    SyrinoLogger.Log("__isLock == true");
                    yield return null;
                }

                __isLock = true;

                // Bundles already marked as on disk keep that state.
                if(task.State != StateBundle.GetInDisk)
                task.State = StateBundle.LoadingBundle;

                bool create = false;
                if (LoadedBundles == null)
                {
                    LoadedBundles = new List<string>();
                } 
                
                if (LoadedBundles.Contains(task.Url))
                {
                    // An already-loaded bundle advances progress by its full two steps.
                    InstanceBase<ResourcesSystem>.Instance.NextStep(2);
                    continue;
                }
                try
                {
                    int version = task.GetCurrentVersionInt();
                    // Unity serves the cached copy when one exists for this url and version;
                    // otherwise it downloads.
                    downloadTask = WWW.LoadFromCacheOrDownload(task.Url, version);
                    create = true;
                }
                catch (UnityException e)
                {
                    downloadTask?.Dispose();
                    failedAction?.Invoke(e.Message);
                    SyrinoLogger.LogError("BundleManager:: Error: " + e.Message);
                }

                if (create)
                {
                    LoadedBundles.Add(task.Path);
                    InstanceBase<ResourcesSystem>.Instance.UpdateSubState("Загрузка: " + task.Name);
                    // Download progress fills the first of the bundle's two steps.
                    while (!downloadTask.isDone)
                    {
                        InstanceBase<ResourcesSystem>.Instance.NextStep(downloadTask.progress);
                        yield return null;
                    }
                    InstanceBase<ResourcesSystem>.Instance.NextStep(1);

                    task.State = StateBundle.DownloadsComplite;
                    if (!string.IsNullOrEmpty(downloadTask.error))
                    {
                        SyrinoLogger.LogError(downloadTask.error);
                        try
                        {
                            downloadTask.Dispose();
                        }
                        catch (Exception e)
                        {
                        }
                        // Clearing the task sends control to the else branch below, which releases
                        // the lock.
                        downloadTask = null;
                        yield return null;
                    }

                    if (downloadTask != null && downloadTask.assetBundle != null)
                    {
                        // Processing the bundle releases the lock when done.
                        yield return StartCoroutine(CompliteLoadBundleAsync(downloadTask.assetBundle, task));
                    }
                    else
                    {
                        try
                        {
                            downloadTask.Dispose();
                        }
                        catch (Exception e)
                        {
                        }
                        __isLock = false;
                        yield return null;
                    }
                    try
                    {
                        downloadTask.Dispose();
                    }
                    catch (Exception e)
                    {
                    }
                }
                else
                {
                    __isLock = false;
                    InstanceBase<ResourcesSystem>.Instance.NextStep(2);
                }
            }
            onComplite?.Invoke();
        }

        /// <summary>
        /// Reads the server's "bundles" object, keyed by bundle name with "path" and "version"
        /// fields. Entries carrying an "error" field are skipped, and only bundles named in the
        /// necessary-resources map are compared.
        /// </summary>
        private void OnGetBundles(JObject result)
        {
            SyrinoLogger.Log("ServerResourcesManager:: OnGetBundles() start");
            if (result["bundles"] == null) return;

            List<BundleInfo> AllBundlesPending = new List<BundleInfo>();
            Dictionary<string, int> neccessaryBundles = InstanceBase<ResourcesSystem>.Instance.GetNessesaryResources();

            foreach (KeyValuePair<string, JToken> bundle in (JObject)result["bundles"])
            {
                if (bundle.Value["error"] != null) continue;

                BundleInfo obI = new BundleInfo(bundle.Key, bundle.Value["path"].ToString(), bundle.Value["version"].ToString());
                if (neccessaryBundles.ContainsKey(obI.Name))
                {
                    BundleInfo.VersionCompireState cState = obI.CompireVersion(neccessaryBundles[obI.Name]);
                    switch (cState)
                    {
                        case BundleInfo.VersionCompireState.RefreshApp:
                            InstanceBase<ResourcesSystem>.Instance.RefreshApp();
                            NeedUpVersion = true;
                            break;
                        case BundleInfo.VersionCompireState.NeedDowlandBundle: //Необходимо обновить бандл
                            {
                                // A new bundle is queued. A known one is queued only if its
                                // version string changed, and it is updated in place either way.
                                BundleInfo a = _allBundles.FirstOrDefault(el => el.Name == bundle.Key);
                                if (a == null)
                                {
                                    _allBundles.Add(obI);
                                    AllBundlesPending.Add(obI);
                                }
                                else
                                {
                                    if (obI.Version != a.Version) AllBundlesPending.Add(obI);
                                    a.Init(obI);
                                }

                                break;
                            }
                        case BundleInfo.VersionCompireState.Deffered: //Будет загружено в ведении
                            {
                                InstanceBase<ResourcesSystem>.Instance.AddDefferLoadingResource(obI);
                                break;
                            }

                    }
                }
            }

            // Publishes the pending list and ends the wait in StartLoadBundles.
            BundlesPending = AllBundlesPending.ToArray();
            isWwwLoad = false;
            isBundlesPendingGet = true;
        }

        private IEnumerator StartLoadBundles(Action<string> failedAction)
        {
            isBundlesPendingGet = false;
            // Without an initialized auth instance nothing is requested and isWwwLoad is left
            // unchanged.
            if (InstanceBase<SyrinoAuth>.IsInitialized)
            {
                InstanceBase<SyrinoAuth>.Instance.GetBundleLinks(
                    OnGetBundles,
                    () =>
                    {
                        // The failure path also ends the wait, so the coroutine does not stall.
                        failedAction?.Invoke("auth error");
                        isBundlesPendingGet = true;
                    }, InstanceBase<ResourcesSystem>.Instance.NecesseryCategoryList.Distinct().ToArray());

                while (!isBundlesPendingGet)
                {
                    yield return null;
                }
                // With nothing to download the state gets a single step. Otherwise it gets two
                // steps per bundle, matching the progress reported in WwwLoadBundle and
                // CompliteLoadBundleAsync.
                if (BundlesPending == null || BundlesPending.Length == 0)
                {
                    InstanceBase<ResourcesSystem>.Instance.SetNewState("LOADING_PAGE_LOAD_WWW_RESOURCES", 1, 0.3f);
                    InstanceBase<ResourcesSystem>.Instance.NextStep(1);
                    isWwwLoad = true;
                }
                else
                {
                    InstanceBase<ResourcesSystem>.Instance.SetNewState("LOADING_PAGE_LOAD_WWW_RESOURCES", BundlesPending.Length * 2, 0.3f);
                    yield return StartCoroutine(WwwLoadBundle(BundlesPending, () => { isWwwLoad = true; }, failedAction));
                }
            }
        }

        #region GetResources

        /// <summary>
        /// The category must already be registered under its lowercase name, since the dictionary
        /// indexer throws for unknown keys. An unknown object name returns null.
        /// </summary>
        public static object GetObject(ElementCategory element)
        {
            CategoryBase asset = Categories[element.Category];
            if (!asset.ContainsKey(element.ObjectName))
            {
                return null;
            }
            return Categories[element.Category].Get(element.ObjectName);
        }

        public static string GetTextAsset(string path, out int version)
        {
            // The out version is 1000000000 for every call, whether or not the path is found.
            version = 1000000000;
            // For example "ConfigV2/Items" becomes "assets/editorresources/configv2/items".
            path = $"{PathToRes}/{path}".ToLower();

            if (!TextAssets.ContainsKey(path))
            {
                return null;
            }
            return TextAssets[path];
        }

        public static string GetTextAsset(string path)
        {
            path = $"{PathToRes}/{path}".ToLower();

            if (!TextAssets.ContainsKey(path))
            {
                return null;
            }
            return TextAssets[path];
        }

        #endregion

        public static bool isCategoryFind(string idCategory)
        {
            // Reports false until InitComplite runs, then requires the category's bundle to be
            // downloaded or on disk.
            if (!_isInit) return false;
            if (!CategoryLinkDictionary.ContainsKey(idCategory))
            {
                return false;
            }
            BundleInfo bI = CategoryLinkDictionary[idCategory];
            return (bI.State == StateBundle.DownloadsComplite || bI.State == StateBundle.GetInDisk);
        }

        public static bool isCategoriesFind(string[] idCategories)
        {
            if (!_isInit) return false;
            // Every id must pass the same check as isCategoryFind; an empty array gives true once
            // initialized.
            foreach (string id in idCategories)
            {
                if (!CategoryLinkDictionary.ContainsKey(id))
                {
                    return false;
                }
                BundleInfo bI = CategoryLinkDictionary[id];
                if (!(bI.State == StateBundle.DownloadsComplite || bI.State == StateBundle.GetInDisk))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
        #region SaveResources

        public void Save(ISmartHashtable container)
        {
            StringBuilder packList = new StringBuilder();
            // Joins names with '|' and drops the trailing separator, e.g. bundles a and b give
            // "a|b".
            foreach (string bundleName in _allBundles.Select(el => el.Name)) packList.Append(bundleName).Append('|');
            if (packList.Length > 0) packList.Length--;
            container.SetString(NAMEFIELDSPACKS, packList.ToString());
            foreach (BundleInfo bundle in _allBundles)
            {
                // Each bundle's version and url are stored under keys suffixed with its name,
                // which is how Load reads them back.
                container.SetString(NAMEFIELDVERSION + "_" + bundle.Name, bundle.Version);
                container.SetString(NAMEFIELDURL + "_" + bundle.Name, bundle.Url);
            }
        }

        #endregion

        #region Load

        public void Load(ISmartHashtable container)
        {

            // Missing urls default to empty and missing versions to "0". Names already known are
            // not added twice.
            string[] bundleNames = container.GetString(NAMEFIELDSPACKS, string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            IEnumerable<BundleInfo> loadedBundles =
                from bundleName in bundleNames
                where bundleName != string.Empty
                select new BundleInfo(bundleName,
                    container.GetString(NAMEFIELDURL + "_" + bundleName, string.Empty),
                    container.GetString(NAMEFIELDVERSION + "_" + bundleName, "0"));
            foreach (var bundle in loadedBundles)
            {
                if (!_allBundles.Any(x => x.Name == bundle.Name)) _allBundles.Add(bundle);
            }
            if (_allBundles.Count > 0)
            {
                //Применяем загруженные ресурсы
                InstanceBase<ResourcesSystem>.Instance.SetNewState("LOADING_PAGE_LOAD_LOCAL_RESOURCES", _allBundles.Count * 2, 0.3f);
                // Saved bundles are reloaded through the same download path, two steps each, and
                // isCatcheLoad is set once all are done.
                StartCoroutine(WwwLoadBundle(_allBundles.ToArray(), () =>
                {
                    ServerResourcesManager.isCatcheLoad = true;
                }));
            }

            if (_allBundles.Count == 0)
            {
                // With no saved bundles the cache stage counts as finished at once.
                ServerResourcesManager.isCatcheLoad = true;

                StartCoroutine(LoadTextResources());

                InstanceBase<ResourcesSystem>.Instance.SetNewState("LOADING_PAGE_LOAD_LOCAL_RESOURCES", 1, 0.3f);
                InstanceBase<ResourcesSystem>.Instance.NextStep(1);

            }
        }

        private IEnumerator LoadTextResources()
        {
            yield break;
        }

        #endregion

        #region IResourcesDectription

        /// <returns>True - ресурсы загружены/False - нет</returns>
        public bool IsDone()
        {
            return _isInit;
        }

        public IEnumerator Loading(Action<string> failLoad, Action compliteLoad)
        {
            // Waits for both local streaming bundles and cached bundles, then fetches server
            // bundles. InitComplite runs last, so category queries start answering only after the
            // completion callback.
            while (!_loadStreamed || !isCatcheLoad)
                yield return null;

            yield return StartCoroutine(StartLoadBundles(failLoad));
            compliteLoad?.Invoke();
            InitComplite();
        }
        public void UnloadBundleInfo(BundleInfo bundleInfo)
        {
            _allBundles.Remove(bundleInfo);
        }

        #region IRequerdControl

        public string[] GetNecesseryCategory()
        {
            // Server bundle categories come from the configuration, or none if it failed to load.
            return config != null ? config.CategoryPrefabServerBundle : new string[0];
        }

        public string[] GetDeferredCategory()
        {
            return new string[0];
        }

        #endregion

        #region IResourcesControl

        public CategoryBase GetCategory(string s)
        {
            // Keys are lowercase, as registered in CompliteLoadBundleAsync.
            if (Categories != null && Categories.ContainsKey(s))
                return Categories[s];
            return null;
        }

        #endregion

        #endregion
    }
}
