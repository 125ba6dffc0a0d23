/*
 * Handles the SDK's networking: Firebase Cloud Messaging setup and message handling, coroutine
 * downloads that pass JSON or raw bytes to a callback, and Google Analytics Measurement Protocol
 * hits sent as plain GET requests. InitFirebase attaches the Firebase handlers. It is called here
 * at Start when a stored PlayerPrefs flag is set, and by SymeFenSDKManager when that class prompts
 * for permission. InitializeGoogleAnalytics builds a screenview URL once and keeps it in
 * _analyticsHitUrl, and AnalyticsRefreshHit resends it on a timer. The Firebase and analytics
 * paths read settings and log through SymeFenSDKManager.Instance, so that singleton must exist
 * before they run.
 */
using UnityEngine;
using System.Collections;
using System.Text;

using Firebase.Messaging;
using System;

namespace PELRETIX {

    public class NetworkUtils : MonoBehaviour
    {
	    /// <summary>
	    /// This class never reads shouldCache; it passes the value through unchanged so the
	    /// callback can decide whether to store the parsed result.
	    /// </summary>
	    public delegate void CallbackJson(SimpleJSON.JSONNode json, bool shouldCache);
        public delegate void CallbackBytes(byte[] bArr);

        public enum EventLabel
	    {
		    View = 0,
		    Click = 1
	    }

	    /// <summary>
	    /// Stays empty until InitializeGoogleAnalytics runs, and AnalyticsRefreshHit sends nothing
	    /// while it is empty.
	    /// </summary>
	    string _analyticsHitUrl = string.Empty;

        void Start( )
        {
            // PromptForRemoteNotificationPermission in SymeFenSDKManager writes this flag. Once
            // permission has been requested, later launches attach the handlers here even if
            // automatic initialization is turned off.
            int fbsAutoInitStatus = PlayerPrefs.GetInt( SymeFenSDKManager.REMOTE_NOTIFICATION_PERMISSION_REQUESTED_TAG, 0 );
            if( fbsAutoInitStatus == 1 ) InitFirebase( );
        }

        public void InitFirebase( )
        {
        	// Removing the handlers first keeps a second call (at start and from the manager) from
        	// attaching them twice.
        	FirebaseMessaging.TokenReceived -= OnTokenReceived;
        	FirebaseMessaging.MessageReceived -= OnMessageReceived;
        	FirebaseMessaging.TokenReceived += OnTokenReceived;
        	FirebaseMessaging.MessageReceived += OnMessageReceived;
        }
        
        public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
            if( token == null || token.Token == null )
            {
                SymeFenSDKManager.Instance.utils.DebugLog( "Firebase token is null" );
                return;
            }
            
            SymeFenSDKManager.Instance.utils.DebugLog("Received Registration Token: " + token.Token);
            // Each device joins the shared topic and one named by its ISO3 country code, so a
            // message can target every device or a single country.
            FirebaseMessaging.Subscribe("global");
            FirebaseMessaging.Subscribe(SymeFenSDKManager.Instance.utils.GetISO3Country( ) );
        }
        
        public void OnMessageReceived(object sender, MessageReceivedEventArgs e) {
            SymeFenSDKManager.Instance.utils.DebugLog("Received a new message");
            // Only data payloads are examined; a message with empty data is logged and otherwise
            // ignored.
            if(e.Message.Data.Count > 0)
            {
                string url;
                // The URL is opened only when a "url" key exists and passes IsWebUrl; any other
                // value, such as a custom scheme, is logged and dropped.
                if(e.Message.Data.TryGetValue("url", out url) && IsWebUrl(url)) {
                    Application.OpenURL(url);
                }
                else {
                    SymeFenSDKManager.Instance.utils.DebugLog( "URL not valid" );
                }
            }
            else
                SymeFenSDKManager.Instance.utils.DebugLog( "No URL found in the message" );
        }

        private static bool IsWebUrl(string url)
        {
            Uri uri;
            // An absolute https address passes. A bare host name fails because it is not absolute.
            // An ftp address parses but fails the scheme test.
            return !string.IsNullOrEmpty(url)
                && Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        public void FetchJsonFromUrl(CallbackJson callback, string url, bool shouldCache)
        {
            StartCoroutine(AsyncJsonFetch(callback, url, shouldCache));
        }

        IEnumerator AsyncJsonFetch(CallbackJson callback, string url, bool shouldCache) {
            WWW www = new WWW(url);
            yield return www;
            // The text is parsed even when the request failed, so the callback may receive an
            // empty or null node and must check for it.
            callback(SimpleJSON.JSON.Parse(www.text), shouldCache);
        }

		public void FetchBytesFromUrl(CallbackBytes callback, string url) {
			StartCoroutine(AsyncBytesFetch(callback, url));
		}

		IEnumerator AsyncBytesFetch(CallbackBytes callback, string url) {
			WWW www = new WWW(url);
			yield return www;
			// No error check is made; the callback gets whatever bytes WWW holds after the request
			// completes.
			callback( www.bytes );
		}

		public void AnalyticsInterstitialHit(string destination, EventLabel label)
		{
			// Every platform other than an iPhone player, including the editor, uses the Android
			// tracking ID.
			string trackingId = SymeFenSDKManager.Instance.constants.configs.kGoogleAnalyticsCrossPromotionIdAndroid;
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				trackingId = SymeFenSDKManager.Instance.constants.configs.kGoogleAnalyticsCrossPromotionIdIos;
			}
			
			StringBuilder urlBuilder = new StringBuilder("http://www.google-analytics.com/collect");
			
			urlBuilder.Append("?v=1")
			.Append("&tid=").Append(trackingId)
			.Append("&cid=").Append(Utils.GetDeviceId())
			.Append("&t=event")	
			.Append("&an=").Append(WWW.EscapeURL(Application.productName))
			.Append("&av=").Append(Application.version)
					.Append("&aid=").Append(Application.identifier)
					.Append("&ec=Interstitial")
					.Append("&ea=").Append( WWW.EscapeURL("From " + Application.productName + " to " + destination))
					.Append("&el=").Append( label == EventLabel.Click ? "Click" : "View");
			
			
			// Constructing WWW starts the request, and nothing waits on it or reads its result, so
			// a failed hit goes unnoticed.
			WWW www = new WWW(urlBuilder.ToString());
			SymeFenSDKManager.Instance.utils.DebugLog( urlBuilder.ToString());
		}

		public void InitializeGoogleAnalytics()
		{
			string trackingId = SymeFenSDKManager.Instance.constants.configs.kGoogleAnalyticsTrackingIdAndroid;
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				trackingId = SymeFenSDKManager.Instance.constants.configs.kGoogleAnalyticsTrackingIdIos;
			}
			
			StringBuilder urlBuilder = new StringBuilder("http://www.google-analytics.com/collect");
			
			urlBuilder.Append("?v=1")
			.Append("&tid=").Append(trackingId)
			.Append("&cid=").Append(Utils.GetDeviceId())
			.Append("&t=screenview")	
			.Append("&an=").Append(WWW.EscapeURL(Application.productName))
			.Append("&av=").Append(Application.version)
			.Append("&sr=").Append(WWW.EscapeURL(Screen.currentResolution.ToString()))
			.Append("&aid=").Append(Application.identifier)
			.Append("&cd=Home")
			.Append("&qt=2500")
			.Append("&ul=").Append(SymeFenSDKManager.Instance.utils.GetISO3Country());
			
			_analyticsHitUrl = urlBuilder.ToString();
			
			// The timer looks the method up by name, so renaming AnalyticsRefreshHit stops the
			// hits without any compile error. With a zero delay the first hit goes out at once,
			// then one every kAnalyticsHitInterval seconds, and calling this twice schedules two
			// repeating hits.
			InvokeRepeating("AnalyticsRefreshHit", 0f, SymeFenSDKManager.Instance.constants.configs.kAnalyticsHitInterval);
		}
		
		void AnalyticsRefreshHit()
		{
			// Guards against the timer firing before the URL exists or after the manager or its
			// utils are gone.
			if(string.IsNullOrEmpty(_analyticsHitUrl) || SymeFenSDKManager.Instance == null || SymeFenSDKManager.Instance.utils == null )
				return;
			
			// Random.Range with integer bounds excludes the upper one, so z runs from 1 to 99998
			// and changes the URL on each send to avoid cached responses.
			string newUrl = _analyticsHitUrl + "&z="+ UnityEngine.Random.Range(1, 99999);
			WWW www = new WWW(newUrl);
            SymeFenSDKManager.Instance.utils.DebugLog(www.url);
		}


    }

}
