/*
 * Event data for an element moving between zones: the element, the names of the source and target
 * zones, and an author string. The constructor sets all four, and read-only properties expose them
 * through private getter methods.
 */
using logic;
using model;

namespace gameLogic.eventArgs
{
	/// <summary>
	/// Because the class is sealed, its protected fields can only be reached from inside it.
	/// </summary>
	public sealed class ElementMovedEventArgs : EventArgs
	{
		protected Element _element;
		protected string _zoneFrom;
		protected string _zoneTo;
		protected string _author;

        public ElementMovedEventArgs(string zoneFrom, string zoneTo, Element element, string author)
        {
            _element = element;
            _zoneFrom = zoneFrom;
            _zoneTo = zoneTo;
            _author = author;
        }
		public Element Element
		{
			get { return _get_Element(); }
		}

		public string ZoneFrom
		{
			get { return _get_ZoneFrom(); }
		}

		public string ZoneTo
		{
			get { return _get_ZoneTo(); }
		}

		public string Author
		{
			get { return _get_Author(); }
		}

		private Element _get_Element()
		{
			return this._element;
		}

		private string _get_ZoneFrom()
		{
			return this._zoneFrom;
		}

		private string _get_ZoneTo()
		{
			return this._zoneTo;
		}

		private string _get_Author()
		{
			return this._author;
		}
	}
}
