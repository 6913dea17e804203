using Assets.Scripts.UI.Views.Lobby.Collections.Holders.Hats;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws the hat selected by a player over an avatar. Hats are sprites of the "hats_sprites"
/// resource category, keyed by the hat id; an empty id takes the hat off.
/// </summary>
public class HatComponent : MonoBehaviour
{
    private const string HatsCategory = "hats_sprites";

    [SerializeField] private Image _image;
    [SerializeField] private HatParametersHolder _parameters;
    [SerializeField] private HatParametersHolder.PlaceType _place;

    public string HatId { get; private set; }

    private void Awake()
    {
        if (_image == null)
            _image = GetComponentInChildren<Image>();
    }

    public void SetHat(string hatId)
    {
        HatId = hatId;
        if (_image == null)
            _image = GetComponentInChildren<Image>();
        if (_image == null)
            return;

        Sprite sprite = string.IsNullOrEmpty(hatId)
            ? null
            : ResourcesSystem.GetObject(new ElementCategory(HatsCategory, hatId)) as Sprite;

        _image.sprite = sprite;
        _image.enabled = sprite != null;

        if (sprite != null && _parameters != null)
            _parameters.InitializeImage(_place);
    }

    /// <summary>
    /// Alpha of the hat, from 0 (hidden) to 1 (opaque); the table dims it while a hand is large.
    /// </summary>
    public void SetVisible(float alpha)
    {
        if (_image == null)
            return;

        var color = _image.color;
        color.a = Mathf.Clamp01(alpha);
        _image.color = color;
    }
}
