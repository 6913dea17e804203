/*
 * Attributes that describe bindings between view members and scene objects. The base holds the
 * target component type, object name and flags, and the property and action variants add a field
 * or event member name. The prefab, object and event-enum attributes carry plain data. Only
 * BindActionAttribute has behaviour: Bind finds an event member on a component by name and
 * subscribes a method of another object to it.
 */
using System;
using System.Reflection;
using Zentenex.Architecture.MVVM.Attributes;
using UnityEngine;
using UnityEngine.Events; using Assets.Scripts.Helpers;

namespace Zentenex.Architecture.MVVM.Attributes {
    /// <summary>
    /// There is no AttributeUsage here, so the base attribute itself may be applied to any target.
    /// </summary>
    public class BindAttribute : Attribute {
        public Type ScriptType;
        public string ObjectName;
        public bool IsRequired;
        public string Description;
        public bool Awake;
    }

    [AttributeUsage( AttributeTargets.Property )]
    public class BindPropertyAttribute : BindAttribute {
        public string Field;
        public string UpdateModelViewPropName; //Можно не указывать, если событие будет удаленным, иначе это свойство в моделиВью что обновит это свойство

        public BindPropertyAttribute( Type type, string name, string field = "text", string description = "", bool isRequired = true, bool awake = false ) {
            Awake = awake;
            ScriptType = type;
            ObjectName = name;
            Field = field;
            Description = description;
            IsRequired = isRequired;
        }

        /// <summary>
        /// This constructor leaves Awake at false and requires a field name, pairing the binding
        /// with a model-view property name.
        /// </summary>
        public BindPropertyAttribute( string modelViewProp, Type type, string name, string field, string description = "", bool isRequired = true ) {
            UpdateModelViewPropName = modelViewProp;
            ScriptType = type;
            ObjectName = name;
            Field = field;
            Description = description;
            IsRequired = isRequired;
        }
    }

    [AttributeUsage( AttributeTargets.Method )]
    public class BindActionAttribute : BindAttribute {
        public string MethodName; //В этом свойстве не должно быть полей и оно должно быть типа UnityAction UnityAction<float>
        //Например это может быть OnValueChanged и в атрибуте указан будет MethodName

        private readonly Type _delegateType;

        /// <summary>
        /// Without an explicit delegate type, the handler is bound as a parameterless UnityAction.
        /// </summary>
        public BindActionAttribute( Type scriptType, string objectName, string methodName, string description = "", bool isRequired = true, bool awake = false ) : this( scriptType, typeof( UnityAction ), objectName, methodName, description, isRequired, awake ) { }

        public BindActionAttribute( Type scriptType, Type delegateType, string objectName, string methodName, string description = "", bool isRequired = true, bool awake = false ) {
            Awake = awake;
            ScriptType = scriptType;
            _delegateType = delegateType;
            ObjectName = objectName;
            MethodName = methodName;
            Description = description;
            IsRequired = isRequired;
        }

        //Если MethodName количество аргументов не равно 0 или 1, то произойдет ошибка о неверном типе делегата.
        public void Bind( Component control, MethodInfo method, System.Object parent ) {
            // The match is by type name, so UnityAction<float>, named UnityAction`1, passes as
            // well as UnityAction.
            if( _delegateType.Name.Contains( typeof( UnityAction ).Name ) ) {
                // The handler is looked up by name on parent against the delegate's signature; if
                // none fits, CreateDelegate throws.
                var action = Delegate.CreateDelegate( _delegateType, parent, method.Name, false );

                // MethodName may name either a property or a public field on the control, and a
                // property wins when both exist. For a Button, a MethodName of onClick resolves to
                // its click event property.
                PropertyInfo property = control.GetType().GetProperty( MethodName );
                FieldInfo field = control.GetType().GetField( MethodName );

                if( property == null && field == null ) {
                    throw new UnityException( "BT Не верно указанн MethodName в атрибуте BindEvent у объека с именем " + ObjectName );
                }

                MethodInfo m;
                System.Object eventOwner;

                if( property != null ) {
                    // AddListener is found by reflection on the member's declared type and invoked
                    // on its current value, so the event object must already exist.
                    m = property.PropertyType.GetMethod( "AddListener" );
                    eventOwner = property.GetValue( control, null );
                } else {
                    m = field.FieldType.GetMethod( "AddListener" );
                    eventOwner = field.GetValue( control );
                }

                m.Invoke( eventOwner, new object[] { action } );

                if( eventOwner == null ) {
                    return;
                }
            } else {
                throw new Exception( "BT Нужен код для эвентов с типом НЕ UnityAction" );
            }
        }
    }

    [AttributeUsage( AttributeTargets.Field )]
    public class BindPrefabAttribute : Attribute {
        public string Category;
        public string Key;

        public BindPrefabAttribute( string category, string key ) {
            Category = category;
            Key = key;
        }
    }

    [AttributeUsage( AttributeTargets.Field )]
    public class BindUnityObjectAttribute : Attribute {
        public string Name;

        public BindUnityObjectAttribute( string name ) {
            Name = name;
        }
    }

    [AttributeUsage( AttributeTargets.Class )]
    public class ConfigEventInViewAttribute : Attribute {
        public readonly Type EnumType;

        public ConfigEventInViewAttribute( Type type ) {
            EnumType = type;
        }
    }
}
