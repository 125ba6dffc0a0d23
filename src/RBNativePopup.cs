/*
 * Downloads optional popup data from a configured server and shows it through the native popup
 * helper in Utils. Start fetches the data once, outside the editor, and then LaunchVersionPopup
 * decides whether to show it; the same check runs again whenever the app regains focus.
 * DownloadPopupData fills the private string fields, which the launch check and the popup builders
 * read, so nothing is shown until a download has succeeded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using PELRETIX;

public class RBNativePopup : MonoBehaviour
{
	public string okButton;
	public string cancelButton;
	
	/// <summary>
	/// PlayerPrefs key that holds the DATA value of the last popup shown, compared in the one-time
	/// check.
	/// </summary>
	private const string POPUP_DATA = "POPUP_DATA";
	
	/// <summary>
	/// These fields stay empty until a response with status "OK" is parsed, and an empty STATUS
	/// makes LaunchVersionPopup return early.
	/// </summary>
	private string DATA = string.Empty;
	private string ONE_TIME = string.Empty;
	private string VER = string.Empty;
	private string STATUS = string.Empty;
	private string CANCEL_STRING = string.Empty;
	private string OK_STRING = string.Empty;
	private string TITLE_STRING = string.Empty;
	private string TEXT_STRING = string.Empty;
	private string URL = string.Empty;
	
	
	// Use this for initialization
	void Start ()
	{
		if( Application.isEditor ) return;

		if(string.IsNullOrEmpty(okButton))
			okButton = "Ok";
		
		if(string.IsNullOrEmpty(cancelButton))
			cancelButton = "Cancel";
		
		StartCoroutine( CallDownload( ) );
	}
	
	IEnumerator CallDownload()
	{
		// Waiting on the nested coroutine makes sure the download has filled the fields, or ended,
		// before the first launch check.
		yield return StartCoroutine( DownloadPopupData( ) );
		LaunchVersionPopup( );
	}
	
	void OnApplicationFocus(bool hasFocus)
	{
		if( Application.isEditor ) return;
	
		// Focus can return before the download finishes. STATUS is still empty then, so the call
		// shows nothing.
		if( hasFocus )
			LaunchVersionPopup();
	}
	
	public IEnumerator DownloadPopupData() 
	{
		// The query sends the short name, "ios" or "and" (every platform other than an iPhone
		// player reports "and"), the app identifier and the version.
		string checkUrl = string.Format("{0}?n={1}&os={2}&app_id={3}&v={4}", SymeFenSDKManager.Instance.constants.configs.kAdHocPopupUrl, SymeFenSDKManager.Instance.constants.configs.kAppShortName, Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "and", Application.identifier, Application.version);
		
		WWW request = new WWW(checkUrl);
		yield return request;

		SymeFenSDKManager.Instance.utils.DebugLog("Starting RBpopup request : " + checkUrl);
		
		// Reading error inside a try means an exception from the request object ends the coroutine
		// and leaves the fields unchanged.
		try{ var error = request.error; }catch{
			SymeFenSDKManager.Instance.utils.DebugLog("DownloadPopupData timed out");
			yield break;
		}
		
		if (request.error != null) {
			SymeFenSDKManager.Instance.utils.DebugLog("DownloadPopupData error: " + request.error);
			yield break;
		}

		try {
			SymeFenSDKManager.Instance.utils.DebugLog("Parsing popup Json: " + request.text);
			SimpleJSON.JSONNode popupJson = SimpleJSON.JSON.Parse(request.text);
			// Any status other than "OK" ends the coroutine and leaves the fields as they were.
			if (popupJson["status"].Value == "OK")   {
				SimpleJSON.JSONNode data        = popupJson["data"];
				DATA            = data["DATA"].Value;
				ONE_TIME        = data["ONETIME"].Value;
				VER             = data["VER"].Value;
				STATUS          = data["STATUS"].Value;
				CANCEL_STRING   = data["CANCEL"].Value;
				OK_STRING       = data["OK"].Value;
				TITLE_STRING    = data["TITLE"].Value.ToUpper();
				TEXT_STRING     = data["TXT"].Value;
				URL             = data["URL"].Value;
			}
			else
			{
				Debug.Log(string.Format("Popup Json status is {0}. Terminating popup initialization.", popupJson["status"].Value));
				yield break;
			}
		}
		catch {
			// A parse failure is only logged; fields assigned before the failure keep their new
			// values.
			SymeFenSDKManager.Instance.utils.DebugLog( "Error parsing Json" );
		}
	}
	
	public void LaunchVersionPopup()
	{
		if(STATUS != "1")
		{
			SymeFenSDKManager.Instance.utils.DebugLog( "RBNativePopup status = 1" );
			return;
		}
		
		// A one-time popup is skipped when its DATA matches the stored value, so changing DATA on
		// the server makes it show once more.
		if(ONE_TIME == "1" && DATA == PlayerPrefs.GetString(POPUP_DATA))
		{
			SymeFenSDKManager.Instance.utils.DebugLog( "RBNativePopup already shown once" );
			return;
		}
		
		// This is stored before the button check, so a response whose button flags match neither
		// branch below still counts as shown.
		PlayerPrefs.SetString(POPUP_DATA, DATA);
		
		// When exactly one flag is "1", a single button with a fixed "OK" label is shown. When
		// both are "1", two buttons with the inspector labels are shown. Any other pair shows
		// nothing.
		if( CANCEL_STRING == "0" && OK_STRING == "1" || CANCEL_STRING == "1" && OK_STRING == "0")
		{
			CreatePopUpWithOneButton( );
		}
		else if( CANCEL_STRING == "1" && OK_STRING == "1")
		{
			CreatePopUpWithTwoButton( );
		}
	}
	
	public void CreatePopUpWithOneButton( )
	{
		SymeFenSDKManager.Instance.utils.OpenNativePopup(URL, TITLE_STRING, TEXT_STRING, "OK", string.Empty );
	}
	
	void CreatePopUpWithTwoButton( )
	{
		SymeFenSDKManager.Instance.utils.OpenNativePopup(URL, TITLE_STRING, TEXT_STRING, okButton, cancelButton );
	}
}
