/*
 * Serves as the SDK's single entry point: a persistent singleton that gathers its sibling
 * components, builds an interstitial overlay in code, and starts analytics, push messaging and
 * interstitials at launch and when focus returns. Other code reaches settings, logging and
 * networking through Instance. PlayerPrefs keys defined here carry three pieces of state across
 * sessions: the pause time, a first-run flag and whether notification permission was requested.
 * Awake assigns Instance and its properties, so it must run before anything reads them.
 */
using UnityEngine;

using UnityEngine.UI;

using System;
using System.IO;


/// <summary>
/// RequireComponent makes Unity add these components, so the GetComponent calls in Awake find them.
/// </summary>
[RequireComponent(typeof( RBAppConstants ) )]
[RequireComponent(typeof( PELRETIX.Utils ) )]
[RequireComponent( typeof( PELRETIX.NetworkUtils ) )]
public class SymeFenSDKManager : MonoBehaviour {

    public const string ON_PAUSE_TAG = "ON_PAUSE_TIMESTAMP";
    public const string FIRST_EXECUTION_TAG = "FIRST_EXECUTION";
    /// <summary>
    /// NetworkUtils.Start also reads this key to decide whether to attach Firebase handlers on
    /// later launches.
    /// </summary>
    public const string REMOTE_NOTIFICATION_PERMISSION_REQUESTED_TAG = "REMOTE_NOTIFICATION_PERMISSION_REQUESTED";

    public static SymeFenSDKManager Instance { get; private set; }
    
    [HideInInspector]
    public PELRETIX.NetworkUtils nerworkUtils { get; private set; }
    [HideInInspector]
    public PELRETIX.Utils utils { get; private set; }
    [HideInInspector]
    public GameObject interstitialPanel { get; private set; }
    [HideInInspector]
    public RBAppConstants constants { get; private set; }

    public AdManager adManager { get; private set; }

	/// <summary>
	/// Keeps the first instance for the whole session; later copies are destroyed before they build
	/// anything.
	/// </summary>
	void Awake( )
	{
		// A second manager, such as one in a reloaded scene, destroys itself and returns before
		// touching any field.
		if( Instance == null )
		{		
            Instance = this;
			DontDestroyOnLoad( gameObject );
		}
		else
		{
			Destroy( gameObject );
			return;
		}

        nerworkUtils = GetComponent<PELRETIX.NetworkUtils>( );
        utils = GetComponent<PELRETIX.Utils>( );
        // The button handlers built here use utils only when clicked, and utils is already
        // assigned above; the builder never reads constants.
        interstitialPanel = BuildInterstitial( );
        constants = GetComponent<RBAppConstants>( );
        adManager = new AdManager( );
    }
    
    void Start( )
    {
        if( constants.configs.kEnableAnalytics ) nerworkUtils.InitializeGoogleAnalytics( );
        // Requesting permission also sets the stored flag, so later launches initialize Firebase
        // from NetworkUtils even if this option is switched off.
        if( constants.configs.kEnableAutomaticFirebaseInitialization ) PromptForRemoteNotificationPermission( );
        if( adManager != null && constants.configs.kEnableAutomaticInterstitial ) adManager.ShowInterstitialIfNeeded( constants.configs.kSkipInterstitialChecks );
    }

    void OnApplicationFocus( bool hasFocus )
    {
        // Regaining focus repeats the interstitial request made in Start; AdManager decides
        // whether an interstitial is actually shown.
        if( hasFocus && adManager != null && constants.configs.kEnableAutomaticInterstitial ) adManager.ShowInterstitialIfNeeded( constants.configs.kSkipInterstitialChecks ); 
    }

    public void PromptForRemoteNotificationPermission( )
    {
        if( nerworkUtils == null ) return;
        nerworkUtils.InitFirebase( );
        PlayerPrefs.SetInt( REMOTE_NOTIFICATION_PERMISSION_REQUESTED_TAG,  1 );
    }

    void OnApplicationPause( bool pauseStatus )
    {
        // Only pauses are recorded. ToBinary keeps the DateTime kind, so GetPauseTimestamp
        // restores the exact value.
        if( pauseStatus ) PlayerPrefs.SetString( ON_PAUSE_TAG, DateTime.Now.ToBinary( ).ToString( ) );
    }

    public DateTime GetPauseTimestamp( )
    {
        string timestampStr = PlayerPrefs.GetString( ON_PAUSE_TAG, "0" );
        // When no pause has been recorded, this returns default(DateTime), which is
        // DateTime.MinValue.
        if (timestampStr == "0") return new DateTime( );
        return DateTime.FromBinary( Convert.ToInt64( timestampStr ) ); 
    }

    public bool IsFirstExecution( )
    {
        // A missing key defaults to 1, so this reads true until SetFirstExecution stores 0.
        return PlayerPrefs.GetInt( FIRST_EXECUTION_TAG, 1 ) == 1;
    }

    public void SetFirstExecution( )
    {
        if( IsFirstExecution( ) == false ) return;
        PlayerPrefs.SetInt( FIRST_EXECUTION_TAG, 0 );
    }

    public void ShowInterstitial( )
    {
        adManager.ShowInterstitialIfNeeded( constants.configs.kSkipInterstitialChecks );
    }

    public float GetScreenInches( )
    {
        // Example: 1080 by 1920 pixels gives a diagonal of about 2203 pixels, which at 440 dpi is
        // about 5.0 inches. If Screen.dpi reports 0, the float division yields infinity.
        float screenDiagonalPixels = Mathf.Sqrt( Screen.width * Screen.width + Screen.height * Screen.height );
        return screenDiagonalPixels / Screen.dpi;
    }

    public void ClearCache( )
    {
        // Deletes every PlayerPrefs key, including this class's flags, and then recursively
        // deletes the persistent data folder itself, not only its contents.
        PlayerPrefs.DeleteAll( );
        DirectoryInfo info = new DirectoryInfo( Application.persistentDataPath );
        info.Delete( true );
    }

    GameObject BuildInterstitial( )
    {
        GameObject interstitialCanvas = new GameObject( "Interstitial Canvas" );
        interstitialCanvas.layer = LayerMask.NameToLayer( "UI" );
        RectTransform rtrans = interstitialCanvas.AddComponent<RectTransform>( );

        Canvas canvas = interstitialCanvas.AddComponent<Canvas>( );
        CanvasScaler cs = interstitialCanvas.AddComponent<CanvasScaler>( );
        GraphicRaycaster graphicRaycaster = interstitialCanvas.AddComponent<GraphicRaycaster>( );

        DontDestroyOnLoad( interstitialCanvas );

        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // At a scale factor of 0.1 one canvas unit is a tenth of a pixel, which is why the
        // background size below is multiplied by ten.
        canvas.scaleFactor = 0.1f;
        // 32767 is the highest sorting order, so this overlay draws above other screen-space
        // canvases.
        canvas.sortingOrder = short.MaxValue;

        GameObject fadeImage = new GameObject( "Background" );
        RectTransform fadeRtrans = fadeImage.AddComponent<RectTransform>( );
        CanvasRenderer fadeCanvasRenderer = fadeImage.AddComponent<CanvasRenderer>( );
        RawImage fadeRawImage = fadeImage.AddComponent<RawImage>( );
        fadeRawImage.color = new Color( 0f, 0f, 0f, 0.75f );
        // Ten times the screen size, at the 0.1 scale, just covers the screen: a width of 1080
        // pixels becomes 10800 units.
        fadeRawImage.rectTransform.sizeDelta = new Vector2( Screen.width * 10, Screen.height * 10 );
        fadeImage.transform.SetParent( interstitialCanvas.transform, false );
        // Both the background and the interstitial start hidden. Only the interstitial object is
        // returned, and the canvas and background remain reachable through its parent.
        fadeImage.SetActive( false );

        GameObject interstitial = new GameObject( "Interstitial" );
        RectTransform transformRectangle = interstitial.AddComponent<RectTransform>( );

        CanvasRenderer canvasRenderer = interstitial.AddComponent<CanvasRenderer>( );

        RawImage interstitialRawImage = interstitial.AddComponent<RawImage>( );
        Button button = interstitial.AddComponent<Button>( );
        button.transition = Selectable.Transition.None;
        // Tapping the ad image opens the ad URL and then dismisses it, while the close button
        // below only dismisses.
        button.onClick.AddListener( ( ) => {
            utils.OpenAdUrl( ); AdCampaign.DismissInterstitial( );
        } );

        // Alpha starts at zero, so the image stays invisible after activation until something
        // raises it.
        interstitialRawImage.color = new Color( interstitialRawImage.color.r, interstitialRawImage.color.g, interstitialRawImage.color.b, 0f );

        interstitial.transform.SetParent( interstitialCanvas.transform, false );
        interstitial.SetActive( false );

        GameObject closeButton = new GameObject( "CloseButton" );
        RectTransform closeRtrans = closeButton.AddComponent<RectTransform>( );
        CanvasRenderer closeCanvasRenderer = closeButton.AddComponent<CanvasRenderer>( );
        Image closeImage = closeButton.AddComponent<Image>( );
        closeButton.AddComponent<Button>( );
        closeButton.SetActive( false );

        Button interstitialButton = closeButton.GetComponent<Button>( );
        interstitialButton.transition = Selectable.Transition.None;

        interstitialButton.onClick.AddListener( ( ) => {
            AdCampaign.DismissInterstitial( );
        } );

        // Loaded from a Resources folder. If the sprite is missing, the load returns null and the
        // image has no sprite.
        closeImage.overrideSprite = Resources.Load<Sprite>( "rb_close" );
        // Parented to the interstitial rather than the canvas, so it is hidden and shown together
        // with the ad image.
        closeButton.transform.SetParent( interstitial.transform, false );

        return interstitial;
    }
}
