/*
 * Keeps one persistent ad controller alive across scenes: it starts the ad SDK and sets listeners
 * for interstitial, rewarded and banner ads, and exposes banner and rewarded-video calls. The
 * interstitial and rewarded listeners mute the Music and Effects buses while an ad plays audio,
 * restore them afterwards, and fetch a new ad once one closes. ShowRewardedVideo stores a callback
 * in a shared field, and the rewarded listener runs it later when a view completes.
 */
using UnityEngine;
using Heyzap;
using DarkTonic.MasterAudio;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class AdsManager : MonoBehaviour {
	private static AdsManager _instance;
	/// <summary>
	/// Set by ShowRewardedVideo; each call replaces the previous callback, and it stays set after
	/// it has run.
	/// </summary>
	private TweenCallback success;

	/// <summary>
	/// Finds the scene instance on first access and caches it; it stays null if the scene has no
	/// AdsManager.
	/// </summary>
	public static AdsManager instance {
		get {
			if (_instance == null)
                _instance = FindObjectOfType(typeof(AdsManager)) as AdsManager;

			return _instance;
		}
	}

	void Awake() {
		DontDestroyOnLoad (gameObject);
	}

	void Start () {
        Application.targetFrameRate = 30;

		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
		
		HZInterstitialAd.AdDisplayListener interstitialListener = delegate (string adState, string adTag) {
			// Fetching as soon as an interstitial hides means the next one can be ready.
			if (adState.Equals("hide")) {
				HZInterstitialAd.Fetch();
			}

			if (adState.Equals("audio_starting")) {
				MasterAudio.MuteBus("Music");
				MasterAudio.MuteBus("Effects");
			}
			// Effects always comes back, but Music only when the player's "Music" preference is 0 (on),
			// so an ad never overrides a user mute.
			if (adState.Equals("audio_finished")) {
				MasterAudio.UnmuteBus("Effects");
				if(PlayerPrefs.GetInt("Music") == 0)
					MasterAudio.UnmuteBus("Music");
			}
			
		};
		HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate (string adState, string adTag) {
			if (adState.Equals("incentivized_result_complete")) {
				if(success != null)
					success();
				HZIncentivizedAd.Fetch();
			}
			if (adState.Equals("incentivized_result_incomplete")) {
				HZIncentivizedAd.Fetch();
			}

			if (adState.Equals("audio_starting")) {
				MasterAudio.MuteBus("Music");
				MasterAudio.MuteBus("Effects");
			}
			if (adState.Equals("audio_finished")) {
				MasterAudio.UnmuteBus("Effects");
				if(PlayerPrefs.GetInt("Music") == 0)
					MasterAudio.UnmuteBus("Music");
			}
			
		};
		HZBannerAd.AdDisplayListener bannerListener = delegate (string adState, string adTag) {
			if(adState == "error"){
				HZBannerAd.Destroy();
				// After a banner error the banner is dropped and ShowBanner is tried again 10
				// seconds later; the true argument makes that delay ignore Time.timeScale.
				DOVirtual.DelayedCall(10f, ShowBanner, true);
			}
		};
        HZInterstitialAd.SetDisplayListener(interstitialListener);
		HZIncentivizedAd.SetDisplayListener(incentivizedListener);
		HZBannerAd.SetDisplayListener(bannerListener);

        PaymentManagerAndroid.init();
	}

	public bool RewardedVideoIsInitialized() {
		// Also acts as a prefetch: when no rewarded ad is ready it starts a fetch and returns
		// false, so callers can poll it.
		if(HZIncentivizedAd.IsAvailable()){
			return true;
		}else{
			HZIncentivizedAd.Fetch();
			return false;
		}
	}

	public void ShowBanner() {
        // When the NoAds pref is 1 no banner is shown, and that includes the timed retry after an
        // error.
        if (ObscuredPrefs.GetInt("NoAds") == 1)
            return;

		Debug.Log("BANNER SHOW NOW");
		HZBannerShowOptions showOptions = new HZBannerShowOptions ();
		showOptions.Position = HZBannerShowOptions.POSITION_TOP;
		HZBannerAd.ShowWithOptions (showOptions);
	}

	public void HideBanner() {
		HZBannerAd.Hide();
	}

	public void ShowRewardedVideo(TweenCallback callback) {
		// The callback is stored even when no ad is available; in that case nothing is shown and
		// the callback waits for a later completed view.
		success = callback;
		if(HZIncentivizedAd.IsAvailable()){
			HZIncentivizedAd.Show();
		}
	}
}
