/*
 * Holds one ad campaign parsed from a JSON node and shows it as a full-screen interstitial. The
 * constructor reads the fields and then starts downloading the image that matches the current
 * orientation. The image goes into a file under persistent data named after campaignId, unless a
 * file over 100 bytes is already there. CanShowInterstitial can require that cached file, that the
 * target app is not installed and that a per-campaign PlayerPrefs counter is under its limit.
 * ShowInterstitial loads the file into the shared interstitial panel, sizes the panel and its
 * close button, and fades them in through ImageTransition; the static DismissInterstitial then
 * takes down what the show set up.
 */
using System.Collections;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;

using PELRETIX;

public class AdCampaign {

	/// <summary>
	/// CacheIfNeeded must come after the field assignments, because both the cache path and the URL
	/// it fetches are built from campaignId and the image URLs.
	/// </summary>
	public AdCampaign(JSONNode json) {
		this.campaignId = json[AdCampaign.CAMPAIGN_ID].Value;
		this.protocol = json[AdCampaign.PROTOCOL].Value;
		this.status = json[AdCampaign.STATUS].AsInt;
		this.iconUrl = json[AdCampaign.ICON_URL].Value;
		this.storeUrl = json[AdCampaign.STORE_URL].Value;
		this.imageUrlPortrait = json[AdCampaign.IMAGE_URL_PORTRAIT].Value;
		this.imageUrlLandscape = json[AdCampaign.IMAGE_URL_LANDSCAPE].Value;
		this.repeatValue = json[AdCampaign.REPEAT].AsInt;

		CacheIfNeeded();
	}

	public string campaignId { get; private set; }
	public string protocol { get; private set; }
	public int status { get; private set; }
	public string iconUrl { get; private set; }
	public string storeUrl { get; private set; }
	public string imageUrlPortrait { get; private set; }
	public string imageUrlLandscape { get; private set; }
	public int repeatValue { get; private set; }

	/// <summary>
	/// Rebuilt on every read from campaignId, and the setter does nothing; for campaign id abc the
	/// path is persistentDataPath + "/abc", with no file extension.
	/// </summary>
	public string PNGCachePath {
		get {
			return Application.persistentDataPath + "/" + campaignId;
		}
		private set {

		}
	}

	/// <summary>
	/// PlayerPrefs key for this campaign's counter, for example REPEAT_COUNTER_abc for id abc; the
	/// setter does nothing.
	/// </summary>
	public string repeatCounterKey {
		get {
			return AdCampaign.REPEAT_COUNTER_TAG + campaignId;
		}
		private set {
			
		}
	}

	public const string CAMPAIGN_ID = "campaign_id";
	public const string PROTOCOL = "protocol";
	public const string STATUS = "status";
	public const string ICON_URL = "icon_url";
	public const string STORE_URL = "store_url";
	public const string IMAGE_URL_PORTRAIT = "image_url_portrait";
	public const string IMAGE_URL_LANDSCAPE = "image_url_landscape";
	public const string REPEAT = "repeat";
	
	private const string REPEAT_COUNTER_TAG = "REPEAT_COUNTER_";

	/// <summary>
	/// Shared by all campaigns: holds an EventSystem that ShowInterstitial created because the
	/// scene had none, so DismissInterstitial removes only that one and not a scene's own.
	/// </summary>
	private static GameObject _tempEventSystem;

	/// <summary>
	/// Time scale saved before an interstitial paused the game; it starts at 1, so a dismiss with
	/// no earlier pause restores normal speed.
	/// </summary>
	private static float _savedTimeScale = 1.0f;

	/// <summary>
	/// The base gets exactly one trailing separator, so a sibling folder whose name starts with the
	/// same text does not match. A campaignId with .. segments that climb out of the folder fails
	/// the check.
	/// </summary>
	private bool IsPNGCachePathInPersistentData() {
		string basePath = Path.GetFullPath(Application.persistentDataPath)
			.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath(PNGCachePath);
		return fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
	}

	/// <summary>
	/// Callback for the image download; writes the bytes as received, without checking that they
	/// decode as an image.
	/// </summary>
	void StorePNG(byte[] bArr) {
		if (!IsPNGCachePathInPersistentData()) {
			SymeFenSDKManager.Instance.utils.DebugLog("Invalid cache path for campaign " + campaignId);
			return;
		}
		File.WriteAllBytes(PNGCachePath, bArr);
		SymeFenSDKManager.Instance.utils.DebugLog("PNG successfully saved to " + PNGCachePath);
	}

	public bool IsPNGCached() {
		// A file of 100 bytes or fewer counts as not cached, so CacheIfNeeded fetches an empty or
		// very short download again.
		return IsPNGCachePathInPersistentData() && File.Exists(PNGCachePath) && new FileInfo(PNGCachePath).Length > 100;
	}

	public void CacheIfNeeded() {
		if (!IsPNGCached()) {
			// The image is chosen by the orientation at this moment; a later rotation does not
			// fetch the other image, because the cached file then already exists.
			SymeFenSDKManager.Instance.nerworkUtils.FetchBytesFromUrl(
				this.StorePNG, 
				PELRETIX.Utils.GetOrientation() == PELRETIX.Utils.Orientation.Portrait ? imageUrlPortrait : imageUrlLandscape);
		}
	}

	/// <summary>
	/// Reads the stored count (0 if absent), adds one and stores the new count only while it stays
	/// within repeatValue. With repeatValue 3 and a stored 3, the new value 4 is over the limit, so
	/// the method returns false and 3 stays stored.
	/// </summary>
	public bool ShiftRepeatCounter() {
		int val = PlayerPrefs.GetInt(repeatCounterKey);
		val++;

		if (val > repeatValue) {
			return false;
		} 

		PlayerPrefs.SetInt(repeatCounterKey, val);
		return true;
	}

	/// <summary>
	/// Each flag turns on one check; a check whose flag is false counts as passed, so passing false
	/// for all three returns true.
	/// </summary>
	public bool CanShowInterstitial(bool considerImageCaching, bool considerAppInstallation, bool considerRepeatCounter) {
		bool imageCachingBool = considerImageCaching ? IsPNGCached() : true;
		bool appInstalledBool = considerAppInstallation ? !SymeFenSDKManager.Instance.utils.IsAppInstalled(protocol) : true;
		bool repeatCounterBool = considerRepeatCounter ? ValidRepeatCounter() : true;

		return imageCachingBool && appInstalledBool && repeatCounterBool;
	}

	bool ValidRepeatCounter() {
		// True while the stored count is below repeatValue; with repeatValue 3, the counts 0, 1
		// and 2 pass.
		return PlayerPrefs.GetInt(repeatCounterKey, 0) < repeatValue;
	}

	public void ResetRepeatValue() {
		PlayerPrefs.SetInt(repeatCounterKey, 0);
	}

	/// <summary>
	/// The delay uses real time, so it still runs out while a pause holds time scale at 0. The file
	/// is read without a check, so the image must already be cached, as CanShowInterstitial can
	/// verify.
	/// </summary>
	public IEnumerator ShowInterstitial(float delay) {
		yield return new WaitForSecondsRealtime(delay);

		// Load the texture that exists in the cache
		Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		// LoadImage replaces the 1x1 placeholder with the size of the decoded image.
		tex.LoadImage(File.ReadAllBytes(PNGCachePath));

		RawImage img = SymeFenSDKManager.Instance.interstitialPanel.GetComponent<RawImage>();

		// assign the imasge; the texture of an earlier showing was made here too and goes
		if (img.texture != null)
			UnityEngine.Object.Destroy(img.texture);
		img.texture = tex;
 
		// On screens of 6 inches or less, the image takes a larger share of the screen than on
		// bigger ones.
		float desiredImageScale = SymeFenSDKManager.Instance.GetScreenInches() <= 6 ? 0.915625f : 0.68619794f;

		// obtain image orientation
		PELRETIX.Utils.Orientation imgOrientation = (img.texture.height > img.texture.width) ? PELRETIX.Utils.Orientation.Portrait : PELRETIX.Utils.Orientation.Landscape;

		// When the image orientation differs from the device orientation, the larger share is used
		// whatever the screen size.
		if (imgOrientation != PELRETIX.Utils.GetOrientation()) {
			desiredImageScale = 0.915625f;
		}
		// the proper most of the screen will obtain the desired image surface area
		float imageScaleRatio = (float)img.texture.height / img.texture.width;
		// A 1080-pixel-wide screen at 0.915625 gives (int)988.875 = 988.
		int scaledImageWidthIfPortrait = (int)(Screen.width * desiredImageScale);
		int scaledImageHeightIfLandscape = (int)(Screen.height * desiredImageScale);

		// now in order for the image to have the same aspect ratio as the asset loaded (for example 1080x960 0.8888...)
		// we chose as reference the set best fitting value for the orientation and
		// calculated, according the aspect ratio of the image, the other one
		RectTransform panel = SymeFenSDKManager.Instance.interstitialPanel.GetComponent<RectTransform>();
		// In portrait the width is fixed and the height derived, so 988 wide at ratio 0.889 gives
		// a panel about 988 x 878; landscape fixes the height and divides it by the ratio.
		if (PELRETIX.Utils.GetOrientation() == PELRETIX.Utils.Orientation.Portrait) {
			// device is in portrait mode - we fit the width
			panel.sizeDelta = new Vector2(scaledImageWidthIfPortrait, scaledImageWidthIfPortrait * imageScaleRatio);
		} else {
			// device is in landscape mode - we fit the height
			panel.sizeDelta = new Vector2(scaledImageHeightIfLandscape / imageScaleRatio, scaledImageHeightIfLandscape);
		}

		RectTransform rtrnInterstitial = SymeFenSDKManager.Instance.interstitialPanel.transform as RectTransform;
	
		// Put the close button in the upper left corner
		Transform trnCloseButton = rtrnInterstitial.GetChild(0);
		// The close button is taken to be the panel's first child, as it is in ImageTransition and
		// DismissInterstitial too.
		trnCloseButton.localPosition = new Vector3(rtrnInterstitial.rect.xMin, rtrnInterstitial.rect.yMax, trnCloseButton.localPosition.z);

		// Fetch the button
		Button btnCloseButton = trnCloseButton.gameObject.GetComponent<Button>();

		// Fix the sizes of the button
		float closeButtonsize = (PELRETIX.Utils.GetOrientation() == PELRETIX.Utils.Orientation.Portrait ? scaledImageWidthIfPortrait : scaledImageHeightIfLandscape) / 8f + .5f;
		// One eighth of the fitted side plus half a pixel, raised to 48 when it falls below 0.3 x
		// 160 = 48. For example, 988/8 + 0.5 = 124 stays, and 300/8 + 0.5 = 38 becomes 48.
		closeButtonsize = (closeButtonsize / 160) < .3f ? 48 : closeButtonsize;

		// Assign sizes
		btnCloseButton.image.rectTransform.sizeDelta = new Vector2 (closeButtonsize, closeButtonsize);

		// The close button needs an EventSystem to receive clicks, so one is created only when
		// none exists and is saved for DismissInterstitial to remove.
		if(EventSystem.current == null) {
			_tempEventSystem = new GameObject ("EventSystem", typeof(EventSystem));
			_tempEventSystem.gameObject.AddComponent<StandaloneInputModule> ();
		}

		// Background is an optional sibling found by name; it fades to alpha 0.75 while the panel
		// fades to 1, both over kInternalInterstitialAnimation seconds.
		Transform background = SymeFenSDKManager.Instance.interstitialPanel.transform.parent.Find("Background");
		if(background != null) {
			background.gameObject.SetActive(true);
			SymeFenSDKManager.Instance.StartCoroutine(ImageTransition(background.gameObject.GetComponent<RawImage>(), 
                                                                     SymeFenSDKManager.Instance.constants.configs.kInternalInterstitialAnimation, 
			                                                         0.75f));
		}

		SymeFenSDKManager.Instance.interstitialPanel.gameObject.SetActive(true);
		SymeFenSDKManager.Instance.StartCoroutine(ImageTransition(SymeFenSDKManager.Instance.interstitialPanel.GetComponent<RawImage>(), 
		                                                         SymeFenSDKManager.Instance.constants.configs.kInternalInterstitialAnimation, 
		                                                         1.0f));
		// The view is reported when the fades start, not when they finish.
		SymeFenSDKManager.Instance.nerworkUtils.AnalyticsInterstitialHit(protocol, NetworkUtils.EventLabel.View);
	}

	/// <summary>
	/// Both transitions of one show run this and share the root canvas scaleFactor, which grows
	/// from 0.1 to 1 while alpha rises from 0.1. Unscaled time keeps the animation running at time
	/// scale 0, and the Time.timeScale &gt; 0 test stops the second call from saving 0 over the
	/// first call's value.
	/// </summary>
	IEnumerator ImageTransition(RawImage image, float duration, float max_alpha) {
		if(SymeFenSDKManager.Instance.constants.configs.kEnablePauseOnInterstitial && Time.timeScale > 0) {
			_savedTimeScale = Time.timeScale;
			Time.timeScale = 0;
		}

		image.canvas.rootCanvas.scaleFactor = 0.1f;
		image.color = new Color(image.color.r, image.color.g, image.color.b, 0.1f); // initial value of image alpha
		// With duration 0.5 and max_alpha 0.75, alpha rises by 1.5 per second; with duration 0 the
		// loop never runs, and the assignments after it apply the final values at once.
		float changePerSecondAlpha = max_alpha / duration;
		float changePerSecondScale = 1.0f / duration;

		float totalTime = 0;
		while(totalTime < duration) {
			totalTime += Time.unscaledDeltaTime;
			image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a + Time.unscaledDeltaTime * changePerSecondAlpha);
			image.canvas.rootCanvas.scaleFactor += Time.unscaledDeltaTime * changePerSecondScale;

			if (image.canvas.rootCanvas.scaleFactor >= 1) {
				image.canvas.rootCanvas.scaleFactor = 1;
			}
			if (image.color.a >= max_alpha) {
				image.color = new Color(image.color.r, image.color.g, image.color.b, max_alpha);
			}
			yield return new WaitForEndOfFrame();
		}

		// Sets the exact end values, whatever the last frame step left behind.
		image.canvas.rootCanvas.scaleFactor = 1;
		image.color = new Color(image.color.r, image.color.g, image.color.b, max_alpha);

		// The close button appears only after a fade has finished; with two transitions running,
		// whichever ends first shows it.
		if(SymeFenSDKManager.Instance.interstitialPanel.transform.childCount > 0) {
			Transform closeButton = SymeFenSDKManager.Instance.interstitialPanel.transform.GetChild(0);
			closeButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Reports the click first, because opening the store URL can take the user out of the app.
	/// </summary>
	public void OpenUrl() {
		SymeFenSDKManager.Instance.nerworkUtils.AnalyticsInterstitialHit(this.protocol, NetworkUtils.EventLabel.Click);
		Application.OpenURL(this.storeUrl);
	}

	/// <summary>
	/// Static because it works on the shared panel and static state, not on one campaign. It
	/// restores the saved time scale whenever pausing is configured, even if this show did not
	/// pause.
	/// </summary>
	public static void DismissInterstitial() {
		if(SymeFenSDKManager.Instance.constants.configs.kEnablePauseOnInterstitial) {
			Time.timeScale = _savedTimeScale;
		}

		if (_tempEventSystem != null) {
			GameObject.DestroyImmediate(_tempEventSystem, true); // hack: only way to get rid of this fake temporary event system
			_tempEventSystem = null;
		}

		Transform background = SymeFenSDKManager.Instance.interstitialPanel.transform.parent.Find("Background");
		if(background != null) {
			background.gameObject.SetActive(false);
		}
		SymeFenSDKManager.Instance.interstitialPanel.transform.GetChild(0).gameObject.SetActive(false); // Hack: close button should remain disabled, as transition doesn't work as expected.
		SymeFenSDKManager.Instance.interstitialPanel.gameObject.SetActive(false);

		SymeFenSDKManager.Instance.adManager.InterstitialDismissed();

	}
}
