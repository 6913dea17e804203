/*
 * Lazily resolves a component by GameObject name and type. BindingDictionaryMap scans an object's
 * instance properties for CacheProperty and records, for each property name, the GameObject name
 * and the property's type. FindComponent later fills Component from the scene.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Zentenex.Architecture.BaseClasses.Attributes;
using UnityEngine;

namespace Zentenex.Architecture.BaseClasses {
    internal class CacheProps {
        private readonly string _nameGo;
        private readonly Type _typeComponent;

        private static readonly Type _cachePropertyType = typeof( CacheProperty );

        public UnityEngine.Object Component { get; private set; }

        public CacheProps( string nameGo, Type typeComponent ) {
            _nameGo = nameGo;
            _typeComponent = typeComponent;
        }

        public void FindComponent() {
            GameObject go = GameObject.Find( _nameGo );

            // If no GameObject has that name, Component keeps its previous value, which is null on
            // first use.
            if( go == null ) {
                return;
            }

            Component = go.GetComponent( _typeComponent );
        }

        public static void BindingDictionaryMap( Dictionary<string, CacheProps> dic, MonoBehaviour source ) {
            PropertyInfo[] info = source.GetType().GetProperties( BindingFlags.Instance |
                                                                  BindingFlags.Public |
                                                                  BindingFlags.NonPublic );
            foreach( var p in info ) {
                if( !p.IsDefined( _cachePropertyType, true ) ) {
                    continue;
                }

                var attr = Attribute.GetCustomAttribute( p, _cachePropertyType, true ) as CacheProperty;

                if( attr == null ) {
                    continue;
                }

                // Entries are keyed by property name and overwritten, so binding again replaces
                // earlier entries of the same name instead of throwing.
                dic[p.Name] = new CacheProps( attr.NameGo, p.PropertyType );
            }
        }
    }
}
