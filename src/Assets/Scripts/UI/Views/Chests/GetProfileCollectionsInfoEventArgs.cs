/*
 * Carries a ProfileCollectionsInfo to event handlers as EventArgs; the value is set only by the
 * constructor.
 */
using System;

namespace Assets.Scripts.UI.Views.Chests
{
    public class GetProfileCollectionsInfoEventArgs : EventArgs
    {
        public GetProfileCollectionsInfoEventArgs(ProfileCollectionsInfo collectionsInfo)
        {
            CollectionsInfo = collectionsInfo;
        }

        public ProfileCollectionsInfo CollectionsInfo { get; private set; }
    }
}
