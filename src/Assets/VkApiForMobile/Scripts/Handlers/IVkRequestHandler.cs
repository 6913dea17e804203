/*
 * Handler for VK request models that takes a local user and settings, accepts pushed and cancelled
 * requests, has an Update step, and reports its count and executing models.
 */
using System.Collections.Generic;
using Assets.VkApiForMobile.Scripts.Requests;

namespace Assets.VkApiForMobile.Scripts.Handlers
{
    public interface IVkRequestHandler
    {
        int RequestCount { get; }
        IEnumerable<VkRequestModel> ModelsExecuting { get; }
        void SetLocalUser(VkLocalUser localUser, VkSettings settings);
        void Push(VkRequestModel model);
        void Cancel(VkRequestModel model);
        void Update();
    }
}
