/*
 * Generic singleton base for MonoBehaviours, with deferred callbacks and cached scene lookups.
 * Awake makes the first instance of T the singleton, fills the per-type property cache and runs
 * Init. It then marks initialization complete, unless the subclass opts to call CompleteInitialize
 * itself. Execute either runs a callback at once or queues it until CompleteInitialize fires and
 * clears the queues. GetCacheValue resolves CacheProperty-marked properties by GameObject name on
 * demand.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using JetBrains.Annotations;
using UnityEngine;
using Assets.Scripts.Helpers;

namespace Zentenex.Architecture.BaseClasses {
    public class InstanceBase<T> : MonoBehaviour where T : InstanceBase<T> {
        /// <summary>
        /// Static fields in a generic class exist once per closed type, so each T has its own
        /// cache, instance and completion flag.
        /// </summary>
        private static readonly Dictionary<string, CacheProps> _dataProps = new Dictionary<string, CacheProps>();

        protected static T _instance;

        [SerializeField]
        private bool _canDestroy;

        public static event Action OnInitialized;

        /// <summary>
        /// This event will called only for next subscribes. Only if this instance is already activated
        /// or Instance already exist if OnInitialized event will not call. All events will cleaning after calling.
        /// </summary>
        protected static event Action<T> OnInitializedWithInstance;

        /// <summary>
        /// Overriding this to return true makes Awake skip CompleteInitialize; the subclass must
        /// call it later or queued Execute callbacks never run.
        /// </summary>
        protected virtual bool CustomComleteInitialize {
            get
            {
                return false;
            }
        }

        public static bool IsCompleteItilialize { get; private set; }

        public static T Instance {
            get
            {
                if( _instance == null ) {
                    // Reading Instance before the first Awake throws; callers can check
                    // IsInitialized first.
                    throw new NullReferenceException( "Use metod before Init. _instance == null class:" + typeof( T ).FullName );
                }

                return _instance;
            }
        }

        public static bool IsInitialized {
            get
            {
                return _instance != null;
            }
        }

        /// <summary>
        /// Execute action after initialize.
        /// </summary>
        public static void Execute( [NotNull]Action action ) {
            // An instance that exists but has not completed initialization still gets the callback
            // queued, not run.
            if( IsInitialized && IsCompleteItilialize ) {
                action();
            } else {
                OnInitialized += action;
            }
        }

        /// <summary>
        /// Execute action after initialize.
        /// </summary>
        public static void Execute( [NotNull]Action<T> action ) {
            if( IsInitialized && IsCompleteItilialize ) {
                action( Instance );
            } else {
                OnInitializedWithInstance += action;
            }
        }

        protected void Awake() {
            if( _instance == null ) {
                // The singleton survives scene loads unless _canDestroy is set or the application
                // is not playing.
                if( !_canDestroy && Application.isPlaying ) {
                    DontDestroyOnLoad( gameObject );
                }

                _instance = this as T;

                CacheProps.BindingDictionaryMap( _dataProps, this );

                Init();

                if( !CustomComleteInitialize ) {
                    CompleteInitialize();
                }
            } else {
                if( _instance != this ) {
                    // Any later copy destroys its whole GameObject, not just this component.
                    Destroy( gameObject );
                }
            }
        }

        protected void CompleteInitialize() {
            IsCompleteItilialize = true;

            if( OnInitialized != null ) {
                OnInitialized();
            }

            if( OnInitializedWithInstance != null ) {
                OnInitializedWithInstance(_instance);
            }

            // Handlers are dropped after firing, so each queued callback runs at most once.
            OnInitialized = null;
            OnInitializedWithInstance = null;
        }

        protected TProperty GetCacheValue<TProperty>( Expression<Func<TProperty>> property ) where TProperty : UnityEngine.Object {
            // The lambda must be a plain member access such as () => SomeProp; any other body
            // fails this cast.
            var expression = (MemberExpression)property.Body;
            var memberName = expression.Member.Name;

            if( !_dataProps.ContainsKey( memberName ) ) {
                Debug.LogWarningFormat( this, "InstanceBase<{0}>:: GetCacheValue() Not found: {1}", GetType().Name, memberName );
                return null;
            }

            CacheProps properties = _dataProps[memberName];

            // The Equals(null) check also catches components that Unity has destroyed, which
            // triggers a fresh scene search.
            if( properties.Component == null || properties.Component.Equals( null ) ) {
                properties.FindComponent();
            }

            return properties.Component as TProperty;
        }

        public virtual void Init() {
        }
    }
}
