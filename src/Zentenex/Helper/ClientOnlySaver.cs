/*
 * Keeps one process-wide key-value store on a file under persistentDataPath and drives loading and
 * saving around it. Other code subscribes to the static events to fill or read the store. Load
 * raises OnLoadClientData, and Save raises OnSaveClientData and then writes the store. Both
 * properties create the store on first use and share one static field. Init turns saving on and
 * can load. Saving also runs on quit or pause when _saveOnQuit is set. RemoveSave deletes the file
 * and turns saving off.
 */
using System;
using System.IO;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.IOHelper;
using UnityEngine;

namespace Zentenex.Helper
{
    public class ClientOnlySaver : InstanceBase<ClientOnlySaver>
    {
        private static ISmartHashtable _saveHashtable;
        /// <summary>
        /// Relative path until the store is created or RemoveSave is called.
        /// </summary>
        private static string _pathToSave = "/ClientSave.data";
        /// <summary>
        /// False until Init runs, and false again after RemoveSave, until Init runs again.
        /// </summary>
        private bool _saveAvaible;
        [SerializeField]
        private bool _saveOnQuit;
        [SerializeField] 
        private bool _loadOnInit;

        public static event Action<ISmartHashtable> OnSaveClientData;
        public static event Action<ISmartHashtable> OnLoadClientData;

        /// <summary>
        /// Static accessor, so callers can reach the store without an instance.
        /// </summary>
        public static ISmartHashtable SmartHashtableStatic
        {
            get
            {
                if (_saveHashtable == null)
                {
                    _pathToSave = Application.persistentDataPath + "/ClientSave.data";

                    // The store is created once with the full path. Later path changes do not
                    // affect the existing store.
                    _saveHashtable = new DictionarySaver(_pathToSave);
                }

                return _saveHashtable;
            }
        }
        
        public ISmartHashtable SmartHashtable
        {
            get
            {
                if (_saveHashtable == null)
                {
                    _pathToSave = Application.persistentDataPath + "/ClientSave.data";

                    _saveHashtable = new DictionarySaver(_pathToSave);
                }

                return _saveHashtable;
            }
        }

        public void RemoveSave()
        {
            _saveAvaible = false;
            // Builds the same full path that the store uses, so the right file is deleted even if
            // the store was never created. The store in memory is left as it is.
            _pathToSave = Application.persistentDataPath + "/ClientSave.data";
            if(File.Exists(_pathToSave))
                File.Delete(_pathToSave);
        }

        private void OnApplicationQuit()
        {
            if (_saveOnQuit)
            {
                Save();
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Only a pause that begins (true) saves. On mobile the app can be stopped while in the
            // background without a quit callback.
            if (pauseStatus && _saveOnQuit)
            {
                Save();
            }
        }

        public override void Init()
        {
            base.Init();
            _saveAvaible = true;
            if (_loadOnInit)
            {
                Load();
            }
        }

        public void Save()
        {
            if(!_saveAvaible) return;
            if(OnSaveClientData!=null) 
                OnSaveClientData(SmartHashtable);
            SmartHashtable.Save();
        }

        public void Load()
        {
            // Load does not touch the file here; it only passes the store, creating it if needed,
            // to subscribers.
            if (OnLoadClientData != null)
                OnLoadClientData(SmartHashtable);
        }
    }
}
