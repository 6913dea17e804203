/*
 * Holds one player's game and ladder data (identity, a role list, three string-to-string maps, a
 * state string, a timer, counters and flags) and exposes it both through typed C# properties and
 * through the Haxe runtime's reflection hooks. Each public property forwards to a private
 * _get_/_set_ method over one backing field. The reflection overrides switch on a field-name hash
 * and send each case either to a property or straight to a backing field. Clone builds a new
 * Player from this one and Update overwrites this one from another; both rebuild the four
 * collections, so afterwards the two objects hold separate containers. Equals compares only Id and
 * Name.
 */
using System;
using haxe.root;

namespace model
{
	/// <summary>
	/// Derives from HxObject, and each reflection override here hands any hash it does not match to
	/// the base implementation. A field added to this class is handled by these switches only once
	/// it has its own cases in them and its name in __hx_getFields.
	/// </summary>
	public sealed class Player : haxe.lang.HxObject
	{
		/// <summary>
		/// _id and _name are set by the constructor and have read-only properties. Apart from the
		/// constructor, only the reflection setter can change them, and Equals compares exactly
		/// these two.
		/// </summary>
		protected string _id;
		protected string _name;
		/// <summary>
		/// The constructor creates Roles and the three maps below empty, and their properties hand
		/// them out by reference. Callers therefore add or remove entries on this player directly,
		/// not on a copy.
		/// </summary>
		protected global::logic.List<string> _roles;
		protected global::logic.Dictionary<string, string> _zones;
		protected global::logic.Dictionary<string, string> _avatars;
		protected global::logic.Dictionary<string, string> _selectedItems;
		/// <summary>
		/// Starts null and is matched against StateType constants by _get_IsEnded; any other value
		/// counts as not ended.
		/// </summary>
		protected string _state;
		/// <summary>
		/// The only double-valued field, so the numeric reflection paths pass it through without an
		/// int cast.
		/// </summary>
		protected double _timeLeft;
		protected string _gameId;
		/// <summary>
		/// Kept apart from State: this is a plain stored flag, while IsEnded is recomputed from
		/// _state on each read, so the two can disagree.
		/// </summary>
		protected bool _isEndedInCurrentRound;
		/// <summary>
		/// The counters from here down start at zero, by explicit assignment or by default, except
		/// _ladderRank, which the constructor sets to 100.
		/// </summary>
		protected int _turnsMissed;
		protected int _level;
		protected int _ladderLeagueIndex;
		protected int _ladderRank;
		protected int _maxLosesInRow;
		protected int _losesInRow;
		protected int _roomIndex;
		protected bool _wasTrumpInLastDeal;
		
		
		/// <summary>
		/// Leaves every field at its default, so the four collections are null and _ladderRank is 0
		/// instead of 100. An instance made this way needs its fields filled, for example through
		/// __hx_setField, before Roles or Zones are iterated or Clone or Update run on it.
		/// </summary>
		public Player(haxe.lang.EmptyObject empty)
		{
		}
		
		
		/// <summary>
		/// Delegates to the static initializer, so the same setup can also run on an instance that
		/// already exists.
		/// </summary>
		public Player(string id, string name)
		{
			Player.__hx_ctor_model_Player(this, id, name);
		}
		
		
		/// <summary>
		/// Stores id and name as given, with no null or empty check, creates empty containers and
		/// sets the counters. _state, _gameId, _timeLeft, _level, _roomIndex and both flags keep
		/// their default values (null, 0 or false).
		/// </summary>
		public static void __hx_ctor_model_Player(Player __hx_this, string id, string name)
		{
			__hx_this._id = id;
			__hx_this._name = name;
			__hx_this._roles = new global::logic.List<string>();
			__hx_this._zones = new global::logic.Dictionary<string, string>();
			__hx_this._avatars = new global::logic.Dictionary<string, string>();
			__hx_this._selectedItems = new global::logic.Dictionary<string, string>();
			__hx_this._turnsMissed = 0;
			__hx_this._ladderLeagueIndex = 0;
			__hx_this._ladderRank = 100;
			__hx_this._losesInRow = 0;
			__hx_this._maxLosesInRow = 0;
		}
		
		
		#pragma warning disable 109
		public bool WasTrumpInLastDeal
		{
			get
			{
				return this._get_WasTrumpInLastDeal();
			}
			set
			{
				this._set_WasTrumpInLastDeal(value);
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		public int RoomIndex
		{
			get
			{
				return this._get_RoomIndex();
			}
			set
			{
				this._set_RoomIndex(value);
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		/// <summary>
		/// Nothing links LosesInRow and MaxLosesInRow: each setter stores its value as given, so
		/// keeping the maximum current is up to the caller.
		/// </summary>
		public int LosesInRow
		{
			get
			{
				return this._get_LosesInRow();
			}
			set
			{
				this._set_LosesInRow(value);
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		public int MaxLosesInRow
		{
			get
			{
				return this._get_MaxLosesInRow();
			}
			set
			{
				this._set_MaxLosesInRow(value);
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		/// <summary>
		/// Starts at 100 from the constructor; the setter accepts any int, negatives included.
		/// </summary>
		public int LadderRank
		{
			get
			{
				return this._get_LadderRank();
			}
			set
			{
				this._set_LadderRank(value);
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		public int LadderLeagueIndex
		{
			get
			{
				return this._get_LadderLeagueIndex();
			}
			set
			{
				this._set_LadderLeagueIndex(value);
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		public int Level
		{
			get
			{
				return this._get_Level();
			}
			set
			{
				this._set_Level(value);
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		public int TurnsMissed
		{
			get
			{
				return this._get_TurnsMissed();
			}
			set
			{
				this._set_TurnsMissed(value);
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		public bool IsEndedInCurrentRound
		{
			get
			{
				return this._get_IsEndedInCurrentRound();
			}
			set
			{
				this._set_IsEndedInCurrentRound(value);
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		/// <summary>
		/// Getter only: the dictionary object can't be replaced through this property, but its
		/// entries can be changed in place.
		/// </summary>
		public global::logic.Dictionary<string, string> SelectedItems
		{
			get
			{
				return this._get_SelectedItems();
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		public global::logic.Dictionary<string, string> Avatars
		{
			get
			{
				return this._get_Avatars();
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		/// <summary>
		/// Derived, not stored: it is recomputed from State on every read, so it changes as soon as
		/// State is set.
		/// </summary>
		public bool IsEnded
		{
			get
			{
				return this._get_IsEnded();
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		public string GameId
		{
			get
			{
				return this._get_GameId();
			}
			set
			{
				this._set_GameId(value);
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		public double TimeLeft
		{
			get
			{
				return this._get_TimeLeft();
			}
			set
			{
				this._set_TimeLeft(value);
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		public global::logic.Dictionary<string, string> Zones
		{
			get
			{
				return this._get_Zones();
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		public global::logic.List<string> Roles
		{
			get
			{
				return this._get_Roles();
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		/// <summary>
		/// A free-form string: no check ties it to StateType values, though IsEnded reacts to only
		/// three of them.
		/// </summary>
		public string State
		{
			get
			{
				return this._get_State();
			}
			set
			{
				this._set_State(value);
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		public string Name
		{
			get
			{
				return this._get_Name();
			}
		}
		#pragma warning restore 109
		
		
		#pragma warning disable 109
		/// <summary>
		/// Read-only after construction except through reflection; together with Name it is the
		/// identity that Equals compares.
		/// </summary>
		public string Id
		{
			get
			{
				return this._get_Id();
			}
		}
		#pragma warning restore 109
		
		
		private string _get_Id()
		{
			return this._id;
		}
		
		
		private string _get_Name()
		{
			return this._name;
		}
		
		
		private string _get_State()
		{
			return this._state;
		}
		
		
		/// <summary>
		/// Returns the value just stored, which is what the C# assignment expression yields; the
		/// property setter ignores it. Each _set_ method below has this shape.
		/// </summary>
		private string _set_State(string value)
		{
			return this._state = value;
		}
		
		
		private global::logic.List<string> _get_Roles()
		{
			return this._roles;
		}
		
		
		private global::logic.Dictionary<string, string> _get_Zones()
		{
			return this._zones;
		}
		
		
		private double _get_TimeLeft()
		{
			return this._timeLeft;
		}
		
		
		private double _set_TimeLeft(double value)
		{
			return this._timeLeft = value;
		}
		
		
		private string _get_GameId()
		{
			return this._gameId;
		}
		
		
		private string _set_GameId(string value)
		{
			return this._gameId = value;
		}
		
		
		/// <summary>
		/// Tests _state against StateType.Ended, then Disconnected, then Leave, using
		/// object.Equals. A state of Leave fails the first two tests, enters the if, and returns
		/// true from the third comparison. Any state matching none of the three returns false from
		/// that same line.
		/// </summary>
		private bool _get_IsEnded()
		{
			if (!object.Equals(this._state, global::model.StateType.Ended) && !object.Equals(this._state, global::model.StateType.Disconnected))
			{
				return object.Equals(this._state, global::model.StateType.Leave);
			}
			return true;
		}
		
		
		private global::logic.Dictionary<string, string> _get_Avatars()
		{
			return this._avatars;
		}
		
		
		private global::logic.Dictionary<string, string> _get_SelectedItems()
		{
			return this._selectedItems;
		}
		
		
		private bool _get_IsEndedInCurrentRound()
		{
			return this._isEndedInCurrentRound;
		}
		
		
		private bool _set_IsEndedInCurrentRound(bool value)
		{
			return this._isEndedInCurrentRound = value;
		}
		
		
		private int _get_TurnsMissed()
		{
			return this._turnsMissed;
		}
		
		
		private int _set_TurnsMissed(int value)
		{
			return this._turnsMissed = value;
		}
		
		
		private int _get_Level()
		{
			return this._level;
		}
		
		
		private int _set_Level(int value)
		{
			return this._level = value;
		}
		
		
		private int _get_LadderLeagueIndex()
		{
			return this._ladderLeagueIndex;
		}
		
		
		private int _set_LadderLeagueIndex(int value)
		{
			return this._ladderLeagueIndex = value;
		}
		
		
		private int _get_LadderRank()
		{
			return this._ladderRank;
		}
		
		
		private int _set_LadderRank(int value)
		{
			return this._ladderRank = value;
		}
		
		
		private int _get_MaxLosesInRow()
		{
			return this._maxLosesInRow;
		}
		
		
		private int _set_MaxLosesInRow(int value)
		{
			return this._maxLosesInRow = value;
		}
		
		
		private int _get_LosesInRow()
		{
			return this._losesInRow;
		}
		
		
		private int _set_LosesInRow(int value)
		{
			return this._losesInRow = value;
		}
		
		
		private int _get_RoomIndex()
		{
			return this._roomIndex;
		}
		
		
		private int _set_RoomIndex(int value)
		{
			return this._roomIndex = value;
		}
		
		
		private bool _get_WasTrumpInLastDeal()
		{
			return this._wasTrumpInLastDeal;
		}
		
		
		private bool _set_WasTrumpInLastDeal(bool value)
		{
			return this._wasTrumpInLastDeal = value;
		}
		
		
		/// <summary>
		/// The other object must be a Player, and both Id and Name must match by object.Equals, so
		/// two null ids count as equal. State, counters and collections are ignored. Example:
		/// ("7","x") equals another ("7","x") but not ("7","y").
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is global::model.Player))
			{
				return false;
			}
			global::model.Player a = ((global::model.Player) (obj) );
			if (a == null)
			{
				return false;
			}
			if (object.Equals(a.Id, this.Id))
			{
				return object.Equals(a.Name, this.Name);
			}
			return false;
		}
		
		
		/// <summary>
		/// Builds a new Player through the public constructor, then replaces its fresh containers
		/// with copies filled from this player's. Later changes to either player's lists or maps
		/// therefore don't reach the other. The strings inside are shared references, and C#
		/// strings cannot be changed in place.
		/// </summary>
		public global::model.Player Clone()
		{
			global::model.Player obj = new global::model.Player(this._id, this._name);
			global::logic.List<string> roles = new global::logic.List<string>();
			global::logic.ListIterator<string> role = this._roles.iterator();
			while (role.hasNext())
			{
				string role1 = role.next();
				roles.Add(role1);
			}
			global::logic.Dictionary<string, string> zones = new global::logic.Dictionary<string, string>();
			// The dictionary iterator yields keys only. Each key's value is fetched with Get and
			// written with Set, so the copy ends up with the same key/value pairs.
			global::logic.DictionaryIterator<string, string> zone = this._zones.iterator();
			while (zone.hasNext())
			{
				string zone1 = zone.next();
				string value = this._zones.Get(zone1);
				zones.Set(zone1, value);
			}
			global::logic.Dictionary<string, string> avatars = new global::logic.Dictionary<string, string>();
			global::logic.DictionaryIterator<string, string> avatar = this._avatars.iterator();
			while (avatar.hasNext())
			{
				string avatar1 = avatar.next();
				string value1 = this._avatars.Get(avatar1);
				avatars.Set(avatar1, value1);
			}
			global::logic.Dictionary<string, string> selectedItems = new global::logic.Dictionary<string, string>();
			global::logic.DictionaryIterator<string, string> selectedItem = this._selectedItems.iterator();
			while (selectedItem.hasNext())
			{
				string selectedItem1 = selectedItem.next();
				string value2 = this._selectedItems.Get(selectedItem1);
				selectedItems.Set(selectedItem1, value2);
			}
			// Assigned only after the copies are complete, replacing the empty containers the
			// constructor made.
			obj._roles = roles;
			obj._zones = zones;
			obj._avatars = avatars;
			obj._selectedItems = selectedItems;
			// Strings and numbers are copied as plain references and values.
			obj._state = this._state;
			obj._timeLeft = this._timeLeft;
			obj._gameId = this._gameId;
			obj._isEndedInCurrentRound = this._isEndedInCurrentRound;
			obj._turnsMissed = this._turnsMissed;
			obj._level = this._level;
			obj._ladderLeagueIndex = this._ladderLeagueIndex;
			obj._ladderRank = this._ladderRank;
			obj._maxLosesInRow = this._maxLosesInRow;
			obj._losesInRow = this._losesInRow;
			obj._roomIndex = this._roomIndex;
			return obj;
		}
		
		
		/// <summary>
		/// Overwrites this player's state with another player's, but leaves this player's own Id
		/// and Name untouched. player must be non-null, because its Roles property is read first.
		/// </summary>
		public void Update(global::model.Player player)
		{
			global::logic.List<string> roles = new global::logic.List<string>();
			global::logic.ListIterator<string> role = player.Roles.iterator();
			while (role.hasNext())
			{
				string role1 = role.next();
				roles.Add(role1);
			}
			global::logic.Dictionary<string, string> zones = new global::logic.Dictionary<string, string>();
			global::logic.DictionaryIterator<string, string> zone = player.Zones.iterator();
			while (zone.hasNext())
			{
				string zone1 = zone.next();
				string value = player.Zones.Get(zone1);
				zones.Set(zone1, value);
			}
			global::logic.Dictionary<string, string> avatars = new global::logic.Dictionary<string, string>();
			global::logic.DictionaryIterator<string, string> avatar = player.Avatars.iterator();
			while (avatar.hasNext())
			{
				string avatar1 = avatar.next();
				string value1 = player.Avatars.Get(avatar1);
				avatars.Set(avatar1, value1);
			}
			global::logic.Dictionary<string, string> selectedItems = new global::logic.Dictionary<string, string>();
			global::logic.DictionaryIterator<string, string> selectedItem = player.SelectedItems.iterator();
			while (selectedItem.hasNext())
			{
				string selectedItem1 = selectedItem.next();
				string value2 = player.SelectedItems.Get(selectedItem1);
				selectedItems.Set(selectedItem1, value2);
			}
			// All the new containers are built before any field of this object changes. That is
			// why Update(this) works: it reads its own collections and then replaces them with
			// equal copies.
			this._roles = roles;
			this._zones = zones;
			this._avatars = avatars;
			this._selectedItems = selectedItems;
			// Read through the public properties, which return the same backing values that Clone
			// reads from the fields.
			this._state = player.State;
			this._timeLeft = player.TimeLeft;
			this._gameId = player.GameId;
			this._isEndedInCurrentRound = player.IsEndedInCurrentRound;
			this._turnsMissed = player.TurnsMissed;
			this._level = player.Level;
			this._ladderLeagueIndex = player.LadderLeagueIndex;
			this._ladderRank = player.LadderRank;
			this._maxLosesInRow = player.MaxLosesInRow;
			this._losesInRow = player.LosesInRow;
			this._roomIndex = player.RoomIndex;
		}
		
		
		/// <summary>
		/// Numeric write path for reflection: the hash selects a field, and the double is stored
		/// either through the public property (first group of cases) or straight into the backing
		/// field (second group). Only the int and double fields have cases; any other hash goes to
		/// the base class.
		/// </summary>
		public override double __hx_setField_f(string field, int hash, double value, bool handleProperties)
		{
			switch (hash)
			{
				case 1277819607:
				{
					// The int cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
					// The caller still gets back the original double.
					this.RoomIndex = ((int) (value) );
					return value;
				}
				
				
				case 1923622263:
				{
					this.LosesInRow = ((int) (value) );
					return value;
				}
				
				
				case 1062778107:
				{
					this.MaxLosesInRow = ((int) (value) );
					return value;
				}
				
				
				case 1440900046:
				{
					this.LadderRank = ((int) (value) );
					return value;
				}
				
				
				case 681300737:
				{
					this.LadderLeagueIndex = ((int) (value) );
					return value;
				}
				
				
				case 93357412:
				{
					this.Level = ((int) (value) );
					return value;
				}
				
				
				case 1732179249:
				{
					this.TurnsMissed = ((int) (value) );
					return value;
				}
				
				
				case 1103316692:
				{
					this.TimeLeft = value;
					return value;
				}
				
				
				// The backing-field cases assign directly. With the present setters this has the
				// same effect as the property cases, but it would skip any logic later added to a
				// _set_ method.
				case 100243128:
				{
					this._roomIndex = ((int) (value) );
					return value;
				}
				
				
				case 1317072502:
				{
					this._losesInRow = ((int) (value) );
					return value;
				}
				
				
				case 901403996:
				{
					this._maxLosesInRow = ((int) (value) );
					return value;
				}
				
				
				case 834350285:
				{
					this._ladderRank = ((int) (value) );
					return value;
				}
				
				
				case 1512814562:
				{
					this._ladderLeagueIndex = ((int) (value) );
					return value;
				}
				
				
				case 1850367173:
				{
					this._level = ((int) (value) );
					return value;
				}
				
				
				case 1763052370:
				{
					this._turnsMissed = ((int) (value) );
					return value;
				}
				
				
				case 799506963:
				{
					this._timeLeft = value;
					return value;
				}
				
				
				default:
				{
					// Hashes not handled here, including those of the bool, string and collection
					// fields, go to HxObject.
					return base.__hx_setField_f(field, hash, value, handleProperties);
				}
				
			}
			
		}
		
		
		public override object __hx_setField(string field, int hash, object value, bool handleProperties)
		{
			switch (hash)
			{
				case 1440557848:
				{
					this.WasTrumpInLastDeal = global::haxe.lang.Runtime.toBool(value);
					return value;
				}
				
				
				case 1277819607:
				{
					// The value is converted with toInt and cast to int before storing. Like every
					// case here, the method returns the argument as passed in, not the converted
					// value.
					this.RoomIndex = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 1923622263:
				{
					this.LosesInRow = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 1062778107:
				{
					this.MaxLosesInRow = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 1440900046:
				{
					this.LadderRank = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 681300737:
				{
					this.LadderLeagueIndex = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 93357412:
				{
					this.Level = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 1732179249:
				{
					this.TurnsMissed = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 1421659530:
				{
					this.IsEndedInCurrentRound = global::haxe.lang.Runtime.toBool(value);
					return value;
				}
				
				
				case 93194381:
				{
					this.GameId = global::haxe.lang.Runtime.toString(value);
					return value;
				}
				
				
				case 1103316692:
				{
					this.TimeLeft = global::haxe.lang.Runtime.toDouble(value);
					return value;
				}
				
				
				case 389604849:
				{
					this.State = global::haxe.lang.Runtime.toString(value);
					return value;
				}
				
				
				case 37063447:
				{
					this._wasTrumpInLastDeal = global::haxe.lang.Runtime.toBool(value);
					return value;
				}
				
				
				case 100243128:
				{
					this._roomIndex = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 1317072502:
				{
					this._losesInRow = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 901403996:
				{
					this._maxLosesInRow = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 834350285:
				{
					this._ladderRank = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 1512814562:
				{
					this._ladderLeagueIndex = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 1850367173:
				{
					this._level = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 1763052370:
				{
					this._turnsMissed = ((int) (global::haxe.lang.Runtime.toInt(value)) );
					return value;
				}
				
				
				case 1664562923:
				{
					this._isEndedInCurrentRound = global::haxe.lang.Runtime.toBool(value);
					return value;
				}
				
				
				case 1064347148:
				{
					this._gameId = global::haxe.lang.Runtime.toString(value);
					return value;
				}
				
				
				case 799506963:
				{
					this._timeLeft = global::haxe.lang.Runtime.toDouble(value);
					return value;
				}
				
				
				case 2146614610:
				{
					this._state = global::haxe.lang.Runtime.toString(value);
					return value;
				}
				
				
				case 1990227942:
				{
					// Collections are stored by a plain cast with no copy, so the caller's
					// container becomes this player's live state. A value of another type throws
					// InvalidCastException, while null is stored as null.
					this._selectedItems = ((global::logic.Dictionary<string, string>) (value) );
					return value;
				}
				
				
				case 1347153851:
				{
					this._avatars = ((global::logic.Dictionary<string, string>) (value) );
					return value;
				}
				
				
				case 75271176:
				{
					this._zones = ((global::logic.Dictionary<string, string>) (value) );
					return value;
				}
				
				
				case 1766220670:
				{
					this._roles = ((global::logic.List<string>) (value) );
					return value;
				}
				
				
				case 2081459754:
				{
					this._name = global::haxe.lang.Runtime.toString(value);
					return value;
				}
				
				
				case 4747770:
				{
					this._id = global::haxe.lang.Runtime.toString(value);
					return value;
				}
				
				
				default:
				{
					return base.__hx_setField(field, hash, value, handleProperties);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// General read path for reflection. Method and accessor names return a haxe.lang.Closure
		/// that binds this object, the name and the hash. Property names return the current
		/// property value, computed ones like IsEnded included, and backing-field names return the
		/// raw field. Value-type results come back boxed as object.
		/// </summary>
		public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties)
		{
			switch (hash)
			{
				case 999946793:
				{
					// Update, Clone and Equals are handed out as closures here rather than called.
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "Update", hash)) );
				}
				
				
				case 1536197437:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "Clone", hash)) );
				}
				
				
				case 1955029599:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "Equals", hash)) );
				}
				
				
				case 1662853333:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_WasTrumpInLastDeal", hash)) );
				}
				
				
				case 795976801:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_WasTrumpInLastDeal", hash)) );
				}
				
				
				case 1440557848:
				{
					return this.WasTrumpInLastDeal;
				}
				
				
				case 1385410746:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_RoomIndex", hash)) );
				}
				
				
				case 227397294:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_RoomIndex", hash)) );
				}
				
				
				case 1277819607:
				{
					return this.RoomIndex;
				}
				
				
				case 146642484:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_LosesInRow", hash)) );
				}
				
				
				case 1755164096:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_LosesInRow", hash)) );
				}
				
				
				case 1923622263:
				{
					return this.LosesInRow;
				}
				
				
				case 1765185630:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_MaxLosesInRow", hash)) );
				}
				
				
				case 1170784338:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_MaxLosesInRow", hash)) );
				}
				
				
				case 1062778107:
				{
					return this.MaxLosesInRow;
				}
				
				
				case 1811403915:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_LadderRank", hash)) );
				}
				
				
				case 1272441879:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_LadderRank", hash)) );
				}
				
				
				case 1440900046:
				{
					return this.LadderRank;
				}
				
				
				case 2069013476:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_LadderLeagueIndex", hash)) );
				}
				
				
				case 659150296:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_LadderLeagueIndex", hash)) );
				}
				
				
				case 681300737:
				{
					return this.LadderLeagueIndex;
				}
				
				
				case 747294151:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_Level", hash)) );
				}
				
				
				case 1228530107:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_Level", hash)) );
				}
				
				
				case 93357412:
				{
					return this.Level;
				}
				
				
				case 602679764:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_TurnsMissed", hash)) );
				}
				
				
				case 673230024:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_TurnsMissed", hash)) );
				}
				
				
				case 1732179249:
				{
					return this.TurnsMissed;
				}
				
				
				case 1192315885:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_IsEndedInCurrentRound", hash)) );
				}
				
				
				case 1522173921:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_IsEndedInCurrentRound", hash)) );
				}
				
				
				case 1421659530:
				{
					return this.IsEndedInCurrentRound;
				}
				
				
				case 112124636:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_SelectedItems", hash)) );
				}
				
				
				case 4118405:
				{
					return this.SelectedItems;
				}
				
				
				case 1776229937:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_Avatars", hash)) );
				}
				
				
				case 1675935258:
				{
					return this.Avatars;
				}
				
				
				case 1615557799:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_IsEnded", hash)) );
				}
				
				
				case 1515263120:
				{
					// IsEnded is recomputed from State on each read, so this returns its current
					// value rather than a stored one.
					return this.IsEnded;
				}
				
				
				case 2039682762:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_GameId", hash)) );
				}
				
				
				case 1981118550:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_GameId", hash)) );
				}
				
				
				case 93194381:
				{
					return this.GameId;
				}
				
				
				case 198581841:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_TimeLeft", hash)) );
				}
				
				
				case 1994193629:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_TimeLeft", hash)) );
				}
				
				
				case 1103316692:
				{
					return this.TimeLeft;
				}
				
				
				case 1600917758:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_Zones", hash)) );
				}
				
				
				case 465745063:
				{
					return this.Zones;
				}
				
				
				case 1144383604:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_Roles", hash)) );
				}
				
				
				case 9210909:
				{
					return this.Roles;
				}
				
				
				case 1043541588:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_State", hash)) );
				}
				
				
				case 1524777544:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_State", hash)) );
				}
				
				
				case 389604849:
				{
					return this.State;
				}
				
				
				case 865294836:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_Name", hash)) );
				}
				
				
				case 869834347:
				{
					return this.Name;
				}
				
				
				case 590337860:
				{
					return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_Id", hash)) );
				}
				
				
				case 16379:
				{
					return this.Id;
				}
				
				
				// From here on the cases read backing fields directly. They give the same values
				// as the property cases above, since the getters do no extra work.
				case 37063447:
				{
					return this._wasTrumpInLastDeal;
				}
				
				
				case 100243128:
				{
					return this._roomIndex;
				}
				
				
				case 1317072502:
				{
					return this._losesInRow;
				}
				
				
				case 901403996:
				{
					return this._maxLosesInRow;
				}
				
				
				case 834350285:
				{
					return this._ladderRank;
				}
				
				
				case 1512814562:
				{
					return this._ladderLeagueIndex;
				}
				
				
				case 1850367173:
				{
					return this._level;
				}
				
				
				case 1763052370:
				{
					return this._turnsMissed;
				}
				
				
				case 1664562923:
				{
					return this._isEndedInCurrentRound;
				}
				
				
				case 1064347148:
				{
					return this._gameId;
				}
				
				
				case 799506963:
				{
					return this._timeLeft;
				}
				
				
				case 2146614610:
				{
					return this._state;
				}
				
				
				case 1990227942:
				{
					return this._selectedItems;
				}
				
				
				case 1347153851:
				{
					return this._avatars;
				}
				
				
				case 75271176:
				{
					return this._zones;
				}
				
				
				case 1766220670:
				{
					return this._roles;
				}
				
				
				case 2081459754:
				{
					return this._name;
				}
				
				
				case 4747770:
				{
					return this._id;
				}
				
				
				default:
				{
					// Any other hash goes to HxObject along with throwErrors and isCheck; this
					// class does not use either flag itself.
					return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Numeric read path: int fields are widened to double, which is exact for every int, and
		/// TimeLeft is returned as is. Non-numeric fields have no case and go to the base class.
		/// </summary>
		public override double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties)
		{
			switch (hash)
			{
				case 1277819607:
				{
					return ((double) (this.RoomIndex) );
				}
				
				
				case 1923622263:
				{
					return ((double) (this.LosesInRow) );
				}
				
				
				case 1062778107:
				{
					return ((double) (this.MaxLosesInRow) );
				}
				
				
				case 1440900046:
				{
					return ((double) (this.LadderRank) );
				}
				
				
				case 681300737:
				{
					return ((double) (this.LadderLeagueIndex) );
				}
				
				
				case 93357412:
				{
					return ((double) (this.Level) );
				}
				
				
				case 1732179249:
				{
					return ((double) (this.TurnsMissed) );
				}
				
				
				case 1103316692:
				{
					return this.TimeLeft;
				}
				
				
				case 100243128:
				{
					return ((double) (this._roomIndex) );
				}
				
				
				case 1317072502:
				{
					return ((double) (this._losesInRow) );
				}
				
				
				case 901403996:
				{
					return ((double) (this._maxLosesInRow) );
				}
				
				
				case 834350285:
				{
					return ((double) (this._ladderRank) );
				}
				
				
				case 1512814562:
				{
					return ((double) (this._ladderLeagueIndex) );
				}
				
				
				case 1850367173:
				{
					return ((double) (this._level) );
				}
				
				
				case 1763052370:
				{
					return ((double) (this._turnsMissed) );
				}
				
				
				case 799506963:
				{
					return this._timeLeft;
				}
				
				
				default:
				{
					return base.__hx_getField_f(field, hash, throwErrors, handleProperties);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Calls a method by its hash with arguments taken from dynargs, and only dynargs[0] is
		/// ever read. Setter cases convert the argument, store it through the property and return
		/// the converted value; getter cases return the property value.
		/// </summary>
		public override object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
		{
			switch (hash)
			{
				case 999946793:
				{
					// Update returns nothing, so this case leaves the switch and the method
					// returns null from its final statement. dynargs[0] is cast to Player, so a
					// value of another type throws.
					this.Update(((global::model.Player) (dynargs[0]) ));
					break;
				}
				
				
				case 1536197437:
				{
					return this.Clone();
				}
				
				
				case 1955029599:
				{
					// Calls the Equals override above, so the result depends only on Id and Name.
					return this.Equals(dynargs[0]);
				}
				
				
				case 1662853333:
				{
					bool value = ((bool) (global::haxe.lang.Runtime.toBool(dynargs[0])) );
					this.WasTrumpInLastDeal = value;
					return value;
				}
				
				
				case 795976801:
				{
					return this.WasTrumpInLastDeal;
				}
				
				
				case 1385410746:
				{
					int value1 = ((int) (global::haxe.lang.Runtime.toInt(dynargs[0])) );
					this.RoomIndex = value1;
					return value1;
				}
				
				
				case 227397294:
				{
					return this.RoomIndex;
				}
				
				
				case 146642484:
				{
					int value2 = ((int) (global::haxe.lang.Runtime.toInt(dynargs[0])) );
					this.LosesInRow = value2;
					return value2;
				}
				
				
				case 1755164096:
				{
					return this.LosesInRow;
				}
				
				
				case 1765185630:
				{
					int value3 = ((int) (global::haxe.lang.Runtime.toInt(dynargs[0])) );
					this.MaxLosesInRow = value3;
					return value3;
				}
				
				
				case 1170784338:
				{
					return this.MaxLosesInRow;
				}
				
				
				case 1811403915:
				{
					int value4 = ((int) (global::haxe.lang.Runtime.toInt(dynargs[0])) );
					this.LadderRank = value4;
					return value4;
				}
				
				
				case 1272441879:
				{
					return this.LadderRank;
				}
				
				
				case 2069013476:
				{
					int value5 = ((int) (global::haxe.lang.Runtime.toInt(dynargs[0])) );
					this.LadderLeagueIndex = value5;
					return value5;
				}
				
				
				case 659150296:
				{
					return this.LadderLeagueIndex;
				}
				
				
				case 747294151:
				{
					int value6 = ((int) (global::haxe.lang.Runtime.toInt(dynargs[0])) );
					this.Level = value6;
					return value6;
				}
				
				
				case 1228530107:
				{
					return this.Level;
				}
				
				
				case 602679764:
				{
					int value7 = ((int) (global::haxe.lang.Runtime.toInt(dynargs[0])) );
					this.TurnsMissed = value7;
					return value7;
				}
				
				
				case 673230024:
				{
					return this.TurnsMissed;
				}
				
				
				case 1192315885:
				{
					bool value8 = ((bool) (global::haxe.lang.Runtime.toBool(dynargs[0])) );
					this.IsEndedInCurrentRound = value8;
					return value8;
				}
				
				
				case 1522173921:
				{
					return this.IsEndedInCurrentRound;
				}
				
				
				case 112124636:
				{
					return this.SelectedItems;
				}
				
				
				case 1776229937:
				{
					return this.Avatars;
				}
				
				
				case 1615557799:
				{
					return this.IsEnded;
				}
				
				
				case 2039682762:
				{
					string value9 = global::haxe.lang.Runtime.toString(dynargs[0]);
					this.GameId = value9;
					return value9;
				}
				
				
				case 1981118550:
				{
					return this.GameId;
				}
				
				
				case 198581841:
				{
					// Returns the value of the property assignment expression, which is the
					// converted double.
					return this.TimeLeft = global::haxe.lang.Runtime.toDouble(dynargs[0]);
				}
				
				
				case 1994193629:
				{
					return this.TimeLeft;
				}
				
				
				case 1600917758:
				{
					return this.Zones;
				}
				
				
				case 1144383604:
				{
					return this.Roles;
				}
				
				
				case 1043541588:
				{
					string value10 = global::haxe.lang.Runtime.toString(dynargs[0]);
					this.State = value10;
					return value10;
				}
				
				
				case 1524777544:
				{
					return this.State;
				}
				
				
				case 865294836:
				{
					return this.Name;
				}
				
				
				case 590337860:
				{
					return this.Id;
				}
				
				
				default:
				{
					return base.__hx_invokeField(field, hash, dynargs);
				}
				
			}
			
			return default(object);
		}
		
		
		/// <summary>
		/// Adds the names that this class handles in its reflection switches, public properties
		/// first and backing fields second, before HxObject appends its own.
		/// </summary>
		public override void __hx_getFields(global::haxe.root.Array<object> baseArr)
		{
			baseArr.push("WasTrumpInLastDeal");
			baseArr.push("RoomIndex");
			baseArr.push("LosesInRow");
			baseArr.push("MaxLosesInRow");
			baseArr.push("LadderRank");
			baseArr.push("LadderLeagueIndex");
			baseArr.push("Level");
			baseArr.push("TurnsMissed");
			baseArr.push("IsEndedInCurrentRound");
			baseArr.push("SelectedItems");
			baseArr.push("Avatars");
			baseArr.push("IsEnded");
			baseArr.push("GameId");
			baseArr.push("TimeLeft");
			baseArr.push("Zones");
			baseArr.push("Roles");
			baseArr.push("State");
			baseArr.push("Name");
			baseArr.push("Id");
			// Backing-field names are listed too, matching the backing-field cases in the get and
			// set switches.
			baseArr.push("_wasTrumpInLastDeal");
			baseArr.push("_roomIndex");
			baseArr.push("_losesInRow");
			baseArr.push("_maxLosesInRow");
			baseArr.push("_ladderRank");
			baseArr.push("_ladderLeagueIndex");
			baseArr.push("_level");
			baseArr.push("_turnsMissed");
			baseArr.push("_isEndedInCurrentRound");
			baseArr.push("_gameId");
			baseArr.push("_timeLeft");
			baseArr.push("_state");
			baseArr.push("_selectedItems");
			baseArr.push("_avatars");
			baseArr.push("_zones");
			baseArr.push("_roles");
			baseArr.push("_name");
			baseArr.push("_id");
			base.__hx_getFields(baseArr);
		}
		
		
	}
}
