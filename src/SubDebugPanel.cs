/*
 * Debug category module that lays out its Content either as a horizontal row or as a vertical
 * column. AddGroup adds a ContentSizeFitter and the matching layout group to Content, sets the
 * given padding and a spacing of 5, and sets isCreate.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubDebugPanel : DebugCategoryModule
{
    public enum TypePanel{
        Vertical,
        Horisontal
    }

    /// <summary>
    /// Becomes true after the first AddGroup call and never goes back to false.
    /// </summary>
    public bool isCreate { get; private set; }

    public void AddGroup(TypePanel type, RectOffset setting)
    {
        HorizontalOrVerticalLayoutGroup component;

        var fitter = Content.gameObject.AddComponent<ContentSizeFitter>();
        
        if (type == TypePanel.Horisontal)
        {
            component = Content.gameObject.AddComponent<HorizontalLayoutGroup>();
            // Children keep their preferred widths instead of stretching, and the fitter sizes the
            // row's width to fit them.
            component.childForceExpandWidth = false;
            fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            
        }
        else
        {
            component = Content.gameObject.AddComponent<VerticalLayoutGroup>();
            // Children keep their preferred heights, and the fitter below sizes the column's
            // height to fit them.
            component.childForceExpandHeight = false;
            
            // Also stacks the panel's own children vertically, without forcing them to expand in
            // height.
            var parentComponent = gameObject.AddComponent<VerticalLayoutGroup>();
            parentComponent.childForceExpandHeight = false;
            
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }


        component.padding = setting;
        component.spacing = 5;
        isCreate = true;
    }
}
