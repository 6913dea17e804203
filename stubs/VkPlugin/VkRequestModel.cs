// Stand-in for the VK plugin (Assets.VkApiForMobile): VkRequestModel, one VK API call with its status, errors and result.
using System;
using System.Threading;
using Assets.VkApiForMobile.Scripts.Helpers;
using Newtonsoft.Json.Linq;

namespace Assets.VkApiForMobile.Scripts.Requests
{
    /// <summary>
    /// Keeps the request address that the generator had built when the model was made (the
    /// generator is shared and reused). The request ends once: with a result, with the error limit
    /// reached, or marked invalid; OnCompleteRequest is raised then.
    /// </summary>
    public class VkRequestModel : IInternalVkRequestModel
    {
        private static int _lastId;
        private bool _completed;

        public VkRequestModel(VkHelper.RequestGenerator request, string method)
        {
            RequestId = Interlocked.Increment(ref _lastId);
            RequestUrl = request.ToString();
            RequestParamsCount = request.ParamsCount;
            Method = method;
        }

        public event Action<VkRequestModel> OnCompleteRequest;

        public int RequestId { get; private set; }
        public string Method { get; private set; }
        public string RequestUrl { get; private set; }
        public int RequestParamsCount { get; private set; }
        public ExecuteStatus Status { get; private set; }

        public int ErrorCount { get; private set; }
        public int? LastErrorCode { get; private set; }
        public string LastError { get; private set; }

        public string Result { get; private set; }
        public JObject JsonResult { get; private set; }
        public bool IsSuccess { get { return _completed && JsonResult != null; } }

        /// <summary>The value of a query parameter given with its '=', e.g. "group_id=" gives "42"; null if absent.</summary>
        public string GetUrlParam(string nameWithEquals)
        {
            int query = RequestUrl.IndexOf('?');
            int at = query < 0 ? -1 : RequestUrl.IndexOf(nameWithEquals, query + 1, StringComparison.Ordinal);
            while (at > 0 && RequestUrl[at - 1] != '?' && RequestUrl[at - 1] != '&')
                at = RequestUrl.IndexOf(nameWithEquals, at + 1, StringComparison.Ordinal);
            if (at < 0) return null;
            int start = at + nameWithEquals.Length;
            int end = RequestUrl.IndexOf('&', start);
            return end < 0 ? RequestUrl.Substring(start) : RequestUrl.Substring(start, end - start);
        }

        public void SetError(int code, string error, int maxErrors)
        {
            if (_completed) return;
            ErrorCount++;
            LastErrorCode = code;
            LastError = error;
            if (ErrorCount >= maxErrors) Complete();
        }

        public void SetRequestResult(string result, JObject json)
        {
            if (_completed) return;
            Result = result;
            JsonResult = json;
            LastErrorCode = null;
            LastError = null;
            Complete();
        }

        /// <summary>Gives up on a request that cannot succeed; ErrorCount becomes int.MaxValue.</summary>
        public void InvalidRequest()
        {
            ErrorCount = int.MaxValue;
            Complete();
        }

        void IInternalVkRequestModel.ChangeExecuteStatus(ExecuteStatus status)
        {
            Status = status;
        }

        private void Complete()
        {
            if (_completed) return;
            _completed = true;
            Status = ExecuteStatus.Completed;
            var handler = OnCompleteRequest;
            if (handler != null) handler(this);
        }
    }
}
