/*
 * Loads a list of sprites by category and id into a local cache, then keeps every target Image
 * showing the sprite at index CurrentImageId. Init starts one asynchronous request per id; each
 * callback adds its sprite to the cache and counts arrivals, and the component is marked ready
 * only once every request has answered. Until then ChangeSprite does nothing, so Update's
 * per-frame call is harmless. Because of ExecuteInEditMode this also runs in the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zentenex.Modules.ResourcesSystem;
using Zentenex.Modules.ResourcesUI;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ImageCache : MonoBehaviour
{
    public bool ReloadOnEnable;

    [Header("Data")] public string Category;

    public string[] SpritesId;

    [SerializeField] private Image[] _targets;

    /// <summary>
    /// -1 means no image is selected; the float is truncated to an int index in Update.
    /// </summary>
    [SerializeField] public float CurrentImageId = -1;

    private readonly Dictionary<string, Sprite> _cache = new Dictionary<string, Sprite>();
    private bool _init;
    private bool _initBegin;
    private float _oldImages = -1;

    [ContextMenu("Reset all settings")]
    private void Reset()
    {
        _init = false;
        _oldImages = CurrentImageId = -1;
        _initBegin = false;
        Start();
    }

    private void Start()
    {
        // Skips loading if a load is already finished or in progress.
        if (!_init && !_initBegin) Init();
    }

    private void OnEnable()
    {
        // Reloads only when no load has started yet, so a pending load is never restarted.
        if (ReloadOnEnable && !_initBegin)
            Init();
    }

    private void Update()
    {
        if (CurrentImageId == -1 || _targets == null)
            return;
        // Clamps indexes past the end to the last id; any index still out of range is ignored by
        // ChangeSprite.
        if (CurrentImageId > SpritesId.Length)
            CurrentImageId = SpritesId.Length - 1;

        if (_targets.Length == 0)
            return;

        ChangeSprite((int) CurrentImageId);
    }

    private void Init()
    {
        if (_targets == null || _targets.Length == 0) return;
        if (string.IsNullOrEmpty(Category)) return;
        if (SpritesId == null || SpritesId.Length == 0) return;
        // Every id must be non-empty; otherwise nothing is requested and the cache never becomes
        // ready.
        if (SpritesId.Any(string.IsNullOrEmpty)) return;

        _initBegin = true;
        _cache.Clear();
        var current = 0;
        var end = SpritesId.Length;
        // Runs once per answered request and sets _init when the count reaches the number of ids.
        // Ids must be distinct, because Dictionary.Add throws on a duplicate key.
        Action<string, Sprite> getSprite = delegate(string key, Sprite sprite)
        {
            _cache.Add(key, sprite);
            current++;
            if (current == end) _init = true;
        };
        foreach (var id in SpritesId)
        {
            // Copies the id so that each callback stores its sprite under its own key.
            var keyCache = id;
            ResourcesSystem.GetObjByTypeAsync(new ElementCategory(Category, id), delegate(Sprite sprite)
            {
                getSprite(keyCache, sprite);
            });
        }
    }

    public void ChangeSprite(int command)
    {
        if (!_init) return;
        if (command >= 0 && command < SpritesId.Length)
        {
            _oldImages = CurrentImageId = command;
            var key = SpritesId[command];
            if (_cache.ContainsKey(key))
            {
                var sprite = _cache[key];
                foreach (var item in _targets)
                {
                    // ResourcesImage targets are given the key through UpdateValue. Other Images
                    // get the sprite directly, and only when it differs from the current one.
                    var imgRes = item as ResourcesImage;
                    if (imgRes != null) 
                        imgRes.UpdateValue(key);
                    else
                    if (item.sprite != sprite) item.sprite = sprite;
                }
            }
        }
    }
}
