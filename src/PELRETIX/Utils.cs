/*
 * Shared helper component that offers orientation and language-code lookups, debug logging
 * controlled by the config, PlayerPrefs timestamps, coroutine starts on this MonoBehaviour, and
 * native platform calls. On Android the native work goes through JNI calls on the current Unity
 * activity, and on iOS through the two functions imported from __Internal. In the editor and on
 * other platforms these calls return false or an empty string, or do nothing. Other code reaches
 * the instance through SymeFenSDKManager.Instance.utils, and JniOnClickListener calls back into
 * that instance when a native dialog's positive button is pressed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using PELRETIX;

namespace PELRETIX {
public class Utils : MonoBehaviour {

	public enum Orientation
	{
	    Landscape,
	    Portrait
	}
	
	/// <summary>
	/// Instance table filled by the instance constructor, mapping each listed language to a
	/// language-region tag; the Unknown entry is the fallback used by GetISO3Country.
	/// </summary>
	readonly Dictionary<SystemLanguage, string> CountryCodes;
	/// <summary>
	/// Static table built once by the static constructor with bare language codes; the Unknown
	/// entry is the fallback used by ToISO639Country.
	/// </summary>
	static readonly Dictionary<SystemLanguage, string> CountryCodesISO639;
	/// <summary>
	/// Implements Android's DialogInterface.OnClickListener, so Java calls onClick on this C#
	/// object by name; the object carries the URL that the positive button opens.
	/// </summary>
	private class JniOnClickListener : AndroidJavaProxy {
		private string url_;

		public JniOnClickListener(string url) : base("android.content.DialogInterface$OnClickListener") {
			url_ = url;
		}
		/// <summary>
		/// Android passes -1 for the positive button and -2 for the negative one; only -1 opens the
		/// URL, and any other value dismisses the dialog. The URL opens through
		/// SymeFenSDKManager.Instance.utils, so the manager must still exist when the user taps.
		/// </summary>
		void onClick(AndroidJavaObject dialog, int which) {
			switch(which) {
				case -1: 
					SymeFenSDKManager.Instance.utils.OpenUrl(url_);
					break;
				case -2: 
				default:
					dialog.Call<AndroidJavaObject>("dismiss");
					break;
			}
		}
	}

	/// <summary>
	/// Coroutine factories for ExecuteCoroutine, so callers can start a coroutine on this component
	/// without a MonoBehaviour of their own.
	/// </summary>
	public delegate IEnumerator FunctionImmediate ();
	public delegate IEnumerator FunctionDelayed (float delay);

	/// <summary>
	/// Native functions linked into the iOS player; both call sites here run them only in a player
	/// outside the editor.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("__Internal", EntryPoint="CheckProtocol")]
	private static extern bool CheckProtocol(string protocol);

	[System.Runtime.InteropServices.DllImport("__Internal", EntryPoint="OpenPopup")]
	private static extern void OpenPopup(string url, string title, string message, string okButton, string cancelButton);

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so each language may appear only once in the list
	/// below.
	/// </summary>
	public Utils() {
		CountryCodes = new Dictionary<SystemLanguage, string>();
		CountryCodes.Add(SystemLanguage.Afrikaans, "af-ZA");
		CountryCodes.Add(SystemLanguage.Arabic, "ar-SA"); // Saudi Arabia
		CountryCodes.Add(SystemLanguage.Basque, "eu-ES");
		CountryCodes.Add(SystemLanguage.Belarusian, "be-BY");
		CountryCodes.Add(SystemLanguage.Bulgarian, "bg-BG");
		CountryCodes.Add(SystemLanguage.Catalan, "ca-ES");
		CountryCodes.Add(SystemLanguage.Chinese, "zh-CN");
		CountryCodes.Add(SystemLanguage.Czech, "cs-CZ");
		CountryCodes.Add(SystemLanguage.Danish, "da-DK");
		CountryCodes.Add(SystemLanguage.Dutch, "nl-NL");
		CountryCodes.Add(SystemLanguage.English, "en-US");
		CountryCodes.Add(SystemLanguage.Estonian, "et-EE");
		CountryCodes.Add(SystemLanguage.Faroese, "fo-FO");
		CountryCodes.Add(SystemLanguage.Finnish, "fi-FI");
		CountryCodes.Add(SystemLanguage.French, "fr-FR");
		CountryCodes.Add(SystemLanguage.German, "de-DE");
		CountryCodes.Add(SystemLanguage.Greek, "el-GR");
		CountryCodes.Add(SystemLanguage.Hebrew, "he-IL");
		CountryCodes.Add(SystemLanguage.Hungarian, "hu-HU");
		CountryCodes.Add(SystemLanguage.Icelandic, "is-IS");
		CountryCodes.Add(SystemLanguage.Indonesian, "id-ID");
		CountryCodes.Add(SystemLanguage.Italian, "it-IT");
		CountryCodes.Add(SystemLanguage.Japanese, "ja-JP");
		CountryCodes.Add(SystemLanguage.Korean, "ko-KR");
		CountryCodes.Add(SystemLanguage.Latvian, "lv-LV");
		CountryCodes.Add(SystemLanguage.Lithuanian, "lt-LT");
		CountryCodes.Add(SystemLanguage.Norwegian, "no-NO");
		CountryCodes.Add(SystemLanguage.Polish, "pl-PL");
		CountryCodes.Add(SystemLanguage.Portuguese, "pt-PT");
		CountryCodes.Add(SystemLanguage.Romanian, "ro-RO");
		CountryCodes.Add(SystemLanguage.Russian, "ru-RU");
		CountryCodes.Add(SystemLanguage.SerboCroatian, "sr-RS"); // latin
		CountryCodes.Add(SystemLanguage.Slovak, "sk-SK");
		CountryCodes.Add(SystemLanguage.Slovenian, "sl-SI");
		CountryCodes.Add(SystemLanguage.Spanish, "es-ES");
		CountryCodes.Add(SystemLanguage.Swedish, "sv-SE");
		CountryCodes.Add(SystemLanguage.Thai, "th-TH");
		CountryCodes.Add(SystemLanguage.Turkish, "tr-TR");
		CountryCodes.Add(SystemLanguage.Ukrainian, "uk-UA");
		CountryCodes.Add(SystemLanguage.Vietnamese, "vi-VN");
		CountryCodes.Add(SystemLanguage.Unknown, "zz-US"); // custom
	}

	/// <summary>
	/// Compares pixel sizes only, so a square screen counts as Portrait.
	/// </summary>
	public static Orientation GetOrientation () {
		return Screen.width > Screen.height ? Orientation.Landscape : Orientation.Portrait;
 	}

	/// <summary>
	/// Looks up the device language and falls back to the Unknown entry for any language not in the
	/// table, such as ChineseTraditional.
	/// </summary>
	public string GetISO3Country() {
		string countryCode;
		if (CountryCodes.TryGetValue(Application.systemLanguage, out countryCode)) {
			return countryCode;
		} else {
			return CountryCodes[SystemLanguage.Unknown];
		}
	}
	
	/// <summary>
	/// Runs once before the type's statics are first used, so ToISO639Country works without an
	/// instance.
	/// </summary>
	static Utils() {
		CountryCodesISO639 = new Dictionary<SystemLanguage, string>();
		CountryCodesISO639.Add(SystemLanguage.Afrikaans, "af");
		CountryCodesISO639.Add(SystemLanguage.Arabic, "ar");
		CountryCodesISO639.Add(SystemLanguage.Basque, "eu");
		CountryCodesISO639.Add(SystemLanguage.Belarusian, "be");
		CountryCodesISO639.Add(SystemLanguage.Bulgarian, "bg");
		CountryCodesISO639.Add(SystemLanguage.Catalan, "ca");
		CountryCodesISO639.Add(SystemLanguage.Chinese, "zh");
		CountryCodesISO639.Add(SystemLanguage.ChineseSimplified, "zh_CN");
		CountryCodesISO639.Add(SystemLanguage.Czech, "cs");
		CountryCodesISO639.Add(SystemLanguage.Danish, "da");
		CountryCodesISO639.Add(SystemLanguage.Dutch, "nl");
		CountryCodesISO639.Add(SystemLanguage.English, "en");
		CountryCodesISO639.Add(SystemLanguage.Estonian, "et");
		CountryCodesISO639.Add(SystemLanguage.Faroese, "fo");
		CountryCodesISO639.Add(SystemLanguage.Finnish, "fi");
		CountryCodesISO639.Add(SystemLanguage.French, "fr");
		CountryCodesISO639.Add(SystemLanguage.German, "de");
		CountryCodesISO639.Add(SystemLanguage.Greek, "el");
		CountryCodesISO639.Add(SystemLanguage.Hebrew, "he");
		CountryCodesISO639.Add(SystemLanguage.Hungarian, "hu");
		CountryCodesISO639.Add(SystemLanguage.Icelandic, "is");
		CountryCodesISO639.Add(SystemLanguage.Indonesian, "id");
		CountryCodesISO639.Add(SystemLanguage.Italian, "it");
		CountryCodesISO639.Add(SystemLanguage.Japanese, "ja");
		CountryCodesISO639.Add(SystemLanguage.Korean, "ko");
		CountryCodesISO639.Add(SystemLanguage.Latvian, "lv");
		CountryCodesISO639.Add(SystemLanguage.Lithuanian, "lt");
		CountryCodesISO639.Add(SystemLanguage.Norwegian, "no");
		CountryCodesISO639.Add(SystemLanguage.Polish, "pl");
		CountryCodesISO639.Add(SystemLanguage.Portuguese, "pt");
		CountryCodesISO639.Add(SystemLanguage.Romanian, "ro");
		CountryCodesISO639.Add(SystemLanguage.Russian, "ru");
		CountryCodesISO639.Add(SystemLanguage.SerboCroatian, "sr");
		CountryCodesISO639.Add(SystemLanguage.Slovak, "sk");
		CountryCodesISO639.Add(SystemLanguage.Slovenian, "sl");
		CountryCodesISO639.Add(SystemLanguage.Spanish, "es");
		CountryCodesISO639.Add(SystemLanguage.Swedish, "sv");
		CountryCodesISO639.Add(SystemLanguage.Thai, "th");
		CountryCodesISO639.Add(SystemLanguage.Turkish, "tr");
		CountryCodesISO639.Add(SystemLanguage.Ukrainian, "uk");
		CountryCodesISO639.Add(SystemLanguage.Vietnamese, "vi");
		CountryCodesISO639.Add(SystemLanguage.Unknown, "zz-US"); // custom
	}

	/// <summary>
	/// Same fallback as GetISO3Country. ChineseSimplified has its own entry here but none in the
	/// instance table.
	/// </summary>
	public static string ToISO639Country(SystemLanguage lang) {
		string countryCode;
		if (CountryCodesISO639.TryGetValue(lang, out countryCode)) {
			return countryCode;
		} else {
			return CountryCodesISO639[SystemLanguage.Unknown];
		}
	}

	/// <summary>
	/// Stack traces are turned off for this one call and then set to ScriptOnly, so after the call
	/// the Log level is ScriptOnly whatever it was before.
	/// </summary>
	public void DebugLog(string msg) {
        if (SymeFenSDKManager.Instance.constants.configs.debugLog)
        {
            Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
            Debug.Log(SymeFenSDKManager.Instance.constants.configs.debugTag + "> " + msg);
            Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.ScriptOnly);
        }
    }

	/// <summary>
	/// Stores local time as the decimal text of DateTime.ToBinary, whose 64-bit value keeps the
	/// DateTime kind along with the ticks.
	/// </summary>
	public void SetTimestamp(string timestampTag) {
		PlayerPrefs.SetString(timestampTag, DateTime.Now.ToBinary().ToString());
	}

	public DateTime GetTimestamp(string timestampTag) {
		// A tag that was never set reads as "0" and gives a default DateTime, the smallest
		// possible value; any other text is parsed as Int64, and text that is not a number throws.
		string timestampStr = PlayerPrefs.GetString(timestampTag, "0");
		if (timestampStr == "0") {
			return new DateTime();
		} else {
			return DateTime.FromBinary(Convert.ToInt64(timestampStr));
		}
	}

	/// <summary>
	/// The coroutine runs on this component, so it stops if this GameObject is deactivated or
	/// destroyed.
	/// </summary>
	public void ExecuteCoroutine (FunctionImmediate func) {
		StartCoroutine(func());
	}

	public void ExecuteCoroutine(FunctionDelayed func, float delay) {
		StartCoroutine(func(delay));
	}

	/// <summary>
	/// On an Android device the package manager is asked for a launch intent, and a null intent or
	/// a Java exception (which is logged) both give false. On iOS the answer comes from the native
	/// CheckProtocol. In the editor and on other platforms the result is false.
	/// </summary>
	public bool IsAppInstalled(string bundleID) {
		if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
			using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
				AndroidJavaObject launchIntent = null;
				try {
					launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
				}
				catch( System.Exception ex)
				{
					DebugLog("JavaExeption caught by Unity: " + ex.Message);
				}
				
				if(launchIntent == null)
					return false;
				else
					return true;
			}
		} else if (Application.platform == RuntimePlatform.Android || 
			Application.platform == RuntimePlatform.IPhonePlayer) {
			if (!Application.isEditor) {
				return CheckProtocol(bundleID);
			}
		}
		return false;
	}

	/// <summary>
	/// The OK button opens url, and the cancel button, which dismisses, is added only when its text
	/// is non-empty. The dialog cannot be cancelled with back or an outside tap. Editor and other
	/// platforms do nothing.
	/// </summary>
	public void OpenNativePopup(string url, string title, string message, string okButton = "OK", string cancelButton = "") {
        if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
			using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
				// The number is an Android theme resource id that is passed unchanged to
				// ContextThemeWrapper.
				AndroidJavaObject themeWrapper = new AndroidJavaObject ("android.view.ContextThemeWrapper", ca, 16974123);
				AndroidJavaObject dialogBuilder = new AndroidJavaObject ("android.app.AlertDialog$Builder", themeWrapper);
				dialogBuilder.Call<AndroidJavaObject>("setTitle", title);
				dialogBuilder.Call<AndroidJavaObject>("setMessage", message);
				dialogBuilder.Call<AndroidJavaObject>("setCancelable", false);
				// Both buttons use the same listener type; onClick tells them apart by the button
				// code that Android passes.
				dialogBuilder.Call<AndroidJavaObject>("setPositiveButton", okButton, new JniOnClickListener(url));
				if(!String.IsNullOrEmpty(cancelButton))
					dialogBuilder.Call<AndroidJavaObject>("setNegativeButton", cancelButton, new JniOnClickListener(url));
				dialogBuilder.Call<AndroidJavaObject>("show");
			}
		} else if (Application.platform == RuntimePlatform.IPhonePlayer && !Application.isEditor) {
			OpenPopup(url, title, message, okButton, cancelButton);
		}
	}
	/// <summary>
	/// Forwards to the ad manager's current campaign, so currentAd must be set; the campaign
	/// reports the click and opens its store URL.
	/// </summary>
	public void OpenAdUrl() {
		SymeFenSDKManager.Instance.adManager.currentAd.OpenUrl();
	}

	public void OpenUrl(string url) {
		Application.OpenURL(url);
	}

	/// <summary>
	/// Android returns the android_id string from secure settings, iOS returns Unity's
	/// deviceUniqueIdentifier, and the editor or other platforms get an empty string.
	/// </summary>
	public static string GetDeviceId() {
		if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
			using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject contentResolver = ca.Call<AndroidJavaObject>("getContentResolver");
				AndroidJavaClass secureClass = new AndroidJavaClass("android.provider.Settings$Secure");
				return secureClass.CallStatic<string>("getString", contentResolver, "android_id");
			}
		} else if (Application.platform == RuntimePlatform.IPhonePlayer && !Application.isEditor) {
			return SystemInfo.deviceUniqueIdentifier;
		} else {
			return string.Empty;
		}
	}
}

}
