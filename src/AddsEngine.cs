using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

// On "AddEngine" in the welcome scene: survives the switch to the game, carries the menu's choices
// into it, and drives the banner and the interstitial.
public class AddsEngine : MonoBehaviour {

	public bool soundenabled = true;
	public string playernickname;
	public bool vrmode;
	public string bannerAdUnitId;
	public string interstitialAdUnitId;

	private IGoogleMobileAdsBannerClient banner;
	private IGoogleMobileAdsInterstitialClient interstitial;

	void Awake () {
		DontDestroyOnLoad(gameObject);
		interstitial = new AdServiceClient();
		interstitial.CreateInterstitialAd(interstitialAdUnitId);
		interstitial.LoadAd(new AdRequest());
	}

	//top: the welcome screen, bottom: the game's menu
	public void ShowBanner(bool top) {
		if(banner==null){
			banner = new AdServiceClient();
			banner.CreateBannerView(bannerAdUnitId, AdSize.SmartBanner, top ? AdPosition.Top : AdPosition.Bottom);
			banner.LoadAd(new AdRequest());
		}
		banner.ShowBannerView();
	}

	//destroy: the next ShowBanner creates the banner anew
	public void hideAdds(bool destroy) {
		if(banner==null)return;
		banner.HideBannerView();
		if(destroy){
			banner.DestroyBannerView();
			banner = null;
		}
	}

	public void ShowInterstitial() {
		if(interstitial.IsLoaded()){
			interstitial.ShowInterstitial();
			interstitial.LoadAd(new AdRequest());
		}
	}
}
