/*
 * Suspends a coroutine until the object found at maskPath is clicked.
 */
using UnityEngine;

internal class WaitClickTutorialMask : CustomYieldInstruction
{
	private bool _isClicked;

	private PointerClickListener _listener;

	/// <summary>
	/// GameObject.Find returns only active objects, so the mask must exist and be active when this
	/// is constructed.
	/// </summary>
	public WaitClickTutorialMask(string maskPath)
	{
		GameObject mask = GameObject.Find(maskPath);
		_listener = mask.GetComponent<PointerClickListener>();
		if (_listener == null)
		{
			_listener = mask.AddComponent<PointerClickListener>();
		}
		_listener.Init();
		_listener.Clicked += OnClicked;
	}

	public override bool keepWaiting
	{
		get { return !_isClicked; }
	}

	/// <summary>
	/// Unsubscribes so the handler runs once per instance.
	/// </summary>
	private void OnClicked()
	{
		_listener.Clicked -= OnClicked;
		_isClicked = true;
	}
}
