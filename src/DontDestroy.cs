using System.Collections.Generic;
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    /// <summary>
    /// Keyed by object name, so any objects sharing a name count as one; the map is static and
    /// never cleared.
    /// </summary>
    private static readonly Dictionary<string, int> Links = new Dictionary<string, int>();

    void Awake()
    {
        // Если в списке ссылок не нашли, то это новый объект, его надо сохранить
        if (!Links.ContainsKey(name))
        {
            // The first object with a given name survives scene loads; later ones with that name
            // are destroyed in Awake.
            DontDestroyOnLoad(gameObject);
            Links.Add(name, gameObject.GetInstanceID());
        }
        else
        {
            // Если в списке ссылок нашли объект с данным именем и его ID не равен нашему, 
            // то объект с таким именем уже есть, текущий надо уничтожить
            if (Links[name] != gameObject.GetInstanceID())
                Destroy(gameObject);
        }
    }
}
