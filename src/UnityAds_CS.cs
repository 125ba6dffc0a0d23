/*
 * A singleton wraps the Unity Ads SDK: it initialises the SDK, polls ad readiness once a second,
 * and plays rewarded videos for many game screens. Every Play method shares one gate: ads are
 * supported, ready and not already showing. When the gate passes, the method logs a screen name to
 * GoogleAnalytics, shows the default placement with a result callback, and returns true; otherwise
 * it returns false so the caller can react. Some methods hand the caller's own callback to the
 * SDK, while others store the caller in a field and route the result through a handler here that
 * maps Finished to true and everything else to false.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds_CS : MonoBehaviour
{
	/// <summary>
	/// Seconds of unscaled time between readiness polls in Update.
	/// </summary>
	private const float CHECK_TIME = 1f;

	/// <summary>
	/// Raised on each poll with true when an ad is ready.
	/// </summary>
	public Action<bool> OnVideoCheck;

	public Action<bool> OnVideoGriffonResult; //Noticiar al FSM de VideosRewardGriffon_PLY cuando el video ha acabado
	public Action<bool> OnVideoShieldResult; //Noticiar al FSM de VideosReward_PLY cuando el video ha acabado
	public Action<bool> OnVideoMagnetResult; //Noticiar al FSM de VideosReward_PLY cuando el video ha acabado

	private String unityAdsiOS = "UNITY_ADS_IOS_GAME_ID";
	private String unityAdsAnd = "UNITY_ADS_ANDROID_GAME_ID";

	private bool debugMode = false;
	private PanelEndController_CS panelEnd;
	private PanelStartController_CS panelStart;
	private TreasureVideoController_CS panelTreasure;
	private StoreManager_CS store;

	float deltaTime;

	/// <summary>
	/// This is set only by the first Awake; later copies destroy themselves.
	/// </summary>
	public static UnityAds_CS instance;
	public static UnityAds_CS Instance 
	{
		get { return instance; }
	}

	void Awake()
	{
		if (instance == null) 
		{
			instance = this;
			// The surviving instance persists across scene loads, and a duplicate removes its
			// whole GameObject.
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(gameObject);
			return;
		}
	}

	// Use this for initialization
	void Start () 
	{
		// Initialisation is skipped on unsupported platforms and when the SDK is already
		// initialised.
		if (Advertisement.isSupported && !Advertisement.isInitialized)
		{
			Advertisement.Initialize(unityAdsAnd, debugMode);
        }
	}

	// Update is called once per frame
	void Update () 
	{
		//Comprobar cada x tiempo si el video esta disponible
		if (deltaTime > CHECK_TIME) 
		{
			// The poll fires on the first frame after more than one second has built up; for
			// example, with frames of 0.3 s it fires on the fourth frame, at 1.2 s. The counter
			// then restarts from zero, dropping the excess.
			deltaTime = 0f;
			bool resultCheck = false;

			if (Advertisement.IsReady ())
				resultCheck = true;
			else
				resultCheck = false;
						
			if (OnVideoCheck != null)	
			{
				OnVideoCheck (resultCheck);
			}
		}

		// Unscaled time keeps polling running even when Time.timeScale is zero.
		deltaTime += Time.unscaledDeltaTime;
	}

	/// <summary>
	/// Unlike isReady, this also requires platform support.
	/// </summary>
	public bool VideoAvailable()
	{
		if (Advertisement.isSupported && Advertisement.IsReady ())
		{
			return true;
		}

		return false;
	}

	public bool PlayVideoCoinsMultiplier(PanelEndController_CS panelEndRec)
	{
		if (Advertisement.isSupported && Advertisement.IsReady ()
			&& !Advertisement.isShowing) 
		{
			// The panel is kept so that OnCoinsMultiplierBack can reach it when the SDK reports
			// the result. The not-showing gate means it is replaced only once the previous ad has
			// finished showing.
			panelEnd = panelEndRec;

			GoogleAnalytics.Instance.LogScreen("VideoCoins");

			ShowOptions options = new ShowOptions ();  
			options.resultCallback = OnCoinsMultiplierBack;
			// A null placement id asks the SDK for its default placement.
			Advertisement.Show(null, options); 

			return true;
		}

		return false;
	}

	//Resultado de Video Recompensa Generico
	public void OnCoinsMultiplierBack(ShowResult result) 
	{
		// Skipped and Failed both report false to the panel.
		if (result == ShowResult.Finished) 
		{
			panelEnd.VideoCoinsMultiplierCallback (true);
		} 
		else 
		{
			panelEnd.VideoCoinsMultiplierCallback (false);
		}
	}

	// Daily Reward Video Recover

	public bool PlayVideoRecoverDR(DailyReward.DR_VideoButton videoButton)
	{
		if (Advertisement.isSupported && Advertisement.IsReady ()
			&& !Advertisement.isShowing) 
		{

			GoogleAnalytics.Instance.LogScreen("DailyReward_VideoRecover");

			ShowOptions options = new ShowOptions ();  
			// The button's own method receives the raw ShowResult, so nothing is stored here.
			options.resultCallback = videoButton.OnRecoverDRVideoCallback;
			Advertisement.Show(null, options); 

			return true;
		}

		return false;
	}

	public bool PlayVideoHalveBigPrice(DailyReward.DR_TapToUnlockPopup_CS bigPrize)
	{
		if (Advertisement.isSupported && Advertisement.IsReady ()
			&& !Advertisement.isShowing) 
		{

			GoogleAnalytics.Instance.LogScreen("DailyReward_HalveBigPriceTimer");

			ShowOptions options = new ShowOptions ();  
			options.resultCallback = bigPrize.OnHalveTimerCallback;
			Advertisement.Show(null, options); 

			return true;
		}

		return false;
	}

	//Funcion para reproducir video coins PanelStart
	public bool PlayVideoCoinsPanelStart(PanelStartController_CS panelStartRec)
	{
		if (Advertisement.isSupported && Advertisement.IsReady ()
			&& !Advertisement.isShowing) 
		{
			// Kept for OnVideoCoinsPanelStart, in the same way panelEnd is kept for the coins
			// multiplier.
			panelStart = panelStartRec;

			GoogleAnalytics.Instance.LogScreen("VideoCoinInGame");

			ShowOptions options = new ShowOptions ();  
			options.resultCallback = OnVideoCoinsPanelStart;
			Advertisement.Show(null, options); 				

			return true;
		}

		return false;
	}

	public bool PlayVideoCoinsShop(StoreManager_CS storeRec)
	{
		if (Advertisement.isSupported && Advertisement.IsReady ()
			&& !Advertisement.isShowing) 
		{
			// Kept for OnCoinsShopBack.
			store = storeRec;

			GoogleAnalytics.Instance.LogScreen("VideoStore");

			ShowOptions options = new ShowOptions ();  
			options.resultCallback = OnCoinsShopBack;
			Advertisement.Show(null, options); 

			return true;
		}

		return false;
	}


	public bool PlayVideoAdd2Mana(Add2ManaButton_CS manaButton)
	{
		if (Advertisement.isSupported && Advertisement.IsReady ()
			&& !Advertisement.isShowing) 
		{

			GoogleAnalytics.Instance.LogScreen("Add2Mana");

			ShowOptions options = new ShowOptions ();  
			options.resultCallback = manaButton.OnAdd2ManaCallback;
			Advertisement.Show(null, options); 

			return true;
		}

		return false;
	}

	public void OnVideoCoinsPanelStart(ShowResult result) 
	{
		if (result == ShowResult.Finished) 
		{
			panelStart.videoCallBack (true);
		}
		else 
		{
			panelStart.videoCallBack (false);
		}
	}

	public void OnCoinsShopBack(ShowResult result) 
	{
		if (result == ShowResult.Finished) 
		{
			store.videoCallBack (true);
		}
		else 
		{
			store.videoCallBack (false);
		}
	}	


	public bool PlayVideoGriffon()
	{
		if (Advertisement.isSupported && Advertisement.IsReady ()
			&& !Advertisement.isShowing) 
		{

			GoogleAnalytics.Instance.LogScreen("VideoGriffon");

			ShowOptions options = new ShowOptions ();  
			options.resultCallback = OnVideoGriffonCallback;
			Advertisement.Show(null, options); 

			return true;
		}

		return false;
	}

	//Atender la respuesta del Video Griffon
	public void OnVideoGriffonCallback(ShowResult result) 
	{
		if (OnVideoGriffonResult != null) 
		{
			// With no subscriber, the result is dropped.
			OnVideoGriffonResult (result == ShowResult.Finished ? true : false);
		}
	}


	public bool PlayVideoShield()
	{
		if (Advertisement.isSupported && Advertisement.IsReady ()
			&& !Advertisement.isShowing) 
		{

			GoogleAnalytics.Instance.LogScreen("VideoShield");

			ShowOptions options = new ShowOptions ();  
			options.resultCallback = OnVideoShieldCallback;
			Advertisement.Show(null, options); 

			return true;
		}

		return false;
	}

	//Atender la respuesta del Video Shield
	public void OnVideoShieldCallback(ShowResult result) 
	{
		if (OnVideoShieldResult != null) 
		{
			OnVideoShieldResult (result == ShowResult.Finished ? true : false);
		}
	}

	public bool PlayVideoMagnet()
	{
		if (Advertisement.isSupported && Advertisement.IsReady ()
			&& !Advertisement.isShowing) 
		{

			GoogleAnalytics.Instance.LogScreen("VideoMagnet");

			ShowOptions options = new ShowOptions ();  
			options.resultCallback = OnVideoMagnetCallback;
			Advertisement.Show(null, options); 

			return true;
		}

		return false;
	}

	//Atender la respuesta del Video Magnet
	public void OnVideoMagnetCallback(ShowResult result) 
	{
		if (OnVideoMagnetResult != null) 
		{
			OnVideoMagnetResult (result == ShowResult.Finished ? true : false);
		}
	}

	/// <summary>
	/// Generic entry point: any IUnityAds_CS receiver gets the raw result, under a caller-chosen
	/// analytics name.
	/// </summary>
	public bool OnPlayVideo(IUnityAds_CS rec, string analyticsString)
	{
		if (Advertisement.isSupported && Advertisement.IsReady ()
			&& !Advertisement.isShowing) 
		{

			GoogleAnalytics.Instance.LogScreen(analyticsString);

			ShowOptions options = new ShowOptions ();  
			options.resultCallback = rec.OnPlayVideoCallback;
			Advertisement.Show(null, options); 

			return true;
		}

		return false;
	}

	/// <summary>
	/// Same gate as the others, but takes a bare delegate; TreasureVideoController_CS passes its
	/// CallBackVideo here.
	/// </summary>
	public bool PlayAD(Action<ShowResult> rec, string analyticsString)
	{
		if (Advertisement.isSupported && Advertisement.IsReady ()
			&& !Advertisement.isShowing) 
		{

			GoogleAnalytics.Instance.LogScreen(analyticsString);

			ShowOptions options = new ShowOptions ();  
			options.resultCallback = rec;
			Advertisement.Show(null, options); 

			return true;
		}

		return false;
	}

	/// <summary>
	/// Checks only readiness, not support or whether an ad is showing; CheckButton uses it to
	/// enable the video button.
	/// </summary>
	public bool isReady()
	{
		return Advertisement.IsReady ();
	}
}
