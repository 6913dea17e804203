using System;
using System.Collections.Generic;
using UINavigator.Core.NavigationMap;
using UINavigator.Core.UIViewComponents;

namespace UINavigator.Core.NavigateCommands
{
    /// <summary>
    /// Makes the show and hide commands from the attached navigation map; null means there is no
    /// command for the request.
    /// </summary>
    public interface INavigateCommandFactory
    {
        void AttachNavigationMap(Dictionary<string, NavigationMapNode> map);

        INavigateCommand GetShowNavigateCommand(UIView view, IEnumerable<UIView> views, Action<UIView> completed);

        INavigateCommand GetHideNavigateCommand(string viewMapName, IEnumerable<UIView> views, Action<UIView> completed);
    }
}
