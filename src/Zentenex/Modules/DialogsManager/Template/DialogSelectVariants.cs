/*
 * Information dialog that also lists selectable variants as toggles in one ToggleGroup. Each
 * AddVariant call instantiates the variant prefab, stores the caller's ID in CallBackList and
 * makes the toggle write its list index to ResultIndex when switched on. ActiveInput enables or
 * disables all variant toggles and the close buttons together.
 */
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Helper;
using Zentenex.Modules.DialogsManager.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Zentenex.Modules.DialogsManager.Template
{
    [ConfigEventInView(typeof(DialogEvents))]
    public class DialogSelectVariants : DialogInfo
    {
        [SerializeField]
        [BindPrefab("Other", "VariantToggle")]
        [HideInInspector] protected GameObject VariantPrefab;
        private ToggleGroup _group;

        /// <summary>
        /// Uses _group, which only AddVariant sets, so at least one variant must be added first.
        /// </summary>
        protected void ActiveInput(bool value)
        {
            // Every variant toggle under the group, on or off, follows the input state.
            foreach (var toggle in _group.GetComponentsInChildren<Toggle>(true))
            {
                toggle.interactable = value;
            }

            if (CloseButton != null)
            {
                CloseButton.interactable = value;
            }

            if (CloseButtonRes != null)
            {
                CloseButtonRes.interactable = value;
            }
        }

        public void AddVariant(string ID, string text, bool isActive = false)
        {
            var tr = Instantiate(VariantPrefab).transform;

            if (_group == null)
            {
                _group = transform.FindChildDeep("SelectVariants").GetComponent<ToggleGroup>();
            }

            tr.SetParent(_group.transform, false);
            var variant = tr.GetChild(0).GetComponent<Toggle>();
            variant.group = _group;

            // The index is read before the ID is appended, so it matches the ID's slot. For
            // example, the third variant added gets id 2, and CallBackList[2] holds its ID.
            int id = CallBackList.Count;
            CallBackList.Add(ID);

            variant.onValueChanged.AddListener(on =>
            {
                if (on)
                {
                    ResultIndex = id;
                }
            });

            // The prefab is expected to have the Toggle as child 0 and the label Text as child 1.
            tr.GetChild(1).GetComponent<Text>().text = text;
            // Set after the listener is attached, so when this switches the toggle on, the
            // listener records its index in ResultIndex.
            variant.isOn = isActive;
        }
    }
}
