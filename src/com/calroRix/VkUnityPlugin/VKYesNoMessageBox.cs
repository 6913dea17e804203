/*
 * Queues yes/no prompts and shows them one at a time. The chosen callback runs before the next
 * prompt is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.calroRix.VkUnityPlugin
{
	/// <summary>
	/// Message is displayed and the two actions are called by the buttons. CustomData is not read
	/// in this file.
	/// </summary>
	public class YesNoTaskData
	{
		public Action OnYesButton { get; set; }
		public Action OnNoButton{ get; set; }
		public string Message{ get; set;}
		public object[] CustomData{ get; set; }
	}

	public class VKYesNoMessageBox : QueueWorker<YesNoTaskData>
	{
		public Text Message;
	    
		private void Start()
	    {
			Message = GetComponentInChildren<Text> ();
	    }

		protected override void StartProcessing()
		{
	        // для показа взад идущих окон
	        gameObject.SetActive(true);
	        Message.text = _current.Element.Message;
	    }

		public void OkButtonClicked()
		{
			// The callback runs first and must be set, because invoking a null action throws
			// NullReferenceException.
			_current.Element.OnYesButton.Invoke ();
			// Hides the box only when this was the last prompt. Otherwise the next prompt replaces
			// the text.
			if (_current.NextElement == null)
				gameObject.SetActive (false);

			ProccessNext ();
		}

		public void CancelButtonClicked()
		{
			_current.Element.OnNoButton.Invoke ();
			if (_current.NextElement == null)
				gameObject.SetActive (false);

			ProccessNext ();
		}
	}
}
