namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Each member's number is set explicitly, so reordering them leaves the values unchanged.
    /// </summary>
    public enum Gender
    {
        // An unknown gender.
        Unknown = 0,

        // The user is a male.
        Male = 1,

        // The user is a female.
        Female = 2
    }
}
