/*
 * Creates a UIViewPool or merges into a given target pool.
 */
namespace Assets.Scripts.UI.Views.UIPool
{
    public interface IUIViewPoolConstructor
    {
        UIViewPool CreatePoolConstructor();
        void Merge(UIViewPool target);
    }
}
