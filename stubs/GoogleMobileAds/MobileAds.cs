// Stands in for the Google Mobile Ads SDK's MobileAds, AdRequest and the small types (GoogleMobileAds.Api): no network.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // Test-only: while true, LoadAd leaves ads unloaded and raises nothing (the "ad failed to load" path).
        public static bool LoadsFail { get; set; }

        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }
}
