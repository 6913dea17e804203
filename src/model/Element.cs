/*
 * Models a game element as a dictionary of string parameters. The constructor keeps the caller's
 * dictionary reference, so later edits to that dictionary show through Parameters, IsEmpty, Equals
 * and ToString. Clone instead copies the entries into a new dictionary. Two elements are equal
 * when they hold the same keys with equal values, whatever the iteration order, and ToString lists
 * the pairs in iterator order. A null dictionary counts as empty, equals only another null
 * dictionary and prints as an empty string.
 */
namespace model {
    public class Element : haxe.lang.HxObject {
        /// <summary>
        /// Parameter map. It may be null; every reader below except Clone handles that case.
        /// </summary>
        protected logic.Dictionary<string, string> _parameters;
        
        public Element(haxe.lang.EmptyObject empty) {
        }
        
        /// <summary>
        /// Stores the given dictionary reference without copying it, and accepts null.
        /// </summary>
        public Element(logic.Dictionary<string, string> parameters) {
            global::model.Element.__hx_ctor_model_Element(this, parameters);
        }
        
        public static void __hx_ctor_model_Element(global::model.Element __hx_this, logic.Dictionary<string, string> parameters) {
            __hx_this._parameters = parameters;
        }


        /// <summary>
        /// True for a null dictionary as well as for one with Count 0.
        /// </summary>
        public bool IsEmpty {
            get {
                return this._get_IsEmpty();
            }
        }
        
        
        /// <summary>
        /// Returns the live dictionary, not a copy, so callers can change this element through it.
        /// </summary>
        public logic.Dictionary<string, string> Parameters {
            get {
                return this._get_Parameters();
            }
        }
        
        
        private logic.Dictionary<string, string> _get_Parameters() {
            return this._parameters;
        }
        
        
        private bool _get_IsEmpty() {
            if (!((((object) (this._parameters) ) == null))) {
                return this._parameters.Count == 0;
            }
            
            return true;
        }
        
        
        /// <summary>
        /// This overload takes an Element, so a call made through an object reference uses
        /// object.Equals instead. Example: {a:1, b:2} against {a:1, b:3} passes the null and count
        /// checks. Key a keeps res true, key b sets it false, and the loop finishes and returns
        /// false.
        /// </summary>
        public virtual bool Equals(global::model.Element obj) {
            if ((obj == default(global::model.Element))) {
                return false;
            }
            
            global::model.Element element = obj;
            if ((element == default(global::model.Element))) {
                return false;
            }
            
            // Two null dictionaries are equal. If exactly one is null, the next check returns
            // false.
            if ((( ((object) (this.Parameters) ) == null ) && ( ((object) (element.Parameters) ) == null ))) {
                return true;
            }
            
            if (((( ((object) (this.Parameters) ) == null ) && ( ((object) (element.Parameters) ) != null )) || (( ((object) (this.Parameters) ) != null ) && ( ((object) (element.Parameters) ) == null )))) {
                return false;
            }
            
            // When the counts are equal, finding every key of this dictionary in the other proves
            // the key sets match. The loop therefore only checks in one direction.
            if ((element.Parameters.Count != this.Parameters.Count)) {
                return false;
            }
            
            bool res = true;
            {
                global::logic.DictionaryIterator<string, string> _g_iterator = this.Parameters.iterator();
                while (_g_iterator.hasNext()) {
                    string key = _g_iterator.next();
                    // A missing key ends the comparison at once with false.
                    if (!(element.Parameters.ContainsKey(key))) {
                        return false;
                    }
                    
                    // Once a value differs, res stays false. The loop keeps running only for the
                    // ContainsKey check, which can return false early but can never make the
                    // result true again.
                    if (res) {
                        res = string.Equals(element.Parameters.Get(key), this.Parameters.Get(key));
                    }
                    else {
                        res = false;
                    }
                    
                }
                
            }
            
            return res;
        }
        
        
        /// <summary>
        /// A call through an Element reference, such as the one in ActionDescription, reaches this
        /// method; a call through an object reference reaches object.ToString. Example: {color:
        /// red, size: 2} yields "color : red; size : 2; " in iterator order, with a trailing "; ".
        /// </summary>
        public virtual string ToString() {
            if ((((object) (this.Parameters) ) == null)) {
                return string.Empty;
            }
            
            System.Text.StringBuilder res = new System.Text.StringBuilder();
            global::logic.DictionaryIterator<string, string> _g_iterator = this.Parameters.iterator();
            while (_g_iterator.hasNext()) {
                string key = _g_iterator.next();
                res.Append(haxe.root.Std.@string(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(string.Empty, key), " : "), this.Parameters.Get(key)), "; ")));
            }
            
            return ((global::System.Text.StringBuilder) (res) ).ToString();
        }
        
        
        /// <summary>
        /// Copies each key and value into a new dictionary, so adding or removing keys on the clone
        /// leaves this element unchanged. It reads _parameters with no null test, so it needs a
        /// non-null dictionary.
        /// </summary>
        public virtual global::model.Element Clone() {
            logic.Dictionary<string, string> dictClone = new logic.Dictionary<string, string>();
            global::logic.DictionaryIterator<string, string> _g_iterator = this._parameters.iterator();
            while (_g_iterator.hasNext()) {
                string key = _g_iterator.next();
                dictClone.Set(key, this._parameters.Get(key));
            }
            
            return new global::model.Element(dictClone);
        }
        
        
        /// <summary>
        /// _parameters is the only member the runtime can write. IsEmpty and Parameters have no
        /// setters and fall to the base. The cast throws for an object that is not this dictionary
        /// type.
        /// </summary>
        public override object __hx_setField(string field, int hash, object value, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 604539849:
                    {
                        this._parameters = ((logic.Dictionary<string, string>) (value) );
                        return value;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_setField(field, hash, value, handleProperties);
                    }
                    
                }
                
            }
        }
        
        
        /// <summary>
        /// Method hashes return Closures that __hx_invokeField resolves by the same hash. Property
        /// hashes return the current values.
        /// </summary>
        public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 1536197437:
                    {
                        return new global::haxe.lang.Closure(this, "Clone", 1536197437);
                    }
                    
                    
                    case 304123084:
                    {
                        return new global::haxe.lang.Closure(this, "ToString", 304123084);
                    }
                    
                    
                    case 1955029599:
                    {
                        return new global::haxe.lang.Closure(this, "Equals", 1955029599);
                    }
                    
                    
                    case 1605068346:
                    {
                        return new global::haxe.lang.Closure(this, "get_IsEmpty", 1605068346);
                    }
                    
                    
                    case 1504773667:
                    {
                        return this.IsEmpty;
                    }
                    
                    
                    case 1042631443:
                    {
                        return new global::haxe.lang.Closure(this, "get_Parameters", 1042631443);
                    }
                    
                    
                    case 1211089610:
                    {
                        return this.Parameters;
                    }
                    
                    
                    case 604539849:
                    {
                        return this._parameters;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
                    }
                    
                }
                
            }
        }
        
        
        public override object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs) {
            unchecked {
                switch (hash) {
                    case 1536197437:
                    {
                        return this.Clone();
                    }
                    
                    
                    case 304123084:
                    {
                        return this.ToString();
                    }
                    
                    
                    case 1955029599:
                    {
                        // Casts dynargs[0] to Element. A null argument makes Equals return false.
                        return this.Equals(((global::model.Element) (dynargs[0]) ));
                    }
                    
                    
                    case 1605068346:
                    {
                        return this.IsEmpty;
                    }
                    
                    
                    case 1042631443:
                    {
                        return this.Parameters;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_invokeField(field, hash, dynargs);
                    }
                    
                }
                
            }
        }
        
        
        /// <summary>
        /// Lists the two properties and the field ahead of the base class's names.
        /// </summary>
        public override void __hx_getFields(global::haxe.root.Array<object> baseArr) {
            baseArr.push("IsEmpty");
            baseArr.push("Parameters");
            baseArr.push("_parameters");
            base.__hx_getFields(baseArr);
        }
    }
}
