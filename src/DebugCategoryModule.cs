/*
 * A debug-panel category that is itself a toggle row. Selecting it moves its Content into the
 * panel's active container. It also creates, caches and reuses named element rows under Content.
 * Init fetches the shared DebugPanel and runs Create once, and the element dictionaries exist only
 * after Awake has run. Each element is keyed by name and built from the DebugPanel_Elements
 * resource category, using its type name. Update actions registered against a name run every frame
 * while the category is selected.
 */
using Assets.Scripts.SelsaVel.DebugTools.CustomElements;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesSystem;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DebugCategoryModule : DebugCategoryElement
{
    public string NameModule;
    public RectTransform Content;

    private DebugPanel _parant;
    private Dictionary<string, DebugCategoryElement> _elements;
    private Dictionary<string, ActionElements> _elementsAction;
    /// <summary>
    /// Static, so the queued removals are shared by every instance; each Update runs whatever is
    /// queued and then clears it.
    /// </summary>
    private static event Action removeElementsQuery;

    private bool _isCreated;
    private bool active;

    /// <summary>
    /// Pairs an element with a per-frame action and the object that registered it; the pair is only
    /// invoked while isValid holds.
    /// </summary>
    struct ActionElements
    {
        private readonly DebugCategoryElement _element;
        private readonly Action<DebugCategoryElement> _action;
        readonly object _parant;

        public ActionElements(object parant, DebugCategoryElement element, Action<DebugCategoryElement> action)
        {
            _parant = parant;
            _element = element;
            _action = action;
        }

        public bool isValid()
        {
            // A destroyed Unity object compares equal to null through its overloaded operator even
            // though the C# reference is still set, so both checks are needed to drop
            // registrations whose owner was destroyed.
            return _parant != null && !(_parant is UnityEngine.Object unityParant && unityParant == null)
                && _element != null && _action != null;
        }

        public void Invoke()
        {
            _action.Invoke(_element);
        }
    }

    protected virtual void Awake()
    {
        _elements = new Dictionary<string, DebugCategoryElement>();
        _elementsAction = new Dictionary<string, ActionElements>();
    }

    public void Init()
    {
        _parant = InstanceBase<DebugPanel>.Instance;
        // Create runs once per instance, so calling Init again only refreshes the panel reference.
        if (!_isCreated)
            Create();
    }

    public virtual void Create()
    {
        var toggle = GetComponent<Toggle>();
        // Joining the panel's ToggleGroup lets the group switch between categories, and each
        // change of this toggle is routed to OnSelectCategory.
        toggle.group = _parant.ToggleGroup;
        toggle.onValueChanged.AddListener(new UnityAction<bool>(OnSelectCategory));
         _isCreated = true;
    }

    public virtual void Update()
    {
        // Registered update actions only run while this category is selected.
        if (!active)
            return;
        foreach (var element in _elementsAction)
        {
            if (element.Value.isValid())
                element.Value.Invoke();
            else
            {
                var key = element.Key;
                // Entries whose owner, element or action is gone are removed after the loop,
                // because a Dictionary can't be changed while it is enumerated; the key is copied
                // to a local for the lambda.
                removeElementsQuery += () => { _elementsAction.Remove(key); };
            }
        }
        if (removeElementsQuery != null)
        {
            removeElementsQuery();
            removeElementsQuery = null;
        }
    }

    private void RegistreElementUpdate<T>(object parant, string nameField, Action<DebugCategoryElement> action) where T : DebugCategoryElement
    {
        // Dictionary.Add throws if the same name is registered twice, even though GetElement would
        // reuse the existing element.
        _elementsAction.Add(nameField,
            new ActionElements(parant, GetElement<T>(nameField), action));
    }

    public virtual T GetElement<T>(string nameField) where T : DebugCategoryElement
    {
        // The first request for a name instantiates the prefab named after T, parents it under
        // Content without keeping its world position, and names both the GameObject and its label
        // after nameField.
        if (!_elements.ContainsKey(nameField))
        {
            object element = ResourcesSystem.GetObject(new ElementCategory("DebugPanel_Elements", typeof(T).Name));
            var go = Instantiate((GameObject)element);
            go.name = nameField;
            go.transform.SetParent(Content, false);
            _elements.Add(nameField, go.GetComponent<T>());
            _elements[nameField].SetName(nameField);
            _elements[nameField].Init(this);
          
        }

        // Later requests reuse the cached element. The cast throws if the name was first created
        // with another type, and a hidden element is shown again.
        T elements =(T) _elements[nameField];
        if (!elements.gameObject.activeSelf)
            elements.gameObject.SetActive(true);
        
        return elements;
    }

    void OnSelectCategory(bool select)
    {
        // Reparenting Content between the panel's two containers is what shows or hides this
        // category's elements.
        Content.SetParent(select ? _parant.ActioveContent : _parant.UnActiveContents, false);
        _parant.ReDraw();
        active = (select);
    }

    public void TryDestroy(string nameElement)
    {
        if (_elements.ContainsKey(nameElement))
        {
            var element = _elements[nameElement];
            _elements.Remove(nameElement);
            // Only the cached entry is removed; an update action registered under the same name
            // stays until Update finds its element destroyed.
            GameObject.Destroy(element.gameObject);
        }
    }

    public void Destroy(DebugCategoryElement element)
    {
        // The lookup uses the GameObject name, which GetElement set to the element's key.
        TryDestroy(element.name);
    }

    public bool IsCreated(string nameElement)
    {
        return _elements.ContainsKey(nameElement);
    }

    internal void AddElementButton(string nameElement, UnityAction action)
    {
        GetElement<DebugElementButton>(nameElement).SetValue(action);
    }

    internal DebugElementField GetLabel(string nameElement)
    {
        return GetElement<DebugElementField>(nameElement);
    }

    internal void RegistreLabelUpdate(object parant, string nameElement, Func<string> action)
    {
        RegistreElementUpdate<DebugElementField>(parant, nameElement, (element) => { 
            ((DebugElementField)element).SetValue(action()); 
        });
    }

    internal void AddInputFild(string nameElement, string nameButton, string defValue, Action<string> action)
    {
        GetElement<DebugElementInputField>(nameElement).SetValue(defValue, nameButton, action);
    }

    internal SubDebugPanel GetSubPanel(string nameElement, SubDebugPanel.TypePanel type, RectOffset offset)
    {
        var panel = GetElement<SubDebugPanel>(nameElement);
        // AddGroup is skipped when the panel reports isCreate, so a reused sub-panel keeps its
        // existing group.
        if (!panel.isCreate)
            panel.AddGroup(type, offset);

        return panel;
    }

    internal void AddCheckField(string nameElement,bool defValue, Action<bool> checkAction)
    {
        var box = GetElement<DebugElementCheck>(nameElement);
        // Calling this again with an existing name re-initialises the check box with defValue and
        // replaces its callback.
        box.Init(defValue);
        box.OnCheckChange = checkAction;
    }

    internal void AddLabel(string header, string text)
    {
        var field = GetElement<DebugElementField>(header);
        field.SetValue(text);
    }
}
