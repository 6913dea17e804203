/*
 * Shows queued text messages one at a time in a child Text, and the OK button dismisses each one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.calroRix.VkUnityPlugin
{
	public class VKNotificationUI : QueueWorker<string> 
	{
		public Text message;

	    private void Start()
	    {
	        // Replaces any Text assigned in the inspector with the first Text found in the
	        // children.
	        message = gameObject.GetComponentInChildren<Text>();
	    }

	    public void Notity(string message)
	    {
	        Add(message);
	    }

	    protected override void StartProcessing()
		{
	        // для показа взад идущих окон
	        gameObject.SetActive(true);
			// Moves the panel last among its siblings so it draws above them.
			transform.SetAsLastSibling ();
			message.text = _current.Element;
		}

		public void Notify(com.calroRix.VkUnityPlugin.VKRequest r)
		{
			// Empty messages are skipped.
			if (string.IsNullOrEmpty (r.error.error_msg) == false)
				Add (r.error.error_msg);
		}

		public void onOkButton()
		{
			message.text = string.Empty;
			// Hides the panel only when nothing else is queued. Otherwise ProccessNext shows the
			// next message in place.
			if (_current.NextElement == null)
					gameObject.SetActive (false);
			ProccessNext ();
		}
	}
}
