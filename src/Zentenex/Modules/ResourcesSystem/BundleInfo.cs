/*
 * Describes one asset bundle: its name, URL, version string, categories, loaded AssetBundle and
 * load state. Versions are turned into integers by GetIntVersion and compared with the value that
 * ServerOptional's GetMinVersion gives for the bundle name. That comparison sets isNeedUpdate,
 * which Init can only turn on, never off. Unload releases the bundle and reports it to
 * ServerResourcesManager.
 */
using Zentenex.Architecture.BaseClasses;
using Zentenex.Server;
using UnityEngine;

namespace Zentenex.Modules.ResourcesSystem
{
    public class BundleInfo
    {
        public AssetBundle Bundle { get; private set; }

        public string[] Categories { get; private set; }
        public string Url { get; private set; }
        public string Version { get; set; }
        public string Path { get; set; }

        #region Consructor
        public BundleInfo(string name, string url, string version)
        {
            this.Name = name;
            Url = url;
            Version = version;

            State = ServerResourcesManager.StateBundle.GetInDisk;
            isNeedUpdate = GetCurrentVersionInt() - GetIntVersion(InstanceBase<ServerOptional>.Instance.GetMinVersion(Name)) > 100000;
        }

        public int GetCurrentVersionInt()
        {
            return GetIntVersion(Version);
        }

        /// <summary>
        /// Weights segments from the right: the last by 1, the next by 100, and each earlier one by
        /// a further factor of 1000. Example: "1.2.3" gives 3 + 200 + 100000 = 100203. Null gives
        /// 0, and a non-numeric segment makes uint.Parse throw.
        /// </summary>
        public static int GetIntVersion(string str)
        {
            if (str == null)
                return 0;
            var sa = str.Split('.');
            uint resInt = 0;
            uint p = 1;
            for (int i = sa.Length - 1; i >= 0; --i)
            {
                var val = uint.Parse(sa[i]);
                val *= p;
                p *= (uint)(i == sa.Length - 1 ? 100 : 1000);
                resInt += val;
            }

            return (int)resInt;
        }
        private const int CountDig = 3;
        #endregion

        public void SetCatigories(string[] categories)
        {
            Categories = categories;
        }

        public void SetBundle(AssetBundle bundle)
        {
            Bundle = bundle;
        }

        public readonly string Name;

        public void Init(BundleInfo data)
        {
            SetCatigories(data.Categories);
            Url = data.Url;
            // A bundle in the loading state whose version string changed goes back to GetInDisk;
            // any other state is kept.
            if (State == ServerResourcesManager.StateBundle.LoadingBundle)
            {
                if (Version != data.Version)
                {
                    State = ServerResourcesManager.StateBundle.GetInDisk;
                }
            }

            var Cversion = GetIntVersion(data.Version);
            var Mversion = GetIntVersion(InstanceBase<ServerOptional>.Instance.GetMinVersion(Name));
            Version = data.Version;
            if (!isNeedUpdate)
                isNeedUpdate = Cversion - Mversion > 100000;
        }

        public void Unload(bool allObjects)
        {
            if (Bundle == null)
                return;
            Bundle.Unload(allObjects);
            InstanceBase<ServerResourcesManager>.Instance.UnloadBundleInfo(this);
            Bundle = null;
        }
        public enum VersionCompireState
        {
            RefreshApp = 0,
            NeedDowlandBundle = 1,
            Deffered = 2,
            Equals = 3
        }

        public VersionCompireState CompireVersion(int version)
        {
            int name = GetCurrentVersionInt();
            if (name == version)
                return VersionCompireState.Equals;

            int c1 = name / 100000000;
            int c2 = version / 100000000;
            if (c2 < c1)
                return VersionCompireState.RefreshApp;
            else
                return VersionCompireState.NeedDowlandBundle;
        }
        public bool isNeedUpdate { get; private set; }

        public const string LocalUrl = "local";
        public ServerResourcesManager.StateBundle State { get; set; }
    }
}
