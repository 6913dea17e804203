/*
 * An abstract singleton that a game-specific subclass fills with bundle lists and version data. It
 * uses that data to look up version strings and decide whether the installed bundles let the game
 * run.
 */
using Zentenex;
using System.Collections.Generic;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using System.Linq;
using Zentenex.Modules.ResourcesSystem;

namespace Zentenex.Server {
    public abstract class ServerOptional : InstanceBase<ServerOptional> {
        #region Public Methods

        /// <summary>
        /// Unknown bundle names get "0" rather than an exception.
        /// </summary>
        public string GetMinVersion(string bundleName) {
            if (CurrentVersions.ContainsKey(bundleName)) {
                return CurrentVersions[bundleName];
            }
            else {
                return "0";
            }
        }

        public static string GetBundlesName() {
            // Returns an empty string before the singleton exists, so callers never touch a null
            // instance.
            return IsInitialized ? Instance.GetNeedBundles : string.Empty;
        }

        public enum GameValid
        {
            NeedBundle,
            OldGameVersion,
            Correct
        }
        
        public GameValid IsGameValid()
        {
            // Duplicates are dropped first. Presence is then checked before version, so a missing
            // bundle yields NeedBundle even when another bundle is also outdated.
            var mandatBundles = MandatoryBundles.Distinct().ToArray();
            return !ServerResourcesManager.isAllBundleFound(mandatBundles) ? GameValid.NeedBundle : 
            !ServerResourcesManager.isAllBundleCorrectVersion(mandatBundles) ? GameValid.OldGameVersion : GameValid.Correct;
        }
        #endregion

        #region Abstract Properties

        protected abstract string GetNeedBundles { get; }
        protected abstract string[] MandatoryBundles { get; }
        protected abstract string[] OptionalBundles { get; }
        protected abstract Dictionary<string, string> CurrentVersions { get; }
        #endregion
    }
}
