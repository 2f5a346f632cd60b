// Stand-in for the Google Mobile Ads SDK, not the SDK: no network and no screen. What the player
// would see or the SDK would report is printed to standard output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Console.WriteLine($"MobileAds initialised with app id {appId}");
    }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdRequest
    {
        readonly Dictionary<string, string> extras;

        AdRequest(Dictionary<string, string> extras) { this.extras = extras; }

        public override string ToString() => string.Concat(extras.Select(e => $" {e.Key}={e.Value}"));

        public class Builder
        {
            readonly Dictionary<string, string> extras = new Dictionary<string, string>();

            public Builder AddExtra(string key, string value)
            {
                extras[key] = value;
                return this;
            }

            public AdRequest Build() => new AdRequest(new Dictionary<string, string>(extras));
        }
    }

    public class BannerView
    {
        readonly string adUnitId;
        readonly AdPosition position;

        /// <summary>
        /// This stub ignores the size argument, whereas the SDK uses it to size the banner.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.position = position;
        }

        public void LoadAd(AdRequest request) => Console.WriteLine($"banner {adUnitId} loaded at {position}{request}");
        public void Show() => Console.WriteLine($"banner {adUnitId} shown");
        public void Hide() => Console.WriteLine($"banner {adUnitId} hidden");
        public void Destroy() => Console.WriteLine($"banner {adUnitId} destroyed");
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public event EventHandler<EventArgs> OnAdClosed;

        // The SDK loads nothing without an ad unit id.
        public void LoadAd(AdRequest request)
        {
            // Loading finishes at once in this stub, so IsLoaded is true straight after LoadAd,
            // whereas the SDK loads over the network and reports the result later.
            loaded = !string.IsNullOrEmpty(adUnitId);
            Console.WriteLine(loaded ? $"interstitial {adUnitId} loaded{request}" : "interstitial failed to load: no ad unit id");
        }

        public bool IsLoaded() => loaded;

        // The player closes the ad as soon as it is shown.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine($"interstitial {adUnitId} shown");
            Console.WriteLine($"interstitial {adUnitId} closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
            Console.WriteLine($"interstitial {adUnitId} destroyed");
        }
    }
}
