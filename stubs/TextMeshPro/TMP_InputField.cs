// Stand-in for TMPro (TextMesh Pro package): TMP_InputField; text set in code or typed through Input.inputString while focused.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    [AddComponentMenu("UI/TextMeshPro - Input Field", 11)]
    public class TMP_InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler, ICanvasElement, ILayoutElement
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Digit, Integer, Decimal, Alphanumeric, Name, Regex, EmailAddress, CustomValidator }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }
        [Serializable] public class TextSelectionEvent : UnityEvent<string, int, int> { }
        [Serializable] public class TouchScreenKeyboardEvent : UnityEvent<TouchScreenKeyboard.Status> { }

        [SerializeField] protected RectTransform m_TextViewport;
        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private InputType m_InputType = InputType.Standard;
        [SerializeField] private char m_AsteriskChar = '*';
        [SerializeField] private TouchScreenKeyboardType m_KeyboardType = TouchScreenKeyboardType.Default;
        [SerializeField] private LineType m_LineType = LineType.SingleLine;
        [SerializeField] private bool m_HideMobileInput;
        [SerializeField] private bool m_HideSoftKeyboard;
        [SerializeField] private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] private SelectionEvent m_OnDeselect = new SelectionEvent();
        [SerializeField] private TextSelectionEvent m_OnTextSelection = new TextSelectionEvent();
        [SerializeField] private TextSelectionEvent m_OnEndTextSelection = new TextSelectionEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private TouchScreenKeyboardEvent m_OnTouchScreenKeyboardStatusChanged = new TouchScreenKeyboardEvent();
        [SerializeField] private OnValidateInput m_OnValidateInput;
        [SerializeField] private Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        [SerializeField] private bool m_CustomCaretColor;
        [SerializeField] private Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        [SerializeField] [TextArea(5, 10)] protected string m_Text = string.Empty;
        [SerializeField] private float m_CaretBlinkRate = 0.85f;
        [SerializeField] private int m_CaretWidth = 1;
        [SerializeField] private bool m_ReadOnly;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] protected TMP_FontAsset m_GlobalFontAsset;
        [SerializeField] protected float m_GlobalPointSize = 14;
        [SerializeField] private bool m_ResetOnDeActivation = true;
        [SerializeField] private bool m_RestoreOriginalTextOnEscape = true;
        [SerializeField] private bool m_isRichTextEditingAllowed;
        [SerializeField] private bool m_ShouldActivateOnSelect = true;

        private bool m_AllowInput;
        private bool m_ShouldActivateNextUpdate;
        private int m_StringPosition, m_StringSelectPosition;

        protected TMP_InputField() { }

        public bool shouldHideMobileInput { get { return m_HideMobileInput; } set { m_HideMobileInput = value; } }
        public bool shouldHideSoftKeyboard { get { return m_HideSoftKeyboard; } set { m_HideSoftKeyboard = value; } }
        public bool shouldActivateOnSelect { get { return m_ShouldActivateOnSelect; } set { m_ShouldActivateOnSelect = value; } }
        public string text { get { return m_Text; } set { SetText(value); } }
        public void SetTextWithoutNotify(string input) { SetText(input, false); }
        public bool isFocused { get { return m_AllowInput; } }
        public float caretBlinkRate { get { return m_CaretBlinkRate; } set { m_CaretBlinkRate = value; } }
        public int caretWidth { get { return m_CaretWidth; } set { m_CaretWidth = value; } }
        public RectTransform textViewport { get { return m_TextViewport; } set { m_TextViewport = value; } }
        public TMP_Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
        public Color caretColor { get { return m_CustomCaretColor ? m_CaretColor : (m_TextComponent != null ? m_TextComponent.color : m_CaretColor); } set { m_CaretColor = value; } }
        public bool customCaretColor { get { return m_CustomCaretColor; } set { m_CustomCaretColor = value; } }
        public Color selectionColor { get { return m_SelectionColor; } set { m_SelectionColor = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }
        public SelectionEvent onSelect { get { return m_OnSelect; } set { m_OnSelect = value; } }
        public SelectionEvent onDeselect { get { return m_OnDeselect; } set { m_OnDeselect = value; } }
        public TextSelectionEvent onTextSelection { get { return m_OnTextSelection; } set { m_OnTextSelection = value; } }
        public TextSelectionEvent onEndTextSelection { get { return m_OnEndTextSelection; } set { m_OnEndTextSelection = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public TouchScreenKeyboardEvent onTouchScreenKeyboardStatusChanged { get { return m_OnTouchScreenKeyboardStatusChanged; } set { m_OnTouchScreenKeyboardStatusChanged = value; } }
        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit); } }
        public float pointSize { get { return m_GlobalPointSize; } set { m_GlobalPointSize = Math.Max(0, value); if (m_TextComponent != null) m_TextComponent.fontSize = m_GlobalPointSize; } }
        public TMP_FontAsset fontAsset { get { return m_GlobalFontAsset; } set { m_GlobalFontAsset = value; if (m_TextComponent != null) m_TextComponent.font = value; } }
        /// <summary>
        /// Stored only: on focus the caret goes to the end and nothing is selected, whereas TMP
        /// selects all the text when this is set.
        /// </summary>
        public bool onFocusSelectAll { get; set; }
        public bool resetOnDeActivation { get { return m_ResetOnDeActivation; } set { m_ResetOnDeActivation = value; } }
        public bool restoreOriginalTextOnEscape { get { return m_RestoreOriginalTextOnEscape; } set { m_RestoreOriginalTextOnEscape = value; } }
        public bool isRichTextEditingAllowed { get { return m_isRichTextEditingAllowed; } set { m_isRichTextEditingAllowed = value; } }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; EnforceContentType(); } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; m_ContentType = ContentType.Custom; } }
        public TouchScreenKeyboardType keyboardType { get { return m_KeyboardType; } set { m_KeyboardType = value; } }
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; m_ContentType = ContentType.Custom; } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; if (m_TextComponent != null) m_TextComponent.richText = value; } }
        public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
        public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; UpdateLabel(); } }
        /// <summary>
        /// Never becomes true in this stub, and Escape does not restore the text; TMP sets this and
        /// puts the original text back when restoreOriginalTextOnEscape is on.
        /// </summary>
        public bool wasCanceled { get; private set; }
        public int caretPosition { get { return m_StringSelectPosition; } set { stringPosition = value; } }
        public int stringPosition { get { return m_StringSelectPosition; } set { selectionStringAnchorPosition = value; selectionStringFocusPosition = value; } }
        public int selectionAnchorPosition { get { return m_StringPosition; } set { m_StringPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionFocusPosition { get { return m_StringSelectPosition; } set { m_StringSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionStringAnchorPosition { get { return m_StringPosition; } set { m_StringPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionStringFocusPosition { get { return m_StringSelectPosition; } set { m_StringSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); } }

        private void EnforceContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.Standard: m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.Autocorrected: m_InputType = InputType.AutoCorrect; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.IntegerNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Integer; break;
                case ContentType.DecimalNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Decimal; break;
                case ContentType.Alphanumeric: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                case ContentType.Name: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Name; break;
                case ContentType.EmailAddress: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.EmailAddress; break;
                case ContentType.Password: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.Pin: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.Digit; break;
            }
        }

        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                // Regex and CustomValidator let every character through here, whereas TMP checks
                // the regex pattern or calls the custom validator.
                case CharacterValidation.None: case CharacterValidation.Regex: case CharacterValidation.CustomValidator: return ch;
                case CharacterValidation.Digit: return ch >= '0' && ch <= '9' ? ch : '\0';
                case CharacterValidation.Integer: if (ch >= '0' && ch <= '9') return ch; if (ch == '-' && pos == 0 && !text.Contains("-")) return ch; return '\0';
                case CharacterValidation.Decimal:
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
                    if ((ch == '.' || ch == ',') && !text.Contains(".") && !text.Contains(",")) return ch;
                    return '\0';
                case CharacterValidation.Alphanumeric: return char.IsLetterOrDigit(ch) && ch < 128 ? ch : '\0';
                case CharacterValidation.Name:
                    if (char.IsLetter(ch)) return (pos == 0 || text[pos - 1] == ' ') ? char.ToUpper(ch) : char.ToLower(ch);
                    if (ch == '\'' || ch == ' ' || ch == '-') return pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'' && text[pos - 1] != '-' ? ch : '\0';
                    return '\0';
                case CharacterValidation.EmailAddress:
                    if (char.IsLetterOrDigit(ch) && ch < 128) return ch;
                    if (ch == '@') return text.IndexOf('@') == -1 ? ch : '\0';
                    if ("!#$%&'*+-/=?^_`{|}~.".IndexOf(ch) != -1) return (ch == '.' && pos > 0 && text[pos - 1] == '.') ? '\0' : ch;
                    return '\0';
            }
            return ch;
        }

        private void SetText(string value, bool sendCallback = true)
        {
            if (text == value) return;
            if (value == null) value = "";
            value = value.Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (m_CharacterValidation != CharacterValidation.None)
            {
                string original = value;
                value = "";
                for (int i = 0; i < original.Length; ++i)
                {
                    char c = Validate(value, value.Length, original[i]);
                    if (c != 0) value += c;
                }
            }
            m_Text = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
            m_StringPosition = Mathf.Clamp(m_StringPosition, 0, m_Text.Length);
            m_StringSelectPosition = Mathf.Clamp(m_StringSelectPosition, 0, m_Text.Length);
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        protected void UpdateLabel()
        {
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            if (m_TextComponent == null) return;
            m_TextComponent.text = m_InputType == InputType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
        }
        public void ForceLabelUpdate() { UpdateLabel(); }

        protected override void OnEnable() { base.OnEnable(); if (m_Text == null) m_Text = string.Empty; UpdateLabel(); }
        protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }

        public void ActivateInputField()
        {
            if (m_TextComponent == null || !isActiveAndEnabled) return;
            if (isFocused) return;
            m_ShouldActivateNextUpdate = true;
        }

        /// <summary>
        /// No touch screen keyboard opens here, so keyboardType, shouldHideMobileInput and
        /// shouldHideSoftKeyboard have no effect; TMP opens the keyboard on mobile platforms.
        /// </summary>
        private void ActivateInputFieldInternal()
        {
            if (EventSystem.current == null) return;
            if (EventSystem.current.currentSelectedGameObject != gameObject) EventSystem.current.SetSelectedGameObject(gameObject);
            m_AllowInput = true;
            wasCanceled = false;
            stringPosition = m_Text.Length;
            UpdateLabel();
        }

        /// <summary>
        /// clearSelection is ignored in this stub; TMP uses it to drop the text selection.
        /// </summary>
        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            SendOnEndEdit();
        }

        protected void SendOnEndEdit() { m_OnEndEdit.Invoke(m_Text); }
        protected void SendOnSubmit() { m_OnSubmit.Invoke(m_Text); }
        protected void SendOnFocus() { m_OnSelect.Invoke(m_Text); }
        protected void SendOnFocusLost() { m_OnDeselect.Invoke(m_Text); }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); SendOnFocus(); if (shouldActivateOnSelect) ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); SendOnFocusLost(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button != PointerEventData.InputButton.Left) return; ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (!IsActive() || !IsInteractable()) return; if (!isFocused) m_ShouldActivateNextUpdate = true; SendOnSubmit(); }
        public virtual void OnUpdateSelected(BaseEventData eventData) { if (isFocused) eventData.Use(); }
        /// <summary>
        /// These drag handlers do nothing, so text cannot be selected by dragging as it can in TMP.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        /// <summary>
        /// Characters are only appended at the end and backspace removes the last one, whatever the
        /// caret or selection. onTextSelection, onEndTextSelection and
        /// onTouchScreenKeyboardStatusChanged are never invoked. TMP edits at the caret and
        /// replaces the selected text.
        /// </summary>
        internal void ProcessTyped(string typed)
        {
            if (!m_AllowInput || m_ReadOnly || string.IsNullOrEmpty(typed)) return;
            string value = m_Text;
            foreach (char ch in typed)
            {
                if (ch == '\b') { if (value.Length > 0) value = value.Substring(0, value.Length - 1); continue; }
                if ((ch == '\n' || ch == '\r') && m_LineType != LineType.MultiLineNewline)
                {
                    SetText(value);
                    SendOnSubmit();
                    DeactivateInputField();
                    if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) EventSystem.current.SetSelectedGameObject(null);
                    return;
                }
                if (characterLimit > 0 && value.Length >= characterLimit) continue;
                char c = m_OnValidateInput != null ? m_OnValidateInput(value, value.Length, ch) : Validate(value, value.Length, ch);
                if (c != 0) value += c;
            }
            SetText(value);
        }

        /// <summary>
        /// Typing is read from Input.inputString once a frame here, whereas TMP processes keyboard
        /// events in OnUpdateSelected.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (m_ShouldActivateNextUpdate)
            {
                if (!isFocused) { ActivateInputFieldInternal(); m_ShouldActivateNextUpdate = false; return; }
                m_ShouldActivateNextUpdate = false;
            }
            if (isFocused) ProcessTyped(Input.inputString);
        }

        /// <summary>
        /// These canvas callbacks do nothing, so no caret or selection highlight is drawn.
        /// caretColor, selectionColor, caretWidth and caretBlinkRate have no visible effect, unlike
        /// in TMP.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        public virtual float preferredWidth { get { return m_TextComponent == null ? 0 : m_TextComponent.preferredWidth; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredHeight { get { return m_TextComponent == null ? 0 : m_TextComponent.preferredHeight; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 1; } }
    }
}
