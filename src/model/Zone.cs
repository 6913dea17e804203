/*
 * Models a zone as a tree: each zone holds its own list of Element objects, an observable
 * collection of child zones, and three descriptive strings. IsEmpty walks the tree recursively,
 * and Clone copies it deeply by cloning each element and each subzone in turn. The same data can
 * also be reached through the Haxe runtime's reflection overrides, which switch on a field-name
 * hash and send each case either to a property or straight to a backing field.
 */
using logic;
using System;
using haxe.root;

namespace model
{
    /// <summary>
    /// Each reflection override here passes any hash it does not match to the base HxObject
    /// implementation.
    /// </summary>
    public sealed class Zone : haxe.lang.HxObject
    {
        /// <summary>
        /// These three strings start null and can be set only through their properties or through
        /// reflection; nothing here checks their values.
        /// </summary>
        protected string _name;
        protected string _elementType;
        protected string _elementsVisibility;
        /// <summary>
        /// The initializer creates both containers empty, and they are returned by reference, so
        /// callers edit this zone's contents in place. IsEmpty and Clone both walk these two
        /// containers.
        /// </summary>
        protected global::logic.List<model.Element> _elements;
        protected logic.ObservableCollection<Zone> _subzones;

        /// <summary>
        /// Leaves both containers null, so IsEmpty, Clone or Elements.Add throw
        /// NullReferenceException until _elements and _subzones are assigned, for instance through
        /// __hx_setField.
        /// </summary>
        public Zone(haxe.lang.EmptyObject empty)
        {
        }
		
		
        public Zone()
        {
            model.Zone.__hx_ctor_model_Zone(this);
        }
		
		
        /// <summary>
        /// Creates only the two containers; the three strings stay null.
        /// </summary>
        public static void __hx_ctor_model_Zone(model.Zone __hx_this)
        {
            __hx_this._elements = new global::logic.List<model.Element>();
            __hx_this._subzones = new logic.ObservableCollection<Zone>();
        }

        #pragma warning disable 109
        /// <summary>
        /// Computed on every read by walking the whole subtree, so its cost grows with the number
        /// of nested zones and elements.
        /// </summary>
        public bool IsEmpty{
            get{ return this._get_IsEmpty(); }
        }
        #pragma warning restore 109
		
        #pragma warning disable 109
        /// <summary>
        /// No setter: the collection object can be replaced only through reflection, but children
        /// can be added to or removed from it directly.
        /// </summary>
        public logic.ObservableCollection<Zone> Subzones{
            get{ return this._get_Subzones(); }
        }
        #pragma warning restore 109
		
        #pragma warning disable 109
        public global::logic.List<model.Element> Elements{
            get{ return this._get_Elements(); }
        }
        #pragma warning restore 109
		
        #pragma warning disable 109
        public string ElementsVisibility{
            get{ return this._get_ElementsVisibility(); }
            set{ this._set_ElementsVisibility(value); }
        }
        #pragma warning restore 109
		
        #pragma warning disable 109
        public string ElementType{
            get{ return this._get_ElementType(); }
            set{ this._set_ElementType(value); }
        }
        #pragma warning restore 109
		
        #pragma warning disable 109
        public string Name{
            get{ return this._get_Name(); }
            set{ this._set_Name(value); }
        }
        #pragma warning restore 109
		
        private string _get_Name(){ return this._name; }
		
        private string _set_Name(string value){ return this._name = value; }
		
        private string _get_ElementType(){ return this._elementType; }
		
        private string _set_ElementType(string value){ return this._elementType = value; }
		
        private string _get_ElementsVisibility(){ return this._elementsVisibility; }
		
        private string _set_ElementsVisibility(string value){ return this._elementsVisibility = value; }
		
        private global::logic.List<model.Element> _get_Elements(){ return this._elements; }
		
        private logic.ObservableCollection<Zone> _get_Subzones(){ return this._subzones; }
		
        /// <summary>
        /// Delegates to IsEmptyZone with this zone as the root.
        /// </summary>
        private bool _get_IsEmpty(){ return this.IsEmptyZone(this); }
		
        /// <summary>
        /// A zone is empty when every subzone in its tree is empty and it has no elements of its
        /// own; the result depends only on the argument, not on this. Example: a zone with no
        /// elements whose one subzone holds an element gets false from the recursive call and
        /// returns false at once. A zone with no subzones and zero elements returns true.
        /// </summary>
        public bool IsEmptyZone(model.Zone zone)
        {
            bool isEmpty = true;
            // Subzones are checked before this zone's own elements, and the loop stops at the
            // first non-empty one. A zone contained in its own subtree would recurse without end.
            global::logic.ListIterator<model.Zone> localIterator = zone.Subzones.iterator();
            while (localIterator.hasNext())
            {
                model.Zone subzone = localIterator.next();
                if (isEmpty)
                {
                    isEmpty = this.IsEmptyZone(subzone);
                }
                else
                {
                    isEmpty = false;
                }
                
                if (!isEmpty)
                {
                    return false;
                }
            }
            
            // Reached only when every subzone, if there are any, is empty. A zone whose subzones
            // are all empty but which holds one element is therefore not empty.
            return zone.Elements.Count == 0;
        }
		
        /// <summary>
        /// Deep copy: the new zone gets the same three strings, each element's own Clone, and a
        /// recursive clone of each subzone. The copy shares no Zone, list or collection with the
        /// original; what the elements share depends on Element.Clone.
        /// </summary>
        public model.Zone Clone()
        {
            // Built with the public constructor, so the copy starts with its own empty containers,
            // which the loops below fill in source order.
            model.Zone zone = new model.Zone();
            zone.Name = this.Name;
            zone.ElementType = this.ElementType;
            zone.ElementsVisibility = this.ElementsVisibility;
            global::logic.ListIterator<model.Element> localItetator = this._elements.iterator();
            while(localItetator.hasNext())
            {
                model.Element element = localItetator.next();
                zone.Elements.Add(element.Clone());
            }
            global::logic.ListIterator<model.Zone> localIterator1 = this._subzones.iterator();
            while(localIterator1.hasNext())
            {
                model.Zone subzone = localIterator1.next();
                // The recursion mirrors IsEmptyZone: the call stack grows as deep as the zone
                // tree.
                zone.Subzones.Add(subzone.Clone());
            }
			
            return zone;
        }
		
        /// <summary>
        /// Reflection write: the three strings are converted with toString and stored through their
        /// properties. The two containers are stored by plain cast without copying, so the given
        /// collection becomes this zone's live one, and a value of the wrong type throws
        /// InvalidCastException.
        /// </summary>
        public override object __hx_setField(string field, int hash, object value, bool handleProperties)
        {
            switch (hash)
            {
                case 2020448009:
                {
                    this.ElementsVisibility = global::haxe.lang.Runtime.toString(value);
                    return value;
                }
				
				
                case 1420653430:
                {
                    this.ElementType = global::haxe.lang.Runtime.toString(value);
                    return value;
                }
				
				
                case 869834347:
                {
                    this.Name = global::haxe.lang.Runtime.toString(value);
                    return value;
                }
				
				
                case 840770214:
                {
                    this._subzones = ((logic.ObservableCollection<Zone>) (value) );
                    return value;
                }
				
				
                case 1264201110:
                {
                    this._elements = ((global::logic.List<model.Element>) (value) );
                    return value;
                }
				
				
                case 616953608:
                {
                    this._elementsVisibility = global::haxe.lang.Runtime.toString(value);
                    return value;
                }
				
				
                case 1451526551:
                {
                    this._elementType = global::haxe.lang.Runtime.toString(value);
                    return value;
                }
				
				
                case 2081459754:
                {
                    this._name = global::haxe.lang.Runtime.toString(value);
                    return value;
                }
				
				default:
                {
                    return base.__hx_setField(field, hash, value, handleProperties);
                }
				
            }
        }
		
		
        /// <summary>
        /// Reflection read: method and accessor names return a Closure bound to this zone, and
        /// property names return current values, with IsEmpty recomputed by walking the tree.
        /// Backing-field names return the raw fields.
        /// </summary>
        public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties)
        {
            switch (hash)
            {
                case 1536197437:
                {
                    return ((haxe.lang.Function) (new haxe.lang.Closure(this, "Clone", hash)) );
                }
				
				
                case 1350836719:
                {
                    return ((haxe.lang.Function) (new haxe.lang.Closure(this, "IsEmptyZone", hash)) );
                }
				
				
                case 1605068346:
                {
                    return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_IsEmpty", hash)) );
                }
				
				
                case 1504773667:
                {
                    return this.IsEmpty;
                }
				
				
                case 2035456880:
                {
                    return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_Subzones", hash)) );
                }
				
				
                case 1144579943:
                {
                    return this.Subzones;
                }
				
				
                case 311404128:
                {
                    return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_Elements", hash)) );
                }
				
				
                case 1568010839:
                {
                    return this.Elements;
                }
				
				
                case 95259846:
                {
                    return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_ElementsVisibility", hash)) );
                }
				
				
                case 1375866962:
                {
                    return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_ElementsVisibility", hash)) );
                }
				
				
                case 2020448009:
                {
                    return this.ElementsVisibility;
                }
				
				
                case 291153945:
                {
                    return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_ElementType", hash)) );
                }
				
				
                case 361704205:
                {
                    return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_ElementType", hash)) );
                }
				
				
                case 1420653430:
                {
                    return this.ElementType;
                }
				
				
                case 1643164520:
                {
                    return ((haxe.lang.Function) (new haxe.lang.Closure(this, "set_Name", hash)) );
                }
				
				
                case 865294836:
                {
                    return ((haxe.lang.Function) (new haxe.lang.Closure(this, "get_Name", hash)) );
                }
				
				
                case 869834347:
                {
                    return this.Name;
                }
				
				
                case 840770214:
                {
                    return this._subzones;
                }
				
				
                case 1264201110:
                {
                    return this._elements;
                }
				
				
                case 616953608:
                {
                    return this._elementsVisibility;
                }
				
				
                case 1451526551:
                {
                    return this._elementType;
                }
				
				
                case 2081459754:
                {
                    return this._name;
                }
				
				default:
                {
                    return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
                }
				
            }
            
        }
		
		
        /// <summary>
        /// Invokes a method by its hash with arguments from dynargs. Setter cases convert
        /// dynargs[0] with toString, store it through the property and return the converted string.
        /// </summary>
        public override object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
        {
            switch(hash)
            {
                case 1536197437:
                {
                    return this.Clone();
                }
				
				
                case 1350836719:
                {
                    // IsEmptyZone runs on the zone passed in after a cast to Zone; a value of
                    // another type throws InvalidCastException.
                    return this.IsEmptyZone(((model.Zone) (dynargs[0]) ));
                }
				
				
                case 1605068346:
                {
                    return this.IsEmpty;
                }
				
				
                case 2035456880:
                {
                    return this.Subzones;
                }
				
				
                case 311404128:
                {
                    return this.Elements;
                }
				
				
                case 95259846:
                {
                    string value = global::haxe.lang.Runtime.toString(dynargs[0]);
                    this.ElementsVisibility = value;
                    return value;
                }
				
				
                case 1375866962:
                {
                    return this.ElementsVisibility;
                }
				
				
                case 291153945:
                {
                    string value1 = global::haxe.lang.Runtime.toString(dynargs[0]);
                    this.ElementType = value1;
                    return value1;
                }
				
				
                case 361704205:
                {
                    return this.ElementType;
                }
				
				
                case 1643164520:
                {
                    string value2 = global::haxe.lang.Runtime.toString(dynargs[0]);
                    this.Name = value2;
                    return value2;
                }
				
				
                case 865294836:
                {
                    return this.Name;
                }
				
				
                default:
                {
                    return base.__hx_invokeField(field, hash, dynargs);
                }
				
            }
        }
		
		
        /// <summary>
        /// Lists the property names and then the backing-field names handled by the switches above,
        /// before HxObject adds its own.
        /// </summary>
        public override void __hx_getFields(global::haxe.root.Array<object> baseArr)
        {
            baseArr.push("IsEmpty");
            baseArr.push("Subzones");
            baseArr.push("Elements");
            baseArr.push("ElementsVisibility");
            baseArr.push("ElementType");
            baseArr.push("Name");
            baseArr.push("_subzones");
            baseArr.push("_elements");
            baseArr.push("_elementsVisibility");
            baseArr.push("_elementType");
            baseArr.push("_name");
            base.__hx_getFields(baseArr);
        }
    }
}
