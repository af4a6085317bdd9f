/*
 * Ad-targeting gender; Unknown is the zero default.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,

        Male,

        Female
    }
}
