/*
 * Editor helper that spreads the direct children of this object along one axis: child number i is
 * moved by Step times i, so the first child stays put and each later one moves further.
 */
using UnityEngine;

namespace Assets.Scripts.EditorHelpScripts
{
    public class ChangePosition : MonoBehaviour
    {
        public int Axis;
        public float Step;
        public bool isLocal;

        [ContextMenu("Execute")]
        public void Execute()
        {
            int i = 0;
            foreach (Transform child in transform)
            {
                var pos = isLocal ? child.localPosition : child.position;
                // Axis indexes the Vector3, so 0, 1 and 2 pick x, y and z; with Step 2, the third
                // child (i = 2) moves by 4.
                pos[Axis] += Step * i;
                if (isLocal)
                {
                    child.localPosition = pos;
                }
                else
                {
                    child.position = pos;
                }

                i++;
            }
        }
    }
}
