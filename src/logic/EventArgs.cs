/*
 * Empty is redeclared so that logic.EventArgs.Empty has this type rather than System.EventArgs.
 */
namespace logic
{
    public class EventArgs : System.EventArgs
    {
        public EventArgs() { }
        public new static readonly EventArgs Empty = new EventArgs();
    }
}
