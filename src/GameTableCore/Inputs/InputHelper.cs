/*
 * Returns the current frame's touches from Unity's legacy Input API.
 */
using UnityEngine;

namespace GameTableCore.Inputs
{
    public class InputHelper
    {
        public static Touch[] GetTouches()
        {
            return Input.touches;
        }
    }
}
