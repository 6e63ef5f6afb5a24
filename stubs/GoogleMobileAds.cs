// Stand-in for the ad SDK's AdSize and AdRequest, which the first commit lacks, and for the ad
// service: AdServiceClient shows no ad, it prints what it would show.
using System;

namespace GoogleMobileAds.Api {
	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest {
	}
}

namespace GoogleMobileAds.Common {
	using GoogleMobileAds.Api;

	internal class AdServiceClient : IGoogleMobileAdsBannerClient, IGoogleMobileAdsInterstitialClient {
		private AdPosition position;
		private bool loaded;

		public void CreateBannerView (string adUnitId, AdSize adSize, AdPosition position) => this.position = position;
		public void CreateInterstitialAd (string adUnitId) { }
		public void LoadAd (AdRequest request) => loaded = true;
		public bool IsLoaded () => loaded;
		public void ShowBannerView () => Console.WriteLine("* ad: banner shown at " + position);
		public void HideBannerView () => Console.WriteLine("* ad: banner hidden");
		public void DestroyBannerView () { }
		public void DestroyInterstitial () { }

		public void ShowInterstitial () {
			Console.WriteLine("* ad: interstitial shown");
			loaded = false;
		}
	}
}
