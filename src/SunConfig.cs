/*
 * Draws an on-screen IMGUI panel whose sliders edit the attached Light's intensity, bounce
 * intensity and spot angle while running. The GUI matrix is scaled so a layout sized for a
 * reference width fills the screen.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class SunConfig : MonoBehaviour
{
    private Light _light;
    [SerializeField]
    private float _width = 1024;

    private void OnEnable()
    {
        _light = GetComponent<Light>();
    }

    void OnGUI()
    {
        Scale();
        if(_light == null)
        {
            return;
        }
        GUILayout.Space(20);
        GUILayout.Label("Intensity: " + _light.intensity.ToString("F2"), GUILayout.Width(150));
        // Slider ranges: intensity 0 to 20, bounce intensity 0 to 5, spot angle 0 to 179.
        _light.intensity = GUILayout.HorizontalSlider(_light.intensity, 0, 20, GUILayout.Width(150));



        GUILayout.Label("BounceIntensity: " + _light.bounceIntensity.ToString("F2"), GUILayout.Width(150));
        _light.bounceIntensity = GUILayout.HorizontalSlider(_light.bounceIntensity, 0, 5, GUILayout.Width(150));



        GUILayout.Label("SpotAngle: " + _light.spotAngle.ToString("F2"), GUILayout.Width(150));
        _light.spotAngle = GUILayout.HorizontalSlider(_light.spotAngle, 0, 179, GUILayout.Width(150));

    }

    private void Scale()
    {
        var camera = Camera.main;

        // Without a main camera the GUI matrix is left as it was.
        if (camera == null)
        {
            return;
        }

        // Height follows the main camera's aspect: with width 1024 and aspect 16:9, height is 576,
        // and on a 1920x1080 screen both scale factors are 1.875.
        var height = _width / camera.aspect;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity,
            new Vector3(Screen.width / _width, Screen.height / height, 1.0f));
    }

}
