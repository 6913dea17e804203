/*
 * Content view filled from a string-keyed dictionary of values.
 */
using System.Collections.Generic;

namespace Assets.Scripts.UI.Views.Shared
{
    internal interface IMessageContent
    {
        void SetData(Dictionary<string, object> data);
    }
}
