/*
 * Holds one row of resource-table filters: path substrings to include and to exclude, type names
 * to show, and two reference flags.
 */
using UnityEngine;

namespace Zentenex.Modules.ResourcesSystem
{
    public class ResourceTableCell
    {
        [SerializeField]
        public string[] PathContains;
        [SerializeField]
        public string[] PathNoContains;
        [SerializeField]
        public string[] TypesView;
        [SerializeField]
        public bool UseReference;
        [SerializeField]
        public bool FindNotNullReference;

        /// <summary>
        /// Returns the given cell unchanged and does not read position.
        /// </summary>
        public static ResourceTableCell DrawPropertyCell(Rect position, ResourceTableCell item)
        {
            return item;
        }
    }
}
