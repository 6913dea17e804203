/*
 * Holds the serialized data for one animated smile: display name, emoji and skin strings, the
 * SmileEmoji asset, a resource path and a collection item id. Other code reads these values
 * through read-only properties. Availability is set in the constructor and can later be refreshed
 * from the player's collection.
 */
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using UI.CustomComponents;
using UnityEngine;

[System.Serializable]
public class AnimateSmileModel: IMessageModel, ICollectionModel
{
    [SerializeField]
    private string _name;
    [SerializeField]
    private string _emoji;
    [SerializeField]
    private string _skin;
    [SerializeField]
    private SmileEmoji _asset;
    [SerializeField]
    private string _pathInRes;
    [SerializeField]
    private string _collectionItemId;

    public override string ToString()
    {
        // Yields "emoji_skin", the same format as the pool key built in
        // AnimationSmileView.CreateSmile.
        return $"{_emoji}_{_skin}";
    }

    public AnimateSmileModel(string name, string emoji, string skin, SmileEmoji asset, string pathInRes, string collectionItemId, bool isAvailable)
    {
        _name = name;
        _skin = skin;
        _emoji = emoji;
        _asset = asset;
        _pathInRes = pathInRes;
        _collectionItemId = collectionItemId;

        this.IsAvailable = isAvailable;
    }
    public string Name => _name;
    public string CollectionItemId => _collectionItemId;
    public string Skin => _skin;
	public string Emoji => _emoji;
	public SmileEmoji Asset => _asset;
    public string PathInRes => _pathInRes;
    public bool IsAvailable { get; private set; }

    public TypeMessage Type => TypeMessage.AnimateSmile;

    public ShowType ShowType => ShowType.Override;

    public bool UpdateAvailability()
    {
        // With no collection item id it returns false and leaves IsAvailable unchanged. Otherwise
        // the collection lookup result is both stored and returned.
        if (!string.IsNullOrEmpty(CollectionItemId))
            return this.IsAvailable = PlayerDataStorage.Collection.IsItemAvailable(CollectionItemId);
        return false;
    }
}
