/*
 * Holds an ordered, observable list of console elements. A back button comes first unless canBack
 * is false. Activate registers every element and Deactivate unregisters them. Any later change to
 * the list calls SetDirty, which registers everything again only when this menu is the one shown.
 */
using Helpers.LunarDebugHelper.Elements;
using SelsaVel.ObservableCollection;

namespace Helpers.LunarDebugHelper
{
    public class LunarMenu
    {
        public readonly string Id;
        public readonly ObservableCollection<LunarElement> Elements;

        public LunarMenu(string id, bool canBack = true, LunarElement[] elements = null)
        {
            Id = id;
            Elements = new ObservableCollection<LunarElement>();

            if (canBack)
            {
                // Added before the given elements, so the back entry leads the list.
                Elements.Add(new LunarButton("back", "<- Назад", LunarNavigator.Back));
            }

            if (elements != null)
            {
                foreach (LunarElement element in elements)
                {
                    Elements.Add(element);
                }
            }

            // Subscribed after the initial adds, so building the menu does not trigger SetDirty.
            Elements.CollectionChanged += (sender, args) => { SetDirty(); };
        }


        public void SetDirty()
        {
            // A menu that is not shown has nothing registered, so there is nothing to refresh.
            if (!LunarNavigator.IsCurrentMenu(Id))
            {
                return;
            }

            // Unregistering first removes old entries, including label titles built from old
            // values, before the current ones are added.
            Deactivate();
            Activate();
        }

        public void Activate()
        {
            foreach (LunarElement element in Elements)
            {
                element.Register();
            }
        }

        public void Deactivate()
        {
            foreach (LunarElement element in Elements)
            {
                element.Unregister();
            }
        }


    }
}
