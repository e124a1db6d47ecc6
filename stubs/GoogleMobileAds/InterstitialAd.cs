// Stands in for the Google Mobile Ads interstitial ad: loads at once, shows and closes, used up.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        // Test-only: how many interstitials have been shown in this process (tests may reset it).
        public static int ShownCount { get; set; }

        readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            if (MobileAds.LoadsFail) return;
            loaded = true;
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            ShownCount++;
            Console.WriteLine("[Ads] Interstitial ad shown (" + adUnitId + ")");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; }
    }
}
