/*
 * Lets internal code set a request model's ExecuteStatus.
 */
namespace Assets.VkApiForMobile.Scripts.Requests
{
    internal interface IInternalVkRequestModel
    {
        void ChangeExecuteStatus(ExecuteStatus status);
    }
}
