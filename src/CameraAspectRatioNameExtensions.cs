/*
 * Names a camera's width-to-height aspect by the first threshold it falls below.
 */
using UnityEngine;

public static class CameraAspectRatioNameExtensions
{
    private static float[] _aspect = new[] {0.515f, 0.63f, 0.67f, 0.76f};
    private static string[] _names = new[] {"ix", "9:16", "2:3", "3:4"};

    public static string GetAspectRatioName(this Camera camera){

        float aspect = camera.aspect;

        // Thresholds rise, so an aspect of 0.6 passes 0.515 and returns "9:16"; any aspect at or
        // above 0.76 falls through to the last name.
        for(int i = 0; i < _aspect.Length; i++)
        {
            if(aspect < _aspect[i])
            {
                return _names[i];
            }
        }

        return _names[_names.Length - 1];
    }
}
