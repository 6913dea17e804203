/*
 * Base for dialogs that fire serialized Unity events at fixed points of their lifetime. On Start
 * the create event fires, then the create-complete event fires at once or waits for the subclass.
 * Closing fires the close event and, unless _isCustomCloseDestroy is set, destroys the game object
 * after firing the close-complete event. The create, create-complete and close-complete event
 * fields are set to null after firing, so each runs at most once per instance.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.UI.Views.Shared;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.UI.Dialogs
{
    public abstract class BlankDialog : BaseUIView
    {
        [SerializeField]
        private bool _isCreate, _isCreateComplete, _isCustomCloseDestroy, _isCustomCreateComplete;

        [SerializeField]
        private UnityEvent _onCreate, _onClose, _onCreateComplete, _onCloseComplete;

        private readonly object _lockObject = new object();

        public void DestroyDialogGameObject()
        {
            if (this.IsDestroyGameObjectOrScr())
                return;

            if (_onCloseComplete != null)
            {
                _onCloseComplete.Invoke();
                _onCloseComplete = null;
            }
            Destroy(gameObject);
        }

        protected void CreateCompete()
        {
            lock (_lockObject)
            {
                _isCreateComplete = true;
                if (_onCreateComplete != null)
                    _onCreateComplete.Invoke();
                _onCreateComplete = null;
            }
        }

        public T OnCloseCompeted<T>([NotNull] UnityAction action)
            where T : BlankDialog
        {
            lock (_lockObject)
                _onCloseComplete.AddListener(action);
            // Returns this cast to T so calls can be chained on the concrete dialog type.
            return (T)this;
        }

        private void Start()
        {
            lock (_lockObject)
            {
                _isCreate = true;
                if (_onCreate != null)
                    _onCreate.Invoke();
                _onCreate = null;
            }

            // With _isCustomCreateComplete set, the subclass must call CreateCompete itself or
            // _onCreateComplete never fires.
            if (!_isCustomCreateComplete)
                CreateCompete();
        }

        protected override void Close()
        {
            _onClose.Invoke();
            if (!_isCustomCloseDestroy)
                DestroyDialogGameObject();
            base.Close();
        }
    }
}
