using System.Collections.Generic;

namespace UINavigator.Core.NavigationMap
{
    /// <summary>
    /// Turns the text of a navigation map into its nodes, keyed by view map name.
    /// </summary>
    public interface INavigationMapParser
    {
        Dictionary<string, NavigationMapNode> Parse(string map);
    }
}
