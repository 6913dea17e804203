/*
 * Kinds of advertisement; RewardedVideo is the only member.
 */
namespace Assets.Scripts.Advertisements
{
    public enum AdsTypes
    {
        RewardedVideo,
    }
}
