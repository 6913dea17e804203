using System;
using model;

namespace Assets.Scripts.UI.Views.Chests
{
    /// <summary>
    /// An element the server has put into a zone of the table.
    /// </summary>
    public class ElementCreatedEventArgs : EventArgs
    {
        public ElementCreatedEventArgs(string zoneName, Element element)
        {
            ZoneName = zoneName;
            Element = element;
        }

        public string ZoneName { get; private set; }
        public Element Element { get; private set; }
    }
}
