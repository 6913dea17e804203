/*
 * Serializable record of a request's URL, response, error, attempt count, extra data and callback.
 */
using System;

namespace com.calroRix.VkUnityPlugin
{
	[Serializable]
	public class VKRequest
	{
		public string response;
		public Error error;
		public int attempt;
		public Action<VKRequest> CallBackFunction;
		public object[] data;
		private string _url = string.Empty;
		public string fullurl = string.Empty;

		public bool needsToBeeConfirmed;
		
		/// <summary>
		/// Setting url clears fullurl, so a full URL built for the previous value is not kept.
		/// </summary>
		public string url
		{
			get { return _url; }
			set
			{
				_url = value;
				fullurl = string.Empty;
			}
		}
	}
}
