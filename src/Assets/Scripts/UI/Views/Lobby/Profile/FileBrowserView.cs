/*
 * View that resets the embedded file browser each time its data loads, then waits for a selected
 * path and raises FileSelected with it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.Profile
{
    class FileBrowserView : BaseUIView
    {
        [SerializeField]
        testFileBrowser _fileBrowser;

        public event Action<string> FileSelected;

        public override IEnumerator Show()
        {
            this.ExpandParent();
            yield return base.Show();
        }

        protected override IEnumerator LoadData()
        {
            _fileBrowser.Reset();
            // The coroutine checks the browser every frame until SelectedFilePath is non-null,
            // then raises FileSelected once, if it has subscribers.
            StartCoroutine(WaitForFileSelection());
            yield break;
        }

        private IEnumerator WaitForFileSelection()
        {
            yield return new WaitUntil(() => _fileBrowser.SelectedFilePath != null);
            
            if(FileSelected != null)
            {
                FileSelected(_fileBrowser.SelectedFilePath);
            }
        }

        protected override void Close()
        {
        }
    }
}
