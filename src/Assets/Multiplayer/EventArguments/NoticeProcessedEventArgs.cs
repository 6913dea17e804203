/*
 * Identifies a processed notice by its Guid.
 */
using System;

namespace Assets.Multiplayer.EventArguments
{
    internal class NoticeProcessedEventArgs : EventArgs
    {
        public NoticeProcessedEventArgs(Guid noticeId)
        {
            NoticeId = noticeId;
        }

        public Guid NoticeId { get; private set; }
    }
}
