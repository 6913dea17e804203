/*
 * Data category mapping names to TweenAnimateClip assets through a serialized string-keyed
 * dictionary; Init does nothing.
 */
using Assets.Scripts.TweenAnimatorSystem;
using Zentenex.Helper.PrefabsManager;

public class TweenClipCategory : DataCategoryBase<TweenAnimateClip>
{
    [System.Serializable]
    private class TweenAnimateClipsSerializableDictionary : SelsaVel.SerializableDictionary.SerializableDictionary<string, TweenAnimateClip>
    {
    }

    public override void Init()
    {
    }

    public override SelsaVel.SerializableDictionary.SerializableDictionary<string, TweenAnimateClip> Dictionary
    {
        // The backing dictionary is created on first access when serialization left it null.
        get { return _dic ?? (_dic = new TweenAnimateClipsSerializableDictionary()); }
    }
    [UnityEngine.SerializeField] private TweenAnimateClipsSerializableDictionary _dic;
}
