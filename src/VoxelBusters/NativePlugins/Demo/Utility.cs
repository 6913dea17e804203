/*
 * Requests a screenshot named Screenshot.png when the component starts, and builds that file's
 * path under persistentDataPath for reading it back.
 */
using System.IO;
using UnityEngine;


namespace VoxelBusters.NativePlugins.Demo
{
	public class Utility : MonoBehaviour
	{
		private void Start()
		{
			ScreenCapture.CaptureScreenshot("Screenshot.png");
		}

		public static string GetScreenshotPath()
		{
			return Path.Combine(Application.persistentDataPath, "Screenshot.png");
		}
	}
}
