/*
 * Binds a MonoBehaviour view to a ModelView by reflecting over attributes on the view's own
 * members. Awake creates the model, shares the view's Events object with it, and then scans
 * declared fields, properties and public methods. Fields receive a prefab loaded asynchronously or
 * a child GameObject or component. Properties are paired with a property on a component of a named
 * child, and methods are handed to their attribute's Bind together with a child control.
 * Properties that also name a model property go into an update list, and Start and every Update
 * copy those model values into the view. Subclasses push values to controls, or read them back, by
 * passing a lambda over a bound property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Helper;
using UnityEngine;

namespace Zentenex.Architecture.MVVM
{
    /// <summary>
    /// TModel must derive from ModelView and must be creatable by Activator.CreateInstance with no
    /// arguments, because GetModelView builds it that way.
    /// </summary>
    public class View<TModel> : MonoBehaviourView where TModel : ModelView
    {
        /// <summary>
        /// Attribute Type objects are held statically so that every reflection scan and every
        /// report reuses the same lookups.
        /// </summary>
        private static readonly Type _BindPropertyAttribute = typeof(BindPropertyAttribute);
        private static readonly Type _BindUnityObjectAttribute = typeof(BindUnityObjectAttribute);
        private static readonly Type _BindPrefabAttribute = typeof(BindPrefabAttribute);
        private static readonly Type _BindActionAttribute = typeof(BindActionAttribute);
        private static readonly Type _ConfigEventInViewAttribute = typeof(ConfigEventInViewAttribute);
        /// <summary>
        /// The key is the view property's name. Awake adds an entry for every BindProperty-tagged
        /// property it finds. When the control is missing, the entry holds only isRequired and
        /// leaves Reciver null.
        /// </summary>
        private Dictionary<string, BinderPropertyData> _binderPropertyDict;
        /// <summary>
        /// Holds the names of bound properties whose attribute also names a ModelView property.
        /// SetAllValue walks this list on every Start and Update.
        /// </summary>
        private List<string> _updateProperty;
        protected TModel _modelView;
        private bool _isInitialized;
        private Type _cacheType;
        private Type _cacheTypeModelView;
        /// <summary>
        /// Created on first use by FindGameObject. Only successful lookups are stored, so a missing
        /// name is searched again on every call.
        /// </summary>
        private Dictionary<string, GameObject> _cachedGameObjects;

        /// <summary>
        /// If this is read before Awake, the model is created on first access. InitModelView skips
        /// creation once _modelView is set, so a later Awake keeps that same instance.
        /// </summary>
        protected TModel modelView
        {
            get
            {
                if (_modelView == null) InitModelView(FastGetType);
                return _modelView;
            }
        }

        protected bool IsInitialized
        {
            get { return _isInitialized; }
        }

        private Type FastGetType
        {
            get { return _cacheType ?? (_cacheType = GetType()); }
        }

        private Type FastGetTypeModelView
        {
            // Reading modelView here can itself create the model if it does not exist yet.
            get { return _cacheTypeModelView ?? (_cacheTypeModelView = modelView.GetType()); }
        }

        /// <summary>
        /// The dictionaries must exist before InitViewAttributes fills them. The model must exist
        /// first because property bindings may resolve names on its type. Overrides need to call
        /// base, or nothing is bound and SetAllValue does nothing.
        /// </summary>
        public virtual void Awake()
        {
            _binderPropertyDict = new Dictionary<string, BinderPropertyData>();
            _updateProperty = new List<string>();
            var myType = FastGetType;
            InitModelView(myType);
            InitViewAttributes(myType);
            _isInitialized = true;
        }

        private void InitModelView(Type type)
        {
            // Runs before the model's Init, so a model created here shares the view's Events.
            if (Events == null) Events = new EventsMVVM();

            // This guard lets Awake and the lazy modelView getter both call this method without
            // creating a second model.
            if (_modelView == null)
            {
                // The new model is initialised with this view's GameObject and with the Events
                // instance that was ensured just above.
                _modelView = (TModel) GetModelView(type, typeof(TModel), gameObject);
                _modelView.Init(gameObject, Events);
            }
        }

        /// <summary>
        /// Only modelViewType takes part in building the instance. The cast fails if the created
        /// object is not a ModelView.
        /// </summary>
        public static ModelView GetModelView(Type view, Type modelViewType, GameObject gameObject)
        {
            return (ModelView) Activator.CreateInstance(modelViewType);
        }

        /// <summary>
        /// DeclaredOnly limits every scan to members declared on the concrete view class, so tagged
        /// members of intermediate base classes are not bound. Methods are scanned without
        /// NonPublic, so only public methods can take a BindAction binding. Fields are processed
        /// first, then properties, then methods.
        /// </summary>
        private void InitViewAttributes(Type myType)
        {
            var members = myType.GetProperties(BindingFlags.Public
                                               | BindingFlags.Instance
                                               | BindingFlags.NonPublic
                                               | BindingFlags.DeclaredOnly
            );

            var methodes = myType.GetMethods(BindingFlags.Public
                                             | BindingFlags.Instance
                                             | BindingFlags.DeclaredOnly
            );

            var fields = myType.GetFields(BindingFlags.Public
                                          | BindingFlags.Instance
                                          | BindingFlags.NonPublic
                                          | BindingFlags.DeclaredOnly
            );

            InitList(fields, InitBindFieldAttribute);
            InitList(members, InitBindPropertysAttribute);
            InitList(methodes, InitBindEventsAttribute);
        }

        private void InitList<TMember>(IEnumerable<TMember> members, Action<TMember> callMethod)
            where TMember : MemberInfo
        {
            foreach (var member in members) callMethod(member);
        }

        /// <summary>
        /// The child is found by a deep name search under this transform. If that child carries a
        /// PrefabContainer, the clone it returns replaces it, so the component is looked up on the
        /// clone. Failures return null and are logged only when the attribute is marked required.
        /// </summary>
        private Component InitBindAtribute<TTypeAtr>(TTypeAtr bindArtibute)
            where TTypeAtr : BindAttribute
        {
            var child = transform.FindChildDeep(bindArtibute.ObjectName);
            if (child != null)
            {
                var pc
                    = child.GetComponent<PrefabContainer>();
                if (pc != null)
                    child = pc.GetClone();
            }

            // This branch covers both a name that was not found and a PrefabContainer whose
            // GetClone returned null.
            if (child == null)
            {
                if (bindArtibute.IsRequired)
                {
                    SyrinoLogger.LogError(string.Format("BT <size=16><b>Контрол с именем {0} не найден!</b></size>",
                        bindArtibute.ObjectName), this);
                }

                return null;
            }

            // ScriptType selects the component to bind, for example a text component on a child
            // named by ObjectName.
            var contol = child.GetComponent(bindArtibute.ScriptType);
            if (contol == null)
            {
                if (bindArtibute.IsRequired)
                    SyrinoLogger.LogError(
                        string.Format("BT <size=16><color=red>Контрол с компонентом {0} по имени {1} не найден!</color></size>",
                            bindArtibute.ScriptType.Name, bindArtibute.ObjectName), this);
                return null;
            }

            return contol;
        }

        private void InitBindPropertysAttribute(PropertyInfo prop)
        {
            var attrType = _BindPropertyAttribute;
            if (!prop.IsDefined(attrType, true)) return;
            var oAttribute = Attribute.GetCustomAttribute(prop, attrType, true) as BindPropertyAttribute;
            if (oAttribute == null) return;
            var name = prop.Name;
            var contol = InitBindAtribute(oAttribute);
            // The placeholder entry lets OnPropertyChanged and GetPropertyValue tell an optional
            // missing control apart from an unknown name. It never enters _updateProperty, so
            // model values are not synced for it.
            if (contol == null)
            {
                _binderPropertyDict[name] = new BinderPropertyData {isRequired = oAttribute.IsRequired};
                return;
            }

            // oAttribute.Field names the control's own property, which OnPropertyChanged writes
            // and GetPropertyValue reads.
            var controlProp = contol.GetType().GetProperty(oAttribute.Field);
            PropertyInfo modelBindprop = null;
            // A model property name that is given but absent from the ModelView type throws here,
            // which stops Awake's remaining scans.
            if (!string.IsNullOrEmpty(oAttribute.UpdateModelViewPropName))
            {
                var _typeModelView = FastGetTypeModelView;
                modelBindprop = _typeModelView.GetProperty(oAttribute.UpdateModelViewPropName);
                if (modelBindprop == null)
                    throw new Exception("BT ModelView(" + _typeModelView.Name + ") не содержит Property " +
                                        oAttribute.UpdateModelViewPropName);
            }

            _binderPropertyDict[name] = new BinderPropertyData
            {
                isRequired = oAttribute.IsRequired,
                SenderProperty = prop,
                Reciver = contol,
                ReciverProperty = controlProp,
                ModelViewBindProperty = modelBindprop
            };
            // Only properties with a resolved model property are refreshed from the model every
            // frame.
            if (modelBindprop != null) _updateProperty.Add(name);
        }

        /// <summary>
        /// A field can carry both attributes, and each is handled independently.
        /// </summary>
        private void InitBindFieldAttribute(FieldInfo field)
        {
            if (field.IsDefined(_BindPrefabAttribute, true))
            {
                var oAttribute =
                    Attribute.GetCustomAttribute(field, _BindPrefabAttribute, true) as BindPrefabAttribute;
                if (oAttribute != null)
                {
                    // The field is assigned inside the callback and only when it receives a
                    // non-null prefab. Until then it keeps its previous value.
                    Modules.ResourcesSystem.ResourcesSystem.GetPrefabAsync(new Modules.ResourcesSystem.ElementCategory(oAttribute.Category,oAttribute.Key), x =>
                    {
                        if (x != null)
                            field.SetValue(this, x);
                    });
                }
            
            }
            if (field.IsDefined(_BindUnityObjectAttribute, true))
            {
                var oAttribute =
                    Attribute.GetCustomAttribute(field, _BindUnityObjectAttribute, true) as BindUnityObjectAttribute;
                if (oAttribute != null)
                {
                    var child = FindGameObject(oAttribute.Name);
                    if (child != null)
                    {
                        // A GameObject field receives the object itself. Any other field type
                        // receives GetComponent for that type, which can be null when the child
                        // lacks that component.
                        if (field.FieldType == typeof(GameObject))
                            field.SetValue(this, child);
                        else
                            field.SetValue(this, child.GetComponent(field.FieldType));
                    }
                    else
                    {
                        // Here, name is the GameObject's own name, because this method has no
                        // local variable of that name.
                        SyrinoLogger.LogError("View: GameObject:" + oAttribute.Name + " not found in View:" + name);
                    }
                }
            }
        }

        private GameObject FindGameObject(string objectName)
        {
            if (_cachedGameObjects == null)
                _cachedGameObjects = new Dictionary<string, GameObject>();

            if (_cachedGameObjects.TryGetValue(objectName, out var outgo))
                return outgo;

            var child = transform.FindChildDeep(objectName);
            if (child != null)
            {
                outgo = child.gameObject;
                _cachedGameObjects.Add(objectName, outgo);
                return outgo;
            }

            return null;
        }

        /// <summary>
        /// Only methods that have a found control are bound. The attribute's Bind receives the
        /// control, the method and this view.
        /// </summary>
        private void InitBindEventsAttribute(MethodInfo method)
        {
            var attrType = _BindActionAttribute;
            if (!method.IsDefined(attrType, true)) return;
            var oAttribute = Attribute.GetCustomAttribute(method, attrType, true) as BindActionAttribute;
            if (oAttribute == null) return;
            var contol = InitBindAtribute(oAttribute);
            if (contol != null)
                oAttribute.Bind(contol, method, this);
        }

        /// <summary>
        /// Repeats the property and method scans with the same binding flags as Awake, without
        /// binding anything, and reports for each attribute whether its control can be found.
        /// Distinct relies on BindAtributeInfo's own equality.
        /// </summary>
        public override BindAtributeInfo[] GetBindData()
        {
            var _type = FastGetType;
            var atributeList = new List<BindAtributeInfo>();
            var bindPropertyAll = _type.GetProperties(BindingFlags.Public
                                                      | BindingFlags.Instance
                                                      | BindingFlags.NonPublic
                                                      | BindingFlags.DeclaredOnly
                    )
                .Where(field => Attribute.IsDefined(field, _BindPropertyAttribute, true))
                .Select(field => Attribute.GetCustomAttribute(field, _BindPropertyAttribute, true) as BindPropertyAttribute);

            TestForAtribute(atributeList, bindPropertyAll);

            var bindEventsAll = _type.GetMethods(BindingFlags.Public
                                                 | BindingFlags.Instance
                                                 | BindingFlags.DeclaredOnly
                    )
                .Where(field => Attribute.IsDefined(field, _BindActionAttribute, true))
                .Select(method => Attribute.GetCustomAttribute(method, _BindActionAttribute, true)
                    as BindActionAttribute);
            TestForAtribute(atributeList, bindEventsAll);
            return atributeList.Distinct().ToArray();
        }

        /// <summary>
        /// Unlike InitBindAtribute, this does not clone. It checks the component first on the child
        /// and then on a PrefabContainer's Prefab. Attributes with a null ScriptType are left out
        /// of the report.
        /// </summary>
        private void TestForAtribute<TTypeAtr>(List<BindAtributeInfo> atributeList,
            IEnumerable<TTypeAtr> bindAllArtibutes)
            where TTypeAtr : BindAttribute
        {
            foreach (var bindPropertyArtibute in bindAllArtibutes)
            {
                var isFound = false;
                var child = transform.FindChildDeep(bindPropertyArtibute.ObjectName);
                if (child != null)
                {
                    if (child.GetComponent(bindPropertyArtibute.ScriptType) != null)
                    {
                        isFound = true;
                    }
                    else
                    {
                        PrefabContainer pc =
                            child.GetComponent<PrefabContainer>();
                        if (pc != null && pc.Prefab != null)
                            isFound = pc.Prefab.GetComponent(bindPropertyArtibute.ScriptType) != null;
                    }
                }

                if (bindPropertyArtibute.ScriptType != null)
                    atributeList.Add(new BindAtributeInfo
                        {
                            Description = string.Format("BT Элемент с именем \"{0}\" с компонентом: \"{1}\"{2}",
                                bindPropertyArtibute.ObjectName, bindPropertyArtibute.ScriptType.Name,
                                bindPropertyArtibute.Description == string.Empty
                                    ? string.Empty
                                    : ".\nПрименчание: " + bindPropertyArtibute.Description),
                            IsFound = isFound,
                            IsRequired = bindPropertyArtibute.IsRequired
                        }
                    );
            }
        }

        /// <summary>
        /// Returns the values of the enum type named by the view's ConfigEventInView attribute, or
        /// an empty array when the attribute is absent. As a side effect, it sets Events.EnumType.
        /// The enum's values must convert to int for Cast&lt;int&gt; to succeed.
        /// </summary>
        public override int[] GetEvents()
        {
            var myType = FastGetType;
            if (!Attribute.IsDefined(myType, _ConfigEventInViewAttribute, true))
                return new int[0];

            var oAttributeInView = (ConfigEventInViewAttribute) Attribute
                .GetCustomAttribute(FastGetType, _ConfigEventInViewAttribute, true);
            if (oAttributeInView == null) return new int[0];
            var events = Enum.GetValues(oAttributeInView.EnumType).Cast<int>();
            // The sequence is reused when it is already an int array. Otherwise it is copied into
            // one.
            var enmsValues = events as int[] ?? events.ToArray();
            Events.EnumType = oAttributeInView.EnumType;
            return enmsValues;
        }

        /// <summary>
        /// The lambda body must be a member access, such as () =&gt; Score. Its member name, Score,
        /// selects the binding, and setvalue is written to the control's property. Any other body
        /// shape makes the cast throw. The view property itself is not written.
        /// </summary>
        protected void OnPropertyChanged<TProperty>(System.Linq.Expressions.Expression<Func<TProperty>> property, object setvalue)
        {
            var memberExpression = (System.Linq.Expressions.MemberExpression) property.Body;
            var name = memberExpression.Member.Name;
            // Calls made before Awake, or for a name without BindProperty, always log. A missing
            // optional control returns silently.
            if (_binderPropertyDict == null || !_binderPropertyDict.ContainsKey(name))
            {
                SyrinoLogger.LogError("BT OnPropertyChanged: _binderPropertyDict donot contains key " + name);
                return;
            }

            var bpd = _binderPropertyDict[name];
            if (bpd.Reciver == null)
            {
                if (bpd.isRequired)
                    SyrinoLogger.LogError("BT OnPropertyChanged: _binderPropertyDict donot contains key " + name);
                return;
            }

            bpd.ReciverProperty.SetValue(bpd.Reciver, setvalue, null);
        }

        /// <summary>
        /// This mirrors OnPropertyChanged but reads the control's property and casts the result to
        /// TProperty. It returns default(TProperty) whenever the binding or the control is missing.
        /// </summary>
        protected TProperty GetPropertyValue<TProperty>(System.Linq.Expressions.Expression<Func<TProperty>> property)
        {
            var memberExpression = (System.Linq.Expressions.MemberExpression) property.Body;
            var name = memberExpression.Member.Name;
            if (_binderPropertyDict == null)
            {
                SyrinoLogger.LogError("BT OnPropertyChanged: _binderPropertyDict donot  not found " + name);
                return default(TProperty);
            }

            if (!_binderPropertyDict.ContainsKey(name))
            {
                SyrinoLogger.LogError("BT OnPropertyChanged: _binderPropertyDict donot contains key " + name);
                return default(TProperty);
            }

            var bpd = _binderPropertyDict[name];
            if (bpd.Reciver == null)
            {
                if (bpd.isRequired)
                    SyrinoLogger.LogError("BT OnPropertyChanged: _binderPropertyDict donot contains key " + name);
                return default(TProperty);
            }

            return (TProperty) bpd.ReciverProperty.GetValue(bpd.Reciver, null);
        }

        /// <summary>
        /// Syncs model values once before the first frame. Overrides of Start and Update need to
        /// call base to keep syncing.
        /// </summary>
        public virtual void Start()
        {
            SetAllValue();
        }

        public virtual void Update()
        {
            SetAllValue();
        }

        /// <summary>
        /// For each listed name, this reads the model property and assigns the result to the view's
        /// own property through its setter. For example, a model Score of 5 sets the view's Score
        /// to 5 on every call. Null model values are skipped, so the view keeps its last value.
        /// </summary>
        public void SetAllValue()
        {
            if (_updateProperty != null)
                foreach (var prop in _updateProperty)
                {
                    BinderPropertyData bpd;
                    if (_binderPropertyDict.TryGetValue(prop, out bpd))
                    {
                        if (bpd.ModelViewBindProperty == null)
                        {
                            SyrinoLogger.LogError("BT ModelViewBindProperty == null in " + prop);
                            continue;
                        }

                        var value = bpd.ModelViewBindProperty.GetValue(modelView, null);
                        if (value != null)
                            bpd.SenderProperty.SetValue(this, value, null);
                    }
                    else
                    {
                        SyrinoLogger.LogError("BT _updateProperty contains " + prop + " , but _binderPropertyDict not contains ");
                    }
                }
        }
    }
}
