/*
 * Converts a drag threshold in centimetres to pixels once at Start and sets it on the EventSystem,
 * using this object's EventSystem when none is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PhysicalDragThreshold : MonoBehaviour
{
	private const float inchToCm = 2.54f;

	[SerializeField] private EventSystem eventSystem;
	[SerializeField] private float _dragThresholdCM = 0.5f;

	private void Start()
	{
		if (eventSystem == null)
		{
			eventSystem = GetComponent<EventSystem>();
		}

		SetDragThreshold();
	}

	private void SetDragThreshold()
	{
		if (eventSystem != null)
		{
			// Centimetres are converted to inches, then to pixels: 0.5 cm at 254 dpi gives 50
			// pixels.
			eventSystem.pixelDragThreshold = (int)(_dragThresholdCM * Screen.dpi / inchToCm);
		}
	}
}
