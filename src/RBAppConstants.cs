using UnityEngine;

public class RBAppConstants : MonoBehaviour {

    [System.Serializable]
    public class Configs
    {
        [HideInInspector]
        public string kAdHocPromotionsUrl = "https://cloud.promo-host.example/service/1/";
        [HideInInspector]
        public string kAdHocPopupUrl = "https://cloud.promo-host.example/product/checkver.php";
        
        public string kAppShortName = "OBRATO";
        [HideInInspector]
        public string kSDKVersion = "0.7.1";
        [HideInInspector]
        public string debugTag = "rbdebug";
        public bool kEnableAnalytics = true;
        public bool kEnablePauseOnInterstitial = true;
        public bool kEnableAutomaticInterstitial = true;
        public bool kEnableAutomaticFirebaseInitialization = true;

#if UNITY_ANDROID
        public string kFakeBundleId;
#else
#pragma warning disable 0414
        public string kFakeBundleId;
#pragma warning restore 0414
#endif

        public bool kIsAmazon;
        public bool debugLog = true;
        public bool kSkipInterstitialChecks = true;

        public string kGoogleAnalyticsTrackingIdIos = "UA-00000000-1";
        public string kGoogleAnalyticsTrackingIdAndroid = "UA-00000000-1";
        [HideInInspector]
        public string kGoogleAnalyticsCrossPromotionIdIos = "UA-00000000-2";
        [HideInInspector]
        public string kGoogleAnalyticsCrossPromotionIdAndroid = "UA-00000000-3";

        [HideInInspector]
        public float kAnalyticsHitInterval = 120;
        [HideInInspector]
        public long kJsonCacheLimit = 180;
        [HideInInspector]
        public double kInternalInterstitialInterval = 30;
        public float kInternalInterstitialDelay = 1.5f;
        [HideInInspector]
        public float kInternalInterstitialAnimation = 1.0f;
        public SystemLanguage[] kSystemLanguages;
    };

    public Configs configs;
    public static string kJsonConfigPath = "Assets/symeFenSDK/symeFen_config.json";
};
