/*
 * Converts a bool into the '1' or '0' character that request parameters expect.
 */
namespace Assets.VkApiForMobile.Scripts.Helpers
{
	public static class VkHelperExtensions
	{
		public static char ToInt(this bool value)
		{
			return value ? '1' : '0';
		}
	}
}
