/*
 * Request states from None and WaitExecute through Executing to Completed or Canceled.
 */
namespace Assets.VkApiForMobile.Scripts.Requests
{
    public enum ExecuteStatus
    {
        None,
        WaitExecute,
        Executing,
        Completed,
        Canceled
    }
}
