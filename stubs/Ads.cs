// Stand-ins for the Unity Ads and Google Mobile Ads services. There is no ad network here: Unity
// Ads is ready only when the host or a test says so, and the native ad loader serves one blank
// placeholder ad that names the ad unit it was loaded for.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool ready;
        public static bool IsReady() => ready;
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdLoader
    {
        readonly string adUnitId;
        AdLoader(string adUnitId) { this.adUnitId = adUnitId; }

        public event EventHandler<UnifiedNativeAdEventArgs> OnUnifiedNativeAdLoaded;

        public void LoadAd(AdRequest request) =>
            OnUnifiedNativeAdLoaded?.Invoke(this, new UnifiedNativeAdEventArgs { nativeAd = new UnifiedNativeAd(adUnitId) });

        public class Builder
        {
            readonly string adUnitId;
            public Builder(string adUnitId) { this.adUnitId = adUnitId; }
            public Builder ForUnifiedNativeAd() => this;
            public AdLoader Build() => new AdLoader(adUnitId);
        }
    }

    public class UnifiedNativeAd
    {
        readonly string adUnitId;
        readonly Texture2D icon = new Texture2D(1, 1) { name = "ad icon" }, adChoices = new Texture2D(1, 1) { name = "AdChoices" };
        /// <summary>The ad's main images; an ad may come with none.</summary>
        public readonly List<Texture2D> images = new List<Texture2D> { new Texture2D(1, 1) { name = "ad image" } };
        /// <summary>The views registered for the network to track impressions and clicks on.</summary>
        public GameObject iconView, adChoicesView, callToActionView;
        public bool destroyed;

        internal UnifiedNativeAd(string adUnitId) { this.adUnitId = adUnitId; }

        public List<Texture2D> GetImageTextures() => new List<Texture2D>(images);
        public Texture2D GetIconTexture() => icon;
        public Texture2D GetAdChoicesLogoTexture() => adChoices;
        public string GetHeadlineText() => "Test ad for " + adUnitId;
        public string GetBodyText() => "Placeholder ad served for ad unit " + adUnitId;
        public string GetCallToActionText() => "Open " + adUnitId;
        public bool RegisterIconImageGameObject(GameObject view) { iconView = view; return true; }
        public bool RegisterAdChoicesLogoGameObject(GameObject view) { adChoicesView = view; return true; }
        public bool RegisterCallToActionGameObject(GameObject view) { callToActionView = view; return true; }
        public void Destroy() => destroyed = true;
    }

    public class UnifiedNativeAdEventArgs : EventArgs
    {
        public UnifiedNativeAd nativeAd;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }
}
