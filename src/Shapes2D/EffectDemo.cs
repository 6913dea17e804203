/*
 * Spawns a new TapEffect at the world point under each mouse click or touch.
 */
using UnityEngine;

namespace Shapes2D
{
    public class EffectDemo : MonoBehaviour
    {
        public TapEffect tapEffect;

        void Update()
        {
            if (InputUtils.MouseDownOrTap())
            {
                Vector2 mouse = InputUtils.MouseOrTapPosition();
                Vector3 pos = InputUtils.InputToWorldPosition(mouse);
                Instantiate(tapEffect, pos, Quaternion.identity);
            }
        }
    }
}
