/*
 * Plays one animated smile. SetData reuses or replaces the SmileEmoji clip under ClipContent,
 * wires its completion and stop callbacks, and shows the view. Clips are shared through a static
 * pool keyed "emoji_skin": a clip is taken from the pool or instantiated from resources, and is
 * returned when replaced or when the view is disabled. The view also acts as a collection item
 * preview that finds its model by collection id.
 */
using System;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.PoolManger;
using Zentenex.Modules.ResourcesSystem;
using UI.CustomComponents;
using UI.Views.Lobby.Collections;
using UI.Views.Lobby.Collections.Holders.Preview;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Extensions;
using Assets.Scripts.Logs;
using Zentenex.Architecture.MVVM;

namespace UI.Views.Table.Activity.SmaileActivity
{
    public class AnimationSmileView : View<ModelView>, IPointerClickHandler, ICollectionItemPreview
    {
        /// <summary>
        /// Pool shared by every instance and created lazily on first use.
        /// </summary>
        private static PoolZone SmiliesPool;

        public GameObject ClipContent;
        public SmileEmoji Clip;

        AnimateSmileModel _model;

        private SmileSetting _setting;

        private bool _active = false;

        public Action _onEndPlay;

        public Action<AnimateSmileModel> _onClick;
        private string _collectionItemPreviewId;


        private static SmileEmoji CreateSmile(Transform content, AnimateSmileModel model)
        {
            if (SmiliesPool == null || SmiliesPool.IsDestroy)
                SmiliesPool = InstanceBase<PoolServices>.Instance.GetOrCreateNewPool("SmilesPool", true);

	        var pool = SmiliesPool.Get($"{model.Emoji}_{model.Skin}");

	        GameObject res;
	        // The two checks cover both a plain null result and a destroyed Unity object, for
	        // which Unity's Equals(null) returns true.
	        if (ReferenceEquals(pool, null) || pool.Equals(null))
	        {
		        var pref = ResourcesSystem.GetPrefab(new ElementCategory("smiles", model.PathInRes));
		        res = Instantiate(pref, content, false);
			}
	        else
	        {
				res = (GameObject)pool;
		        res.transform.SetParent(content, false);
	        }

	        return res.GetComponent<SmileEmoji>();
        }

        private static void SendToPool(SmileEmoji smile)
        {
            if (SmiliesPool == null)
                SmiliesPool = InstanceBase<PoolServices>.Instance.GetOrCreateNewPool("SmilesPool", null);

            // The key uses the clip's own Name and Skin. A pooled clip is found again only if
            // these equal the Emoji and Skin of the model that requests it.
            SmiliesPool.Add($"{smile.Name}_{smile.Skin}", smile.gameObject);
        }

        public override void Awake()
        {
            base.Awake();

            if (!enabled)
                return;

            // Falls back to a direct child named ClipContent when the field is unassigned.
            if (ClipContent == null)
                ClipContent = transform.Find("ClipContent").gameObject;
        }

        private void OnDisable()
        {
            // Returning the clip on disable lets another view reuse it. Clearing Clip makes the
            // next SetData fetch or create a new one.
            if (Clip != null && !Clip.IsDestroy())
                SendToPool(Clip);

            Clip = null;
        }

        public void SetData(AnimateSmileModel model, SmileSetting setting, Action onEndPlay = null,
            Action<AnimateSmileModel> onClick = null)
        {
            // A new clip is built only on first use or when the asset differs. Otherwise the
            // existing clip is kept and only its callbacks and settings change.
            if (Clip == null || _model.Asset != model.Asset)
            {
                var content = ClipContent.transform;
                // Children without a SmileEmoji are destroyed, and smile clips go back to the pool
                // before the new clip is placed.
                for (int i = 0; i < content.childCount; i++)
                {
                    var child = content.GetChild(i);
                    var c = child.GetComponent<SmileEmoji>();
                    if (c == null)
                    {
                        Destroy(child.gameObject);
                    }
                    else
                    {
                        SendToPool(c);
                    }
                }
                Clip = CreateSmile(content, model);
                Clip.name = Clip.Name;
            }

            Clip.CompliteEvent = EndPlay;

            if (!transform.IsDestroy() && !Clip.IsDestroy())
            {
                Clip.UpdateSize(transform as RectTransform);
            }

            _model = model;
            _setting = setting;
            _onEndPlay = onEndPlay;

            // With HideOnEnd the view deactivates itself when the clip stops. SmileSetting forces
            // this off whenever replay is on.
            if (setting.HideOnEnd)
                Clip.StopEvent = DestroyOnEnd;
            else
                Clip.StopEvent = null;
            _onClick = onClick;

            SetActive(true);
        }

        private void DestroyOnEnd()
        {
            SetActive(false);
        }

        private void EndPlay()
        {
            if (_onEndPlay != null)
            {
                _onEndPlay();
            }
        }

        #region ICollectionItemPreview

        string ICollectionItemPreview.Type => "smile";

        string ICollectionItemPreview.Id => _collectionItemPreviewId;

        void ICollectionItemPreview.SetData(string id)
        {
            this._collectionItemPreviewId = id;
            var model=CollectionsFacade.GetItemByCollectionId<AnimateSmileModel>(id);
            if (model != null)
                this.SetData(model, default(SmileSetting));
            else
            {
                var errorMessage = "AminationSmileView:: ICollectionItemPreview.SetDataError: Not found smile model with id: \"" + id +
                    "\"";
                InstanceBase<RemoteLogger>.Execute(()=> InstanceBase<RemoteLogger>.Instance.LogMessage("CollectionsError", errorMessage));
                SyrinoLogger.LogError(errorMessage);
            }
        }
        public void UpdateScale(Vector2 target)
        {
            transform.localScale = (Vector3)((transform.parent as RectTransform).rect.size.Division(target));
        }

        #endregion

        public void ShowPreview()
        {
            gameObject.SetActive(true);
        }

        public void SetActive(bool value)
        {
            // The view can only become active once a model has been set, so calling it before
            // SetData keeps it hidden.
            this._active = value && this._model != null;
            gameObject.SetActive(_active);
        }

        public void Play()
        {
            if (Clip != null)
                Clip.Play();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if(_onClick != null)
                _onClick(this._model);
        }

        public void Stop()
        {
            if (Clip != null)
                Clip.Stop();
        }

        public struct SmileSetting
        {
            public readonly bool IsReplay;
            public readonly bool AutoStart;
            public readonly bool HideOnEnd;


            public SmileSetting(bool replay = false, bool autoStart = false, bool hideOnEnd = false)
            {
                IsReplay = replay;
                AutoStart = autoStart;
                // Replay overrides hide-on-end, e.g. new SmileSetting(true, false, true) yields
                // HideOnEnd false.
                HideOnEnd = !replay && hideOnEnd;
            }
        }

        GameObject ICollectionItemPreview.gameObject => gameObject;

        Transform ICollectionItemPreview.transform => transform;
    }
}
