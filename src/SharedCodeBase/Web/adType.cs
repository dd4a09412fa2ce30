/*
 * Ad formats, where banner is 1 and interstitial is 2.
 */
namespace SharedCodeBase.Web
{
    public enum adType
    {
        banner = 1,
        interstitial = 2
    }
}
