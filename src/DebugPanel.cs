/*
 * Hosts the debug UI: a strip of category title buttons and a content area. GetCategory returns
 * the module for a name from a static cache, or builds one: a button from a prefab under Titles,
 * plus a content object under UnActiveContents with a vertical layout and a size fitter. Show and
 * Hide switch the title strip through its CanvasGroup. ReDraw shows the scroll panel only while
 * ActioveContent has children. In non-debug builds, Init destroys the panel.
 */
using System.Collections.Generic;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;

public class DebugPanel : InstanceBase<DebugPanel>
{
    public CanvasGroup TitlesPanel;
    public RectTransform Titles;
    public ToggleGroup ToggleGroup;
    public RectTransform UnActiveContents;
    public GameObject ScrollPanel;
    public RectTransform ActioveContent;
    /// <summary>
    /// Static, so the cache outlives any one DebugPanel object. Asking again for the same name
    /// returns the first module without building anything.
    /// </summary>
    static readonly Dictionary<string, DebugCategoryModule> CategoryModules = new Dictionary<string, DebugCategoryModule>();

    public override void Init()
    {
        base.Init();
        // Outside debug builds the panel removes itself, so only debug builds keep it.
        if (!UnityEngine.Debug.isDebugBuild)
            Destroy(gameObject);
    }

    public void Start()
    {
        ReDraw();
    }

    public DebugCategoryModule GetCategory(string name)
    {
        if (CategoryModules.ContainsKey(name))
            return CategoryModules[name];

        // Builds the title button from the "ModuleBtn" prefab of the "DebugPanel_Elements"
        // resource group.
        var go = Instantiate(LocalResourcesManager.Instance.GetPrefab(new ElementCategory("DebugPanel_Elements","ModuleBtn")));
        // Passing false keeps the prefab's local layout values instead of its world position.
        go.transform.SetParent(DebugPanel.Instance.Titles,false);
        var module = go.AddComponent<DebugCategoryModule>();
        
        module.NameModule = name;
        go.GetComponentInChildren<Text>().text = name;
        go.name = name;

        var contentGameObject = new GameObject(name + "Content");
        contentGameObject.transform.SetParent(DebugPanel.Instance.UnActiveContents,false);

        var rectTransform = contentGameObject.AddComponent<RectTransform>();
        rectTransform.sizeDelta = DebugPanel.Instance.UnActiveContents.sizeDelta;
        // The pivot sits at the top center, so the content starts at the top edge and grows
        // downward as the size fitter adds height.
        rectTransform.pivot = new Vector2(0.5f,1);
        rectTransform.anchoredPosition = new Vector2(0,0);
        
        var vertical = contentGameObject.AddComponent<VerticalLayoutGroup>();
        vertical.spacing = 20;
        vertical.padding = new RectOffset(35, 0, 10, 10);
        // Content has to be set before module.Init, which comes after it.
        module.Content = contentGameObject.transform as RectTransform;
        
        var fitter =contentGameObject.AddComponent<ContentSizeFitter>();
        fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        // The module is cached before Init, so a GetCategory call with the same name made during
        // Init finds it.
        CategoryModules[name] = module;
        module.Init();
        return module;
    }

    public void Show()
    {
        TitlesPanel.alpha = 1;
        TitlesPanel.interactable = true;
        TitlesPanel.blocksRaycasts = true;
    }

    public void Hide()
    {
        // Switches off every selected category toggle, so none is still selected when the strip is
        // shown again.
        foreach (var activeToggle in ToggleGroup.ActiveToggles())
        {
            activeToggle.isOn = false;
        }
        TitlesPanel.alpha = 0;
        TitlesPanel.interactable = false;
        TitlesPanel.blocksRaycasts = false;
    }

    public void ReDraw()
    {
        // The scroll area is shown only while a category has put content into ActioveContent.
        ScrollPanel.SetActive(ActioveContent.childCount != 0);
    }

    public void DestroyDebugPanel()
    {
        Destroy(gameObject);
    }
}
