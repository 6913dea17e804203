/*
 * Edit-mode helper for a text component wrapped by NotSerializedTextComponent. In play mode, Awake
 * sets that component's Enable to true and removes the helper at once. ValidateCorrectComponents
 * requires a RectTransform and a valid text component, which it fetches lazily. When either check
 * fails, it logs an error and destroys the helper.
 */
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Extensions;
using UI.Extensions.Adapters;
using UnityEngine;

namespace UI.Extensions
{
    [ExecuteInEditMode]
    public class LocalizeDesignTextHelper : MonoBehaviour
    {
        private string _oldKey;
        private NotSerializedTextComponent _textOriginal;
        private NotSerializedTextComponent _textLocalize;
        private GameObject _localizeClone;
        private bool _isDestroy;

        private void DestroyComponent()
        {
            // Destroy takes effect later, so this flag makes any later validation return false
            // right away instead of repeating the checks and logs.
            _isDestroy = true;
            Destroy(this);
        }

        private bool ValidateCorrectComponents()
        {
            if (_isDestroy) return false;
            if (!(transform is RectTransform))
            {
                Debug.LogError("Don't attach LocalizeDesineTextHelper", gameObject);
                DestroyComponent();
                return false;
            }

            if (_textOriginal == null)
            {
                _textOriginal = NotSerializedTextComponent.GetComponent(gameObject);
            }

            if (_textOriginal == null || !_textOriginal.IsValid)
            {
                Debug.LogError("_textOriginal is null", gameObject);
                DestroyComponent();
                return false;
            }

            return true;
        }

        private void Awake()
        {
            if (Application.isPlaying)
            {
                var textOriginal = NotSerializedTextComponent.GetComponent(gameObject);
                if (textOriginal != null)
                {
                    textOriginal.Enable = true;
                }
                DestroyComponent();
                return;
            }
        }
    }
}
