/*
 * Dialog frame that hosts one pooled UIView, of a type chosen in Initialize<T>, inside its body,
 * with a title, background, mask width and mask alpha that can be adjusted per use. Awake
 * schedules BindDefValues for the next frame to record the prefab's mask and background settings.
 * LoadData waits for that record, restores it with ApplyDefValues, reuses a matching body child or
 * fetches a view of the content type from UINavigatorData, shows it and passes it to the
 * initializer callback. Remove returns body views to the pool and resets title, map name and
 * content settings so the dialog can be reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using Assets.Scripts.Logs;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.UIPool;
using Extensions.Tasks;
using Extensions.Tasks.Manager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Dialogs
{
    public class ContentDialog: BaseUIView
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Transform _body, _closeButton;
        [SerializeField]
        private Image _background, _mask;
        [SerializeField]
        private GameObject _tutorMask;
        public string Title
        {
            get;
            private set;
        }

        /// <summary>
        /// Setter clamps to 0..1 and keeps the RGB channels, so 1.4 becomes 1 and -0.2 becomes 0.
        /// </summary>
        public float MaskAlpfa
        {
            get => _mask.color.a;
            set
            {
                var color = _mask.color;
                color.a = Mathf.Clamp01(value);
                _mask.color = color;
            }
        }

        public Color BackgroundColor
        {
            get => _background.color;
            set => _background.color = value;
        }

        /// <summary>
        /// A null sprite disables the background image instead of assigning it; a non-null one
        /// re-enables the image and is assigned only if it differs.
        /// </summary>
        public Sprite BackgroundSprite
        {
            get => _background.sprite;
            set
            {
                if (value == null)
                {
                    _background.enabled = false;
                    return;
                }

                if (!_background.enabled)
                    _background.enabled = true;

                if (_background.sprite == value)
                    return;
                _background.sprite = value;
            }
        }

        /// <summary>
        /// True when both horizontal mask anchors sit at 0.5, so width comes from sizeDelta; false
        /// stretches the mask between anchors 0 and 1, so width follows the left and right offsets.
        /// </summary>
        private bool FixedWidht
        {
            get
            {
                RectTransform rectTransform = (RectTransform)_mask.rectTransform;
                return Mathf.Approximately(rectTransform.anchorMin.x, 0.5f) && Mathf.Approximately(rectTransform.anchorMax.x, 0.5f);
            }
            set
            {
                RectTransform rectTransform = (RectTransform)_mask.rectTransform;
                Vector2 anchorMin = rectTransform.anchorMin;
                Vector2 anchorMax = rectTransform.anchorMax;
                if (value)
                    anchorMin.x = anchorMax.x = 0.5f;
                else
                {
                    anchorMin.x = 0f;
                    anchorMax.x = 1f;
                }

                rectTransform.anchorMin = anchorMin;
                rectTransform.anchorMax = anchorMax;
            }
        }

        /// <summary>
        /// Defaults recorded by BindDefValues and reapplied on every LoadData, so widths, colors or
        /// alpha set during an earlier show are reset.
        /// </summary>
        [NonSerialized]
        private float _defWidht, _defAlpfa;

        [NonSerialized]
        private Sprite _defSprite;

        [NonSerialized]
        private Color _defColor;

        [NonSerialized]
        private bool _defIsFixedWidht;

        [NonSerialized]
        private Vector2 _defOffset;
        /// <summary>
        /// Becomes true once BindDefValues has run; LoadData waits for it before applying defaults.
        /// </summary>
        [NonSerialized]
        private bool _isDefInit;

        /// <summary>
        /// Set by Initialize&lt;T&gt;; a null _contentPoolType makes LoadData log an error and load
        /// without content.
        /// </summary>
        private Action<ContentDialog, GameObject> _contentDataInitializer;
        private Type _contentPoolType;

        /// <summary>
        /// Call before the dialog loads: it stores the map name, the title, the UIView type used to
        /// fetch content, and the callback that receives this dialog and the content's game object
        /// once the content is shown.
        /// </summary>
        public void Initialize<T>(string mapName, string title, Action<ContentDialog, GameObject> contentDataInitializer)
            where T : UIView
        {
            MapName = mapName;
            Title = title;

            _contentPoolType = typeof(T);
            _contentDataInitializer = contentDataInitializer;
        }

        protected virtual void ApplyDefValues()
        {
            FixedWidht = _defIsFixedWidht;
            BackgroundColor = _defColor;
            BackgroundSprite = _defSprite;
            MaskAlpfa = _defAlpfa;
            BackgroundColor = _defColor;
            if (_defIsFixedWidht)
                SetWidht(_defWidht);
            else
                SetWidhtScreenOffset(_defOffset.x, _defOffset.y);
        }

        protected override void Awake()
        {
            base.Awake();
            // Defaults are recorded on the next frame instead of in Awake; LoadData spins until
            // that has happened.
            Dispatcher.DeferredInvoke(Dispatcher.TypeDeferredInvoke.NextFrame, BindDefValues);
        }

        protected virtual void BindDefValues()
        {
            RectTransform rectTransform = (RectTransform)_mask.rectTransform;
            _defAlpfa = MaskAlpfa;
            _defSprite = BackgroundSprite;
            _defColor = BackgroundColor;
            _defIsFixedWidht = FixedWidht;

            // Fixed mode keeps only the width; stretched mode keeps the left offset and the right
            // inset as positives, so offsetMin.x 20 and offsetMax.x -30 give (20, 30), matching
            // SetWidhtScreenOffset's arguments.
            if (_defIsFixedWidht)
                _defWidht = rectTransform.sizeDelta.x;
            else
                _defOffset = new Vector2(rectTransform.offsetMin.x, -rectTransform.offsetMax.x);
            _isDefInit = true;
        }

        /// <summary>
        /// Switches to stretched anchors; right is negated into offsetMax.x, so (20, 30) leaves 20
        /// units at the left edge and 30 at the right.
        /// </summary>
        public void SetWidhtScreenOffset(float left, float right)
        {
            FixedWidht = false;
            RectTransform rectTransform = (RectTransform)_mask.rectTransform;
            rectTransform.offsetMin = new Vector2(left, rectTransform.offsetMin.y);
            rectTransform.offsetMax = new Vector2(-right, rectTransform.offsetMax.y);
        }

        /// <summary>
        /// Switches to centered anchors, where sizeDelta.x is the width itself.
        /// </summary>
        public void SetWidht(float width)
        {
            FixedWidht = true;
            RectTransform rectTransform = (RectTransform)_mask.rectTransform;
            rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
        }

        protected override IEnumerator LoadData()
        {
            // The title is set before waiting on the defaults, so it appears even while LoadData
            // is still spinning.
            _title.text = Title;

            while (!_isDefInit)
                yield return null;
            this.ApplyDefValues();
            UIView content = null;
            if (_contentPoolType != null)
            {
                try
                {
                    // Body children left from an earlier show: several are logged and cleared, a
                    // single one of the same type is reused as content, and one of another type is
                    // logged and cleared.
                    if (_body.childCount != 0)
                    {
                        if (_body.childCount > 1)
                        {
                            string contents = string.Empty;
                            for (int i = 0; i < _body.childCount; i++)
                            {
                                UIView comp = _body.GetChild(i).GetComponent<UIView>();
                                contents += $"{comp.GetType().Name}; ";
                            }
                            SyrinoLogger.LogError($"Content dialog has many views in the body: {contents}");
                            ClearBody();
                        }
                        else
                        {
                            UIView content2 = _body.GetChild(0).GetComponent<UIView>();
                            if (content2.GetType() != _contentPoolType)
                            {
                                SyrinoLogger.LogError($"Trying to add a new view to content type while pevious not removed; previous view type: {content2.GetType().Name}; new view type: {_contentPoolType.Name}");
                                ClearBody();
                            }
                            else
                            {
                                content = content2;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while inspecting the body is reported remotely and the body is
                    // cleared; content stays null, so a fresh view is fetched below.
                    JObject data = new JObject
                    {
                        { "exMessage", ex.Message },
                        { "state", "clearBody" },
                        { "dialog", _contentPoolType.Name },
                    };
                    InstanceBase<RemoteLogger>.Instance.LogMessage("content_dialog_load_data_ex", data.ToString(Formatting.None));
                    ClearBody();
                }
                

                // If the navigator has no view of this type, the failure is reported and only the
                // base load runs.
                if (content == null)
                {
                    content = UINavigatorData.GetViewByType(_contentPoolType);
                    if (content == null)
                    {
                        JObject data = new JObject
                        {
                            { "state", "content is null" },
                            { "dialog", _contentPoolType.Name },
                        };
                        InstanceBase<RemoteLogger>.Instance.LogMessage("content_dialog_load_data_ex", data.ToString(Formatting.None));
                        yield return base.LoadData();
                        yield break;
                    }
                    // With worldPositionStays false the view keeps its local layout values under
                    // the body.
                    content.transform.SetParent(_body, false);
                }
                
                // The initializer runs only after the content's Show coroutine has finished.
                yield return content.Show();
                
                if (_contentDataInitializer != null)
                {
                    // Initializer exceptions are logged locally and remotely but do not stop the
                    // base load.
                    try
                    {
                        _contentDataInitializer(this, content.gameObject);
                    }
                    catch (Exception ex)
                    {
                        JObject data = new JObject
                        {
                            { "state", "bad content inializer" },
                            { "dialog", _contentPoolType.Name },
                        };
                        
                        Debug.LogError(ex);
                        InstanceBase<RemoteLogger>.Instance.LogMessage("content_dialog_load_data_ex", data.ToString(Formatting.None));
                    }
                }
                else
                {
                    SyrinoLogger.LogWarning("No content initialization action");
                }
            }
            else
            {
                SyrinoLogger.LogError("No content attached to dialog");
            }
            
            yield return base.LoadData();
        }

        /// <summary>
        /// Base removal finishes first; then body views go back to the pool and the fields reset,
        /// so a dialog reused without Initialize shows ERROR_TITLE and logs that no content is
        /// attached.
        /// </summary>
        public override IEnumerator Remove()
        {
            yield return base.Remove();
            ClearBody();
            _contentPoolType = null;
            _contentDataInitializer = null;
            Title = "ERROR_TITLE";
            MapName = nameof(ContentDialog);
        }

        /// <summary>
        /// Does nothing once this dialog is destroyed. With a content type set, each child holding
        /// a UIView goes back to the navigator pool and is hidden in a background task, and other
        /// children are destroyed; without a content type every child is destroyed.
        /// </summary>
        private void ClearBody()
        {
            if (this.IsDestroy())
                return;
            
            Debug.Log("ContentDialog::ClearBody");
            
            for (int i = 0; i < _body.childCount; i++)
            {
                var childTransform = _body.GetChild(i);
                if (childTransform.IsDestroy())
                    continue;
                
                if (_contentPoolType != null)
                {
                    UIView comp = childTransform.GetComponent<UIView>();
                    if (comp != null)
                    {
                        UINavigatorData.ReturnToPool(comp);
                        TaskManager.StartTask(comp.Hide(), true);
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(childTransform.gameObject);
                    }
                }
                else
                {
                    Destroy(childTransform.gameObject);
                }
            }
        }

        public void ChangeCloseButtonVisibility(bool isVisible)
        {
            _closeButton.gameObject.SetActive(isVisible);
        }

        public void OnCloseButtonClicked()
        {
            this.Close();
        }

        /// <summary>
        /// Tags the mask CanClick when true and Untagged otherwise, and toggles the optional
        /// tutorial mask to match; Close calls it with false.
        /// </summary>
        public void CanTutorClick(bool value)
        {
            _mask.gameObject.tag = value ? "CanClick" : "Untagged";
            if (_tutorMask != null)
            {
                _tutorMask.SetActive(value);
            }
        }

        protected override void Close()
        {
            CanTutorClick(false);
            base.Close();
        }
    }
}
