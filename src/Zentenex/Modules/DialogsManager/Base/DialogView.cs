/*
 * Base view for a dialog bound to a DialogModelView. Init loads the model, applies any title and
 * message passed in, and copies both into the bound Text properties. Each button registered
 * through Add gets its identifier at the next list position; clicking it records that position,
 * runs an optional action and closes the dialog. Closing reports the chosen identifier, or null,
 * to the callback and then lets the model destroy the GameObject, after which OnDestroy informs
 * the dialogs manager. Init must run before Add because Init creates the list.
 */
using System;
using System.Collections.Generic;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Modules.ResourcesUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zentenex.Modules.DialogsManager.Base
{
    public class DialogView<T> : View<T>, IDialog where T : DialogModelView
    {
        /// <summary>
        /// Position of the clicked button in CallBackList; -1 until a button is clicked.
        /// </summary>
        protected int ResultIndex;

        private GraphicRaycaster _graphicRaycaster;
        private Type _type;
        private Canvas _canvas;
        protected Action<string> CallBack { get; private set; }

        protected List<string> CallBackList { get; set; }

        #region ModelViewProperties

        [BindProperty("Title", typeof(Text), "DialogTitle", "text", "", true)]
        public string Title
        {
            get => GetPropertyValue(() => Title);
            set => OnPropertyChanged(() => Title, value);
        }

        [BindProperty("Message", typeof(Text), "DialogMessage", "text", "", false)]
        public virtual string Message
        {
            get => GetPropertyValue(() => Message);
            set => OnPropertyChanged(() => Message, value);
        }

        #endregion
        /// <summary>
        /// Unity's overloaded equality treats a destroyed object as equal to null.
        /// </summary>
        public bool IsDestroyed => Equals(null);
        public GraphicRaycaster GraphicRaycaster
        {
            get
            {
                if (Equals(null))
                {
                    return null;
                }
                // Looked up once and cached; returns null once the dialog has been destroyed.
                return _graphicRaycaster ??= GetComponent<GraphicRaycaster>();
            }
        }

        public Type CurrentType => _type ??= this.GetType();
        public int LayerCanvas
        {
            get
            {
                if (_canvas == null)
                {
                    _canvas = GetComponent<Canvas>();
                }

                // -1 means this object has no Canvas.
                return _canvas != null ? _canvas.sortingOrder : -1;
            }
            set
            {
                if (_canvas == null)
                {
                    _canvas = GetComponent<Canvas>();
                }

                if (_canvas != null)
                {
                    // The manager receives the old and the new order, and the canvas is changed
                    // only afterwards.
                    DialogsManager.Instance.ChangeMyLayer(_canvas.sortingOrder, value);
                    _canvas.sortingOrder = value;
                }
            }
        }

        public virtual void Init(
            string title = null,
            string message = null,
            Action<string> callBack = null)
        {
            // LoadData runs first so that an explicit title or message overrides the model's own
            // values.
            modelView.LoadData();
            // Each Init starts a fresh list; calling Add before any Init throws because the list
            // is still null.
            CallBackList = new List<string>();
            
            if (string.IsNullOrEmpty(title) == false)
            {
                modelView.Title = title;
            }

            if (string.IsNullOrEmpty(message) == false)
            {
                modelView.Message = message;
            }

            Title = modelView.Title;
            Message = modelView.Message;
            CallBack = callBack;
            ResultIndex = -1;
        }
        public void SetCallback(Action<string> callback)
        {
            CallBack = callback;
        }
        public virtual void ResultCallbackRun()
        {
            if (CallBack != null && CallBackList != null)
            {
                // Null when no button was clicked or the index is outside the list; index 1 with
                // two entries reports the second identifier.
                CallBack(ResultIndex == -1 || ResultIndex >= CallBackList.Count
                    ? null
                    : CallBackList[ResultIndex]);
            }
        }
        public void Add(Button button, string messageId, string text,
            Action<string> clickAction = null, bool isLocalize = true)
        {
            string messageID = messageId;
            // Each button captures its own position: the first one added records 0, the second
            // records 1.
            int resultIndex = CallBackList.Count;
            CallBackList.Add(messageID);
            if (isLocalize)
            {
                // isLocalize only decides whether the label text is set; the identifier is
                // recorded either way.
                var textLayout = button.GetComponentInChildren<Text>();
                if (textLayout != null)
                {
                    textLayout.text = text;
                }
            }
            if (clickAction != null)
            {
                Action<string> clickActionLocal = clickAction;
                button.onClick.AddListener(() =>
                {
                    ResultIndex = resultIndex;
                    if (clickActionLocal != null)
                    {
                        clickActionLocal(messageID);
                    }
                    // Close runs after the click action, so the result callback follows the
                    // action.
                    Close();
                });
            }
            else
            {
                button.onClick.AddListener(() =>
                {
                    ResultIndex = resultIndex;
                    Close();
                });
            }
        }
        
        /// <summary>
        /// Behaves the same as the Button overload, for a ResourcesButton.
        /// </summary>
        public void Add(ResourcesButton button, string messageId, string text,
            Action<string> clickAction = null, bool isLocalize = true)
        {
            string messageID = messageId;
            int resultIndex = CallBackList.Count;
            CallBackList.Add(messageID);
            if (isLocalize)
            {
                var textLayout = button.GetComponentInChildren<Text>();
                if (textLayout != null)
                {
                    textLayout.text = text;
                }
            }
            if (clickAction != null)
            {
                Action<string> clickActionLocal = clickAction;
                button.onClick.AddListener(() =>
                {
                    ResultIndex = resultIndex;
                    if (clickActionLocal != null)
                    {
                        clickActionLocal(messageID);
                    }
                    Close();
                });
            }
            else
            {
                button.onClick.AddListener(() =>
                {
                    ResultIndex = resultIndex;
                    Close();
                });
            }
        }
        
        public virtual void Close()
        {
            // The result callback runs before the model destroys the GameObject.
            ResultCallbackRun();
            modelView.Close();
        }

        protected virtual void OnDestroy()
        {
            if (DialogsManager.IsInitialized)
            {
                // Runs on any destruction, including after Close, so an initialized manager hears
                // about every destroyed dialog.
                DialogsManager.Instance.OnDestroyDialog(this);
            }
        }

        /// <summary>
        /// Explicit IDialog member exposing the Unity object name.
        /// </summary>
        string IDialog.name => base.name;
    }
}
