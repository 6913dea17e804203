/*
 * Registers inspector-listed transforms as object pools once PoolServices is reached through
 * InstanceBase, naming each pool after its transform, then hides the transform. A context-menu
 * action pads each child of those transforms with copies of its first grandchild up to a set
 * count.
 */
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.PoolManger;
using UnityEngine;

namespace Extensions
{
    public class ReservedPoolInitialize : MonoBehaviour
    {
        [SerializeField]
        private Transform[] _poolsReserved;

        [SerializeField]
        private bool _categoryIsString;

        [SerializeField]
        private int _cloneCount;

        private void Awake()
        {
            InstanceBase<PoolServices>.Execute(PoolInit);
        }

        private void PoolInit()
        {
            foreach (var t in _poolsReserved)
            {
                var pool = new PoolZone(t);
                InstanceBase<PoolServices>.Instance.RegistredPool(t.name, pool);

                pool.RegisterContentGo(_categoryIsString);
                t.gameObject.SetActive(false);
            }
        }

        [ContextMenu("CloneElements")]
        private void CloneElements()
        {
            foreach (var t in _poolsReserved)
            {
                for (var j = 0; j < t.childCount; j++)
                {
                    var childElement = t.GetChild(j);
                    // With _cloneCount 5 and a child holding 2 items, 3 copies of the first item
                    // are made; a child with no items is skipped, as there is nothing to copy.
                    var needCloneCount = _cloneCount - childElement.childCount;
                    if (needCloneCount <= 0 || childElement.childCount == 0)
                    {
                        continue;
                    }

                    var cloneElement = childElement.GetChild(0);

                    for (var i = 0; i < needCloneCount; i++)
                    {
                        // Copies go under the same child with worldPositionStays false, so they
                        // keep the source's local position, rotation and scale.
                        Instantiate(cloneElement, childElement, false);
                    }
                }
            }
        }
    }
}
