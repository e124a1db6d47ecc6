// Stands in for the Google Mobile Ads banner: loads at once and shows.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        readonly string adUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;

        public bool Shown { get; private set; }

        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            // Loads at once here, while the real SDK loads asynchronously and reports failures
            // through an event.
            if (MobileAds.LoadsFail) return;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (Shown) return;
            Shown = true;
            Console.WriteLine("[Ads] Banner shown (" + adUnitId + ")");
        }
    }
}
