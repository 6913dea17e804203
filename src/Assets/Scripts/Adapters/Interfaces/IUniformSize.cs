/*
 * Contract for an object that exposes a parent transform, a settable position and a 2D size, with
 * a flag saying whether that size may be changed.
 */
using UnityEngine;

namespace Assets.Scripts.Adapters.Interfaces
{
    public interface IUniformSize
    {
        bool isNull { get; }
        Transform Parant { get; }
        Vector3 Position { get; set; }
        Vector2 Size { get; }
        bool CanChangeSize { get; }
        float Width { get; }
        float Height { get; }
        void ChangeSize(Vector2 newSize);
    }
}
