/*
 * Wraps either a legacy UI Text or a TextMeshProUGUI behind one API. The constructor fixes which
 * one through _selectComponentType, and every property and method switches on that tag to forward
 * to the matching component. GetComponent builds a wrapper from whichever text component a
 * GameObject carries. CloneSettigns copies styling between two wrappers of the same kind.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace UI.Extensions.Adapters
{

    public class NotSerializedTextComponent
    {
        #region Private fields

        private Text _text;
        private TextMeshProUGUI _textMeshProUgui;

        private enum ComponentType : byte
        {
            Null,
            Text,
            TextMeshProUGUI
        }
        /// <summary>
        /// Set by the constructor. Under a Null tag the members below return false or null, or do
        /// nothing.
        /// </summary>
        private ComponentType _selectComponentType = ComponentType.Null;

        #endregion


        #region Public fields

        /// <summary>
        /// Reads and sets the wrapped component's enabled flag; the GameObject's active state is
        /// not touched.
        /// </summary>
        public bool Enable
        {
            get
            {
                switch (_selectComponentType)
                {
                    case ComponentType.Text:
                        return _text.enabled;
                    case ComponentType.TextMeshProUGUI:
                        return _textMeshProUgui.enabled;
                }
                return false;
            }
            set
            {
                switch (_selectComponentType)
                {
                    case ComponentType.Text:
                        _text.enabled = value;
                        break;
                    case ComponentType.TextMeshProUGUI:
                        _textMeshProUgui.enabled = value;
                        break;
                }
            }
        }

        public string Text
        {
            get
            {
                switch (_selectComponentType)
                {
                    case ComponentType.Text:
                        return _text.text;
                    case ComponentType.TextMeshProUGUI:
                        return _textMeshProUgui.text;
                    default:
                        return null;
                }
            }
            set
            {
                switch (_selectComponentType)
                {
                    case ComponentType.Text:
                        _text.text = value;
                        break;
                    case ComponentType.TextMeshProUGUI:
                        _textMeshProUgui.text = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Unity's overloaded equality treats a destroyed component as null, so this turns false
        /// once the wrapped component is destroyed, not only when null was passed in.
        /// </summary>
        public bool IsValid
        {
            get
            {
                switch (_selectComponentType)
                {
                    case ComponentType.Text:
                        return _text != null && !_text.Equals(null);
                    case ComponentType.TextMeshProUGUI:
                        return _textMeshProUgui != null && !_textMeshProUgui.Equals(null);
                    default:
                        return false;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Callers must pass a live component: the tag is set regardless of the argument, and
        /// IsValid reports false for a null one.
        /// </summary>
        public NotSerializedTextComponent(Text text)
        {
            _text = text;
            _selectComponentType = ComponentType.Text;
        }

        public NotSerializedTextComponent(TextMeshProUGUI text)
        {
            _textMeshProUgui = text;
            _selectComponentType = ComponentType.TextMeshProUGUI;
        }

        /// <summary>
        /// Text is checked before TextMeshProUGUI, so a GameObject carrying both yields a Text
        /// wrapper. With neither, it returns null rather than an empty wrapper.
        /// </summary>
        public static NotSerializedTextComponent GetComponent(GameObject gameObject)
        {
            var uiText = gameObject.GetComponent<Text>();
            if (uiText != null)
                return new NotSerializedTextComponent(uiText);
            var tmText = gameObject.GetComponent<TextMeshProUGUI>();
            if (tmText != null)
                return new NotSerializedTextComponent(tmText);
            return null;
        }

        /// <summary>
        /// Forwards to the component's dirty-layout callback list. Pair each call with
        /// UnregisterDirtyLayoutCallback using the same delegate so the component stops invoking
        /// it.
        /// </summary>
        public void RegisterDirtyLayoutCallback(UnityAction action)
        {
            switch (_selectComponentType)
            {
                case ComponentType.Text:
                    _text.RegisterDirtyLayoutCallback(action);
                    break;
                case ComponentType.TextMeshProUGUI:
                    _textMeshProUgui.RegisterDirtyLayoutCallback(action);
                    break; 
            }
        }
        public void UnregisterDirtyLayoutCallback(UnityAction action)
        {
            switch (_selectComponentType)
            {
                case ComponentType.Text:
                    _text.UnregisterDirtyLayoutCallback(action);
                    break;
                case ComponentType.TextMeshProUGUI:
                    _textMeshProUgui.UnregisterDirtyLayoutCallback(action);
                    break;
            }
        }

        /// <summary>
        /// Returns the Type of the wrapped component, or null under the Null tag.
        /// </summary>
        public Type GetTypeComponent()
        {
            switch (_selectComponentType)
            {
                case ComponentType.Text:
                    return typeof(Text);
                case ComponentType.TextMeshProUGUI:
                    return typeof(TextMeshProUGUI);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Copies only when both wrappers hold the same kind; mixing Text and TextMeshProUGUI
        /// returns with nothing changed. Only the listed style properties are copied, not the text
        /// content or enabled state.
        /// </summary>
        public void CloneSettigns(NotSerializedTextComponent original)
        {
            if (original._selectComponentType != _selectComponentType) return;
            switch (_selectComponentType)
            {
                case ComponentType.Text:
                {
                    #region Text
                    // Both wrappers must hold live components, since each line reads straight from
                    // the original's component and writes to this one.
                    _text.font = original._text.font;
                    _text.alignment = original._text.alignment;
                    _text.resizeTextForBestFit = original._text.resizeTextForBestFit;
                    _text.raycastTarget = original._text.raycastTarget;
                    _text.fontSize = original._text.fontSize;
                    _text.alignByGeometry = original._text.alignByGeometry;
                    _text.supportRichText = original._text.supportRichText;
                    _text.lineSpacing = original._text.lineSpacing;
                    _text.resizeTextMinSize = original._text.resizeTextMinSize;
                    _text.resizeTextMaxSize = original._text.resizeTextMaxSize;
                    _text.resizeTextForBestFit = original._text.resizeTextForBestFit;
                    _text.color = original._text.color;
                    _text.fontStyle = original._text.fontStyle;
                    #endregion
                    break;
                }
                case ComponentType.TextMeshProUGUI:
                {
                    #region TextMeshProUGUI
                    _textMeshProUgui.font = original._textMeshProUgui.font;
                    _textMeshProUgui.alignment = original._textMeshProUgui.alignment;
                    _textMeshProUgui.autoSizeTextContainer = original._textMeshProUgui.autoSizeTextContainer;
                    _textMeshProUgui.alpha = original._textMeshProUgui.alpha;
                    _textMeshProUgui.characterSpacing = original._textMeshProUgui.characterSpacing;
                    _textMeshProUgui.enableWordWrapping = original._textMeshProUgui.enableWordWrapping;
                    _textMeshProUgui.wordWrappingRatios = original._textMeshProUgui.wordWrappingRatios;
                    _textMeshProUgui.enableKerning = original._textMeshProUgui.enableKerning;
                    _textMeshProUgui.faceColor = original._textMeshProUgui.faceColor;
                    _textMeshProUgui.fontSize = original._textMeshProUgui.fontSize;
                    #endregion
                    break;
                }
                default:
                    return;
            }

        }
        #endregion


    }
}
