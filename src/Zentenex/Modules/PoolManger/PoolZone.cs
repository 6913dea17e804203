/*
 * Holds pooled Unity objects under one container Transform, grouped by a category key that is
 * either a Type or a string. Each category has a child Transform of the container and a stack of
 * stored objects. Add reparents an object under its category child and pushes it, and Get pops the
 * most recently added live object. RegisterContentGo and InitBakeElements fill the stacks from
 * children already in the hierarchy, and Clear destroys them all.
 */
using System;
using System.Collections.Generic;
using Zentenex.Helper;
using UnityEngine;

namespace Zentenex.Modules.PoolManger
{
    public class PoolZone
    {
        readonly Transform _content;

        readonly Dictionary<object, Transform> _categories;

        readonly Dictionary<object, Stack<UnityEngine.Object>> _elelemts;

        public PoolZone(Transform contnet)
        {
            _content = contnet;

            _categories = new Dictionary<object, Transform>();
            _elelemts = new Dictionary<object, Stack<UnityEngine.Object>>();
        }

        /// <summary>
        /// Uses Unity's overloaded equality, so a destroyed container counts as null even while the
        /// C# reference is still set.
        /// </summary>
        public bool IsDestroy => _content == null || _content.Equals(null);
        public bool IsInit => _content != null;
        public bool IsEmpty => _categories == null || _categories.Count == 0;

        /// <summary>
        /// The two listed names both map to GameObject. Any other name is matched against the short
        /// name of every type in every loaded assembly. The break ends only the inner loop, so a
        /// match in a later assembly replaces an earlier one, and null means no match.
        /// </summary>
        Type GetTypeContent(string typeName)
        {
            switch (typeName)
            {
                case "GameObject": return typeof(GameObject);
                case "Transform": return typeof(GameObject);
            }

            Type type = null;
            foreach(var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach(var t in asm.GetTypes())
                {
                    if (t.Name == typeName)
                    {
                        type = t;
                        break;
                    }
                }
            }
            return type;
        }


        /// <summary>
        /// With categoryIsString the child name is the key; otherwise it is resolved to a Type, and
        /// children whose names match no type are skipped. Existing stacks are reused, so a second
        /// call pushes the same objects again.
        /// </summary>
        public void RegisterContentGo(bool categoryIsString = false)
        {
            for (var i = 0; i < _content.childCount; i++)
            {
                var category = _content.GetChild (i);

                // Get Key //
                var name = category.name;
                object key;

                if(categoryIsString)
                    key = name;
                else
                    key = GetTypeContent(name);

                if (key != null)
                {
                    _categories[key] = category;

                    // Get Values //
                    Stack<UnityEngine.Object> element;
                    if (!_elelemts.ContainsKey(key))
                    {
                        element = _elelemts[key] = new Stack<UnityEngine.Object> (category.childCount);
                    }
                    else
                    {
                        element = _elelemts[key];
                    }

                    for (var j = 0; j < category.childCount; j++)
                    {
                        var child = category.GetChild (j);
                        element.Push (child.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// On first use a category gets a fresh empty stack. Its Transform is found by searching
        /// under _content for the key's string form, or is created as a new child with that name.
        /// </summary>
        Transform GetCategory(object category)
        {
            if (!_categories.ContainsKey(category))
            {
                _elelemts[category] = new Stack<UnityEngine.Object>();

                Transform tr = _content.FindChildDeep(category.ToString());
                if (tr == null)
                {
                    var go = new GameObject(category.ToString());
                    go.transform.SetParent(_content);
                    tr = go.transform;
                }

                _categories.Add(category, tr);
            }

            return _categories[category];
        }

        /// <summary>
        /// Only children whose name equals the string form of a key in typesDic are used. Example:
        /// the key typeof(Rigidbody) matches a child named "UnityEngine.Rigidbody", because
        /// Type.ToString returns the full name.
        /// </summary>
        public void InitBakeElements(Dictionary<object, Type> typesDic)
        {
            for (var i = 0; i < _content.childCount; i++)
            {
                var category = _content.GetChild(i);
                var key = TryGetKey(category.name, typesDic);

                if (key != null)
                {
                    var content = GetCategory(key);
                    TryGetValues(_elelemts[key], content, typesDic[key]);
                }
            }
        }

        object TryGetKey(string value, System.Collections.IDictionary dic)
        {
            foreach (var key in dic.Keys)
                if (value == key.ToString())
                    return key;
            return null;
        }

        /// <summary>
        /// For GameObject, each child's GameObject is pushed. For any other type the first child
        /// decides: if it has that component, the component of every child is pushed, or null for a
        /// child that lacks it.
        /// </summary>
        void TryGetValues(Stack<UnityEngine.Object> elements, Transform content, Type typeElement)
        {
            if (content.childCount == 0)
                return;
            
            var firstEl = content.GetChild(0);
            if (typeElement == typeof(UnityEngine.GameObject))
            {
                for (var i = 0; i < content.childCount; i++)
                {
                    var ch = content.GetChild(i);
                    elements.Push(ch.gameObject);
                }
            }
            else if (firstEl.GetComponent(typeElement))
            {
                for (var i = 0; i < content.childCount; i++)
                {
                    var ch = content.GetChild(i).GetComponent(typeElement);
                    elements.Push(ch);
                }
            }
        }

        void Add(object category, UnityEngine.Object element, Transform tr)
        {
            if (IsDestroy)
                return;

            var parent = GetCategory(category);

            if(tr.parent != parent)
                tr.SetParent(parent, false);

            _elelemts[category].Push(element);
        }

        public void Add(object category, GameObject element) => Add(category, element, element.transform);

        public void Add(object category, MonoBehaviour element) => Add(category, element, element.transform);

        public UnityEngine.Object Get(object category)
        {
            UnityEngine.Object obj = null;
            if (_elelemts.ContainsKey(category))
            {
                Stack<UnityEngine.Object> stack = _elelemts[category];
                // Objects destroyed while pooled compare equal to null and are discarded until a
                // live one is found or the stack is empty. An unknown category also returns null.
                while (stack.Count != 0 && obj == null)
                {
                    obj = _elelemts[category].Pop ();
                }
            }
            return obj;
        }

        public void Clear()
        {
            _elelemts.Clear();
            for (var i = _content.childCount - 1; i >= 0; i--)
            {
                var child = _content.GetChild(i);
                UnityEngine.Object.Destroy(child.gameObject);
            }

            _categories.Clear();
        }
    }
}
