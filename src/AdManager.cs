/*
 * Keeps a list of promotional interstitial campaigns, loaded from a PlayerPrefs cache or a server
 * request, and decides when to show one and which. The constructor parses any cached JSON without
 * caching it again. It then fetches from the server when there is no cache or the cache is older
 * than the configured limit. Server responses go through the same parser and are stored.
 * ShowInterstitialIfNeeded runs a series of gating checks, picks a campaign and schedules its
 * display, and InterstitialDismissed clears the on-screen flag so that a later check can pass.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System;
using System.Linq;
using PELRETIX;

public class AdManager
{
	#region Public Variables

	public AdCampaign currentAd { get; private set; }

	#endregion

	#region Private Variables

	private const int MAX_LIST_COUNTER = 5;
	private const string TIMESTAMP_TAG = "INTERSTITIAL_TIMESTAMP";
	private const string CACHED_JSON_TAG = "CACHED_JSON";
	private const string CACHED_JSON_DATE_TAG = "CACHED_JSON_DATE";

	private List<AdCampaign> _adList;
	private bool isInterstitialOnScreen;

	#endregion

	#region Constructor&Destructor

	public AdManager()
	{
		_adList = new List<AdCampaign> ();
		string cachedJson = PlayerPrefs.GetString(CACHED_JSON_TAG, string.Empty);
		DateTime cachedJsonTimestamp = SymeFenSDKManager.Instance.utils.GetTimestamp (CACHED_JSON_DATE_TAG);
		if (!String.IsNullOrEmpty(cachedJson))
		{
			SymeFenSDKManager.Instance.utils.DebugLog ("Cached json: " + cachedJson);
			ParseJson(JSON.Parse(cachedJson), false);
			// A default timestamp means no cache date was ever stored. For example, with a
			// 60-minute limit and a cache date of 10:00, a start at 11:01 triggers a new fetch.
			if (cachedJsonTimestamp == default(DateTime) || DateTime.Now > cachedJsonTimestamp.AddMinutes (SymeFenSDKManager.Instance.constants.configs.kJsonCacheLimit)) {
				RequestJsonFormServer ();
			}
		}
		else
		{
			RequestJsonFormServer ();
		}
	}
	#endregion

	#region Public Methods

	/// <summary>
	/// Requests the json for promotion from server
	/// </summary>
	void RequestJsonFormServer()
	{
		string firmwareVersion = SystemBridge.GetOSVersion();
		string osName = "none";
		if (Application.platform == RuntimePlatform.Android)
		{
			osName = SymeFenSDKManager.Instance.constants.configs.kIsAmazon ? "AMZ" : "AND";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			osName = "IOS";
		}

		// Only the OS version is URL-escaped. The other values go into the query string as they
		// are.
		string tempUrl = string.Format ("{0}?os_ver={1}&os={2}&c={3}&l={4}&sdk_ver={5}&h={6}&w={7}&v={8}&cmd=interstitial&country={9}", 
			SymeFenSDKManager.Instance.constants.configs.kAdHocPromotionsUrl, 
			WWW.EscapeURL(firmwareVersion),
			osName,
			SymeFenSDKManager.Instance.constants.configs.kAppShortName,
			Application.systemLanguage,
			SymeFenSDKManager.Instance.constants.configs.kSDKVersion,
			Screen.height,
			Screen.width,
			Application.version,
			SymeFenSDKManager.Instance.utils.GetISO3Country());
		SymeFenSDKManager.Instance.utils.DebugLog (tempUrl);
		// ParseJson is passed as the callback that receives the fetched result.
		SymeFenSDKManager.Instance.nerworkUtils.FetchJsonFromUrl(ParseJson, tempUrl, true);
	}

	/// <summary>
	/// Parses the json for advertisement campaigns, and builds a valid campaign ad list
	/// </summary>
	/// <param name="json">Json.</param>
	void ParseJson(JSONNode json, bool shouldCache)
	{
		#region Json parsing

		// A null node leaves the current campaign list unchanged.
		if (json == null)
		{
			return;
		}
		List<AdCampaign> newAdList = new List<AdCampaign> ();

		// The JSON is cached before filtering, so the stored text is the full response.
		if (shouldCache) {
			CacheJson (json);
		}

		// No more than five status-1 campaigns are kept. With six eligible entries, the counter
		// reaches zero after the fifth and the loop stops. Entries with status 0 or an installed
		// protocol are skipped, and entries with any other status are neither added nor counted.
		int listValidatedCounter = MAX_LIST_COUNTER;
		foreach (JSONNode value in json.AsArray)
		{
			if (value ["status"].AsInt == 0 || SymeFenSDKManager.Instance.utils.IsAppInstalled((string)value ["protocol"]) )
			{
				continue;
			}
			else if (value ["status"].AsInt == 1)
			{
				listValidatedCounter--;
				newAdList.Add(new AdCampaign (value));
			}
			if (listValidatedCounter == 0)
			{
				break;
			}
		}
		// An empty result keeps the previous list, so a response with no usable campaigns doesn't
		// wipe out the existing ads.
		if (newAdList.Any())
		{
			_adList = newAdList;
		}
		#endregion
	}

	AdCampaign GetInterstitialToShow()
	{
		// The first pass returns the first match in list order. It shifts that campaign's repeat
		// counter only when the network is reachable, and it stamps the interstitial time. The
		// second pass runs only when the first found nothing, so the list is still empty. It
		// relaxes the third check and picks at random, with no counter shift or timestamp.
		List<AdCampaign> filteredList = new List<AdCampaign> ();
		foreach (AdCampaign item in _adList)
		{
			if (item.status == 1 && item.CanShowInterstitial(true, true, true)) 
			{
				filteredList.Add (item);
			}
		}
		if (filteredList.Any ())
		{
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				filteredList [0].ShiftRepeatCounter ();
			}
			SymeFenSDKManager.Instance.utils.SetTimestamp (TIMESTAMP_TAG);
			return filteredList [0];
		}
		foreach (AdCampaign item in _adList)
		{
			if (item.status == 1 && item.CanShowInterstitial(true, true, false))
			{
				filteredList.Add (item);
			}
		}
		if (filteredList.Any ())
		{
			return filteredList [UnityEngine.Random.Range (0, filteredList.Count)];
		}
		return null;
	}

	/// <summary>
	/// Checks conditions for showing interstitial and if all conditions are true, a campaign interstitial is displayed
	/// </summary>
	/// <param name="skipInterstitialChecks">If set to <c>true</c> skip the pause, on screen, first execution, time interval and empty list checks</param>
	public void ShowInterstitialIfNeeded(bool skipInterstitialChecks)
	{
		if (!skipInterstitialChecks) 
		{
			// Skips the check when no pause time is recorded or when fewer than two minutes have
			// passed since the pause.
			if (SymeFenSDKManager.Instance.GetPauseTimestamp() == new DateTime() || DateTime.Now < SymeFenSDKManager.Instance.GetPauseTimestamp().AddMinutes(2))
			{
				SymeFenSDKManager.Instance.utils.DebugLog ("Interstitial check failure: SymeFenSDKManager.Instance.GetPauseTimestamp");
				return;
			}
			if (isInterstitialOnScreen)  
			{
				SymeFenSDKManager.Instance.utils.DebugLog("Interstitial check failure: Interstitial is on screen");
				return;
			}
			// The first run sets the first-execution flag and shows nothing.
			if (SymeFenSDKManager.Instance.IsFirstExecution())
			{
				SymeFenSDKManager.Instance.SetFirstExecution ();
				SymeFenSDKManager.Instance.utils.DebugLog ("Interstitial check failure: It's the first execution of the app");
				return;
			}
			if (!IsTimeOver ()) 
			{
				SymeFenSDKManager.Instance.utils.DebugLog("Interstitial check failure: Wait time between internal interstitial not over yet");
				return;
			}
			if (!_adList.Any ()) 
			{
				SymeFenSDKManager.Instance.utils.DebugLog("Interstitial check failure: Internal Interstitial Campaign list is empty");
				return;
			}
		}
		// The counters are reset when no active campaign passes CanShowInterstitial with its first
		// flag off.
		if (AreAllRepeatCountersCapped())
		{
			ResetRepeatValues ();
		}
		// This local variable shadows the property, which is assigned only after a campaign is
		// found.
		AdCampaign currentAd = GetInterstitialToShow ();
		if (currentAd == null)
		{
			SymeFenSDKManager.Instance.utils.DebugLog ("No campaign ad to show");
			return;
		}
		this.currentAd = currentAd;
		ShowInterstitial (currentAd);
		// The flag is set before the delayed display runs and is cleared only by
		// InterstitialDismissed.
		isInterstitialOnScreen = true;
	}

	#endregion
	#region Private Methods

	/// <summary>
	/// Determines if time interval since last Internal Interstitial is over.
	/// </summary>
	/// <returns><c>true</c> if time is over; otherwise, <c>false</c>.</returns>
	bool IsTimeOver()
	{
		// A default timestamp means no interstitial has been stamped yet, so the wait counts as
		// over.
		return SymeFenSDKManager.Instance.utils.GetTimestamp (TIMESTAMP_TAG) == new DateTime() || DateTime.Now > SymeFenSDKManager.Instance.utils.GetTimestamp(TIMESTAMP_TAG).AddMinutes(SymeFenSDKManager.Instance.constants.configs.kInternalInterstitialInterval);
	}

	/// <summary>
	/// Determines if all repeat checkers reached their interval
	/// </summary>
	/// <returns><c>true</c> if all repeat checkers reached their interval; otherwise, <c>false</c>.</returns>
	bool AreAllRepeatCountersCapped()
	{
		foreach (AdCampaign item in _adList)
		{
			if (item.status == 1 && item.CanShowInterstitial(false, true, true))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Resets all repeat values
	/// </summary>
	void ResetRepeatValues()
	{
		foreach (AdCampaign item in _adList)
		{
			item.ResetRepeatValue();
		}
	}

	/// <summary>
	/// Delays interstitial showing
	/// </summary>
	/// <param name="ad">Ad Campaign object </param>
	void ShowInterstitial(AdCampaign ad)
	{
		// Display is deferred by kInternalInterstitialDelay through a coroutine.
		SymeFenSDKManager.Instance.utils.ExecuteCoroutine (ad.ShowInterstitial, SymeFenSDKManager.Instance.constants.configs.kInternalInterstitialDelay);
	}

	void CacheJson(JSONNode json)
	{
		PlayerPrefs.SetString (CACHED_JSON_TAG, json.ToString ());
		SymeFenSDKManager.Instance.utils.SetTimestamp (CACHED_JSON_DATE_TAG);
		SymeFenSDKManager.Instance.utils.DebugLog ("Caching json: " + json.ToString ());
	}

	public void InterstitialDismissed () {
		isInterstitialOnScreen = false;
	}

	#endregion
}
