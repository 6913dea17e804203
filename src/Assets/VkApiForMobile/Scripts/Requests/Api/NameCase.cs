/*
 * VK grammatical case codes for names, as lower-case identifiers.
 */
namespace Assets.VkApiForMobile.Scripts.Requests.Api
{
    public enum NameCase
    {
        nom,
        gen,
        dat,
        acc,
        ins,
        abl
    }
}
