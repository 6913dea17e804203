/*
 * Removes its own object outside debug builds and otherwise gives scene code a Show method that
 * opens the console.
 */
using UnityEngine;

namespace Helpers.LunarDebugHelper
{
    public class LunarMonoHelp : MonoBehaviour
    {


        private void Awake()
        {
            if (!Debug.isDebugBuild)
            {
                Destroy(gameObject);
            }
        }

        public void Show()
        {
            LunarNavigator.Show();
        }


    }
}
