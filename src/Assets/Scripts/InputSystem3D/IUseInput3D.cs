/*
 * Receiver of 3D input press, begin and end positions, exposing its GameObject and a destroyed
 * flag.
 */
using UnityEngine;

namespace Assets.Scripts.InputSystem3D
{
    public interface IUseInput3D
    {
        GameObject gameObject { get; }

        bool IsDestroy { get; }

        void OnInputPress(Vector3 position);
        void OnInputBegin(Vector3 position);
        void OnInputEnd(Vector3 position);
    }
}
