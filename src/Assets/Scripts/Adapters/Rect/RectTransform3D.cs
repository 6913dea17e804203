/*
 * Adapts a 3D object to IUniformSize. Its size comes from the shared mesh's local bounds, so the
 * transform's scale has no effect. The size cannot be changed.
 */
using Assets.Scripts.Adapters.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Adapters.Rect
{
    public struct RectTransform3D : IUniformSize
    {
        private readonly Transform _transform;
        private readonly MeshFilter _meshFilter;

        public RectTransform3D(Transform transform, MeshFilter mesh)
        {
            _transform = transform;
            _meshFilter = mesh;
        }

        public bool isNull => this._transform == null;
        public Transform Parant => _transform.parent;
        public Vector3 Position { get => _transform.position; set => _transform.position = value; }

        /// <summary>
        /// The Vector3 bounds size converts to Vector2, so depth is dropped; a 2×3×4 mesh reports
        /// (2, 3).
        /// </summary>
        public Vector2 Size => _meshFilter.sharedMesh.bounds.size;

        public bool CanChangeSize => false;
        
        public float Width => Size.x;
        public float Height => Size.y;
        
        /// <summary>
        /// Only logs an error; callers should check CanChangeSize first.
        /// </summary>
        public void ChangeSize(Vector2 newSize) => Debug.LogError("This object not support ChangeSize()");
    }
}
