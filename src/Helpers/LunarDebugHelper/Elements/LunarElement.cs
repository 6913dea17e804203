/*
 * Base for console menu entries, each with an id and a Register/Unregister pair. LunarMenu calls
 * Register on activation and Unregister on deactivation.
 */
namespace Helpers.LunarDebugHelper.Elements
{
    public abstract class LunarElement
    {
        public readonly string Id;

        public abstract void Register();

        public abstract void Unregister();

        protected LunarElement(string id)
        {
            Id = id;
        }
    }
}
