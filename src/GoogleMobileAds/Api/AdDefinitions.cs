namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Predefined positions for a banner ad.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Top is 0, so an unset AdPosition field or default(AdPosition) means Top.
        /// </summary>
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        /// <summary>
        /// The values are explicit so each position keeps its number if members are reordered or
        /// inserted. Change a number only together with anything that stores or passes positions as
        /// integers.
        /// </summary>
        BottomRight = 5
    }

    /// <summary>
    /// Gender for the ad request.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown gender
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Male gender
        /// </summary>
        Male = 1,

        /// <summary>
        /// Female gender
        /// </summary>
        Female = 2
    }
}

namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    #region Common IGoogleMobileAdsClient Interfaces

    /// <summary>
    /// Ad listener interface that dispatches mobile ad lifecycle events.
    /// </summary>
    internal interface IAdListener
    {
        /// <summary>
        /// Called when an ad is received.
        /// </summary>
        void FireAdLoaded();

        /// <summary>
        /// Called when an ad request has failed.
        /// </summary>
        /// <param name="message">Failure message returned by admob</param>
        void FireAdFailedToLoad(string message);

        /// <summary>
        ///  Called when an Activity is created in front of the app (e.g. an
        ///  interstitial is shown, or an ad is clicked and launches a new
        ///  Activity).
        /// </summary>
        void FireAdOpened();

        /// <summary>
        /// Called when an ad is about to close.
        /// </summary>
        void FireAdClosing();

        /// <summary>
        /// Called when the user is about to return to the application after
        /// clicking on an ad.
        /// </summary>
        void FireAdClosed();

        /// <summary>
        /// Called when an ad leaves the application (e.g., to go to the
        /// browser).
        /// </summary>
        void FireAdLeftApplication();
    }

    #endregion
}
