/*
 * Shows a touch's length, duration and angle, each rounded to two decimals, plus its direction
 * string, on four UI Text fields.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Components
{
  class TouchInfoComponent : MonoBehaviour
  {
    [SerializeField]
    private Text _touchLength;
    [SerializeField]
    private Text _touchTime;
    [SerializeField]
    private Text _touchAngle;
    [SerializeField]
    private Text _direction;

    public void UpdateData(float length, double time, float angle, string direction)
    {
      // Invariant culture keeps a dot as the decimal separator on any device locale, so 3.14159
      // shows as 3.14.
      _touchLength.text = System.Math.Round(length, 2).ToString(CultureInfo.InvariantCulture);
      _touchTime.text = System.Math.Round(time, 2).ToString(CultureInfo.InvariantCulture);
      _touchAngle.text = System.Math.Round(angle, 2).ToString(CultureInfo.InvariantCulture);
      _direction.text = direction;
    }
  }
}
