/*
 * Waits for one click on its object. Init saves the current tag and sets it to WaitClick. A click
 * restores the tag, raises Clicked, forwards the event to child click handlers and then removes
 * this component.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

public class PointerClickListener : MonoBehaviour, IPointerClickHandler
{
    private string oldTag = string.Empty;

    public event Action Clicked;
    
    public bool IsDown { get; set; }

    internal void Init()
    {
        oldTag = gameObject.tag;
        gameObject.tag = "WaitClick";
    }

    #region IPointerClickHandler implementation
    /// <summary>
    /// The down and up pair also restores the tag and raises Clicked when a press is released over
    /// the object; leaving the object cancels the press.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        IsDown = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (IsDown)
        {
            IsDown = false;
            gameObject.tag = oldTag;
            if (Clicked != null) Clicked();
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        IsDown = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        gameObject.tag = oldTag;
        if (Clicked != null) Clicked();

        // Includes inactive children, so handlers on disabled objects also receive the click.
        var components = GetComponentsInChildren(typeof(IPointerClickHandler), true);
        if (components != null)
        {
            foreach (var component in components)
            {
                // Skips handlers on this same object, this listener included, so the event is not
                // sent back to itself.
                if (component.gameObject != gameObject)
                    (component as IPointerClickHandler).OnPointerClick(eventData);
            }
        }

        // Removing the component ends listening; later clicks need a new listener and another
        // Init.
        Destroy(this);
    }
    #endregion
}
