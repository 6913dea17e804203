/*
 * On Awake, registers its transform as the Input3DController's input layer when initialized.
 */
using UnityEngine;

namespace Assets.Scripts.InputSystem3D
{
    public class Input3DLayer : MonoBehaviour
    {
        public void Awake()
        {
            if (Input3DController.IsInitialized)
                Input3DController.Instance.UpdateLayer(transform);
        }
    }
}
