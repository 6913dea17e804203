/*
 * Pools key/value data for an IMessageContent. BeginSetData takes a ViewConstructorData from a
 * static stack, or makes a new one when the stack is empty, binds it to the content and clears it.
 * Add or the indexer then fill it. Release passes the dictionary to the content's SetData and
 * pushes the holder back onto the stack for reuse. Nothing reaches the content until Release is
 * called.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Views.Shared;

namespace Assets.Scripts.Extensions {
    internal static class ViewConstructorExtension {
        /// <summary>
        /// Seeded with one entry, so the first builder needs no allocation; the stack then grows by
        /// one for each builder released.
        /// </summary>
        private static Stack<ViewConstructorData> _viewConstructors;

        static ViewConstructorExtension() {
            _viewConstructors = new Stack<ViewConstructorData>();
            _viewConstructors.Push(new ViewConstructorData());
        }

        public static ViewConstructor BeginSetData(this IMessageContent messageContent) {
            return new ViewConstructor(messageContent);
        }

        public struct ViewConstructor {
            private readonly ViewConstructorData _data;

            public ViewConstructor(IMessageContent messageContent) {
                // A second builder opened before the first is released finds the stack empty and
                // gets a fresh instance, so the two never share a dictionary.
                _data = _viewConstructors.Count > 0 ? _viewConstructors.Pop() : new ViewConstructorData();
                _data.Set(messageContent);
            }

            public ViewConstructor Add(string key, object value) {
                _data.Add(key, value);
                return this;
            }

            public object this[string key] {
                set { _data.Add(key, value); }
            }

            public void Release() {
                _data.Apply();
                _viewConstructors.Push(_data);
            }
        }

        private class ViewConstructorData {
            private IMessageContent _messageContent;
            private Dictionary<string, object> _data = new Dictionary<string, object>();

            public void Set(IMessageContent messageContent) {
                _messageContent = messageContent;
                _data.Clear();
            }

            public void Add(string key, object value) {
                // A repeated key overwrites the earlier value instead of throwing.
                _data[key] = value;
            }

            public void Apply() {
                _messageContent.SetData(_data);
            }
        }
    }
}
