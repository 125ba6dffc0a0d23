using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using ChestSlots;

/// <summary>
/// Facebook login and the requests between friends: asking for mana or for a chest key, sending
/// them to friends who asked, and using the keys and mana received. Requests carry their
/// FB_RequestType name as data.
/// </summary>
public class FacebookController_CS : MonoBehaviour
{
    private const string LOGGED_IN_PAST = "FB_LoggedInPast";
    /// <summary>
    /// Coins given on the first login ever, as the login prompts tell.
    /// </summary>
    private const int FIRST_LOGIN_COINS = 1000;

    private static FacebookController_CS _instance;
    public static FacebookController_CS Instance { get { return _instance; } }

    [SerializeField]
    private FacebookLoginPanel_CS _loginPanel;
    [SerializeField]
    private PopupPanel_CS _justInvitedPanel;

    public Action OnFacebookLogin;
    public Action<string> OnGiftSent;
    public Action OnRequestListCreation;

    public List<FB_Request> askedGiftList = new List<FB_Request>();
    public Dictionary<string, FB_Request> receivedGiftsByRequestID = new Dictionary<string, FB_Request>();

    public bool LoggedInPast { get { return PlayerPrefs.GetInt(LOGGED_IN_PAST) == 1; } }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    void Start()
    {
        // The SDK starts once per launch; later map scenes only retry a pending login prompt.
        if (!FB.IsInitialized)
            FB.Init(OnInitComplete);
        else
        {
            _loginPanel.TryShow();
            GetRequests();
        }
    }

    private void OnInitComplete()
    {
        FB.ActivateApp();
        _loginPanel.OnFBInit();
        GetRequests();
    }

    /// <summary>
    /// Shows the login prompt.
    /// </summary>
    public void LoginRequest()
    {
        _loginPanel.Show(false);
    }

    public void LogIn()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, OnLoginResult);
    }

    private void OnLoginResult(ILoginResult result)
    {
        if (!FB.IsLoggedIn)
            return;
        if (!LoggedInPast)
        {
            PlayerPrefs.SetInt(LOGGED_IN_PAST, 1);
            GameController_CS.Instance.SetCoins(FIRST_LOGIN_COINS);
        }
        if (OnFacebookLogin != null)
            OnFacebookLogin();
        GetRequests();
    }

    public void Logout()
    {
        FB.LogOut();
        askedGiftList.Clear();
        receivedGiftsByRequestID.Clear();
        if (OnRequestListCreation != null)
            OnRequestListCreation();
    }

    public void RequestMana()
    {
        FB.AppRequest("Send me some mana!", OGActionType.ASKFOR, "mana", null, FB_RequestType.AskMana.ToString(), "Ask for mana");
    }

    public void RequestKey()
    {
        FB.AppRequest("Send me a key for my chest!", OGActionType.ASKFOR, "key", null, FB_RequestType.AskKey.ToString(), "Ask for a key");
    }

    /// <summary>
    /// Asks friends for a key to this slot's chest; the slot remembers it was asked for.
    /// </summary>
    public void RequestKey(ChestSlot_CS chestSlot)
    {
        FB.AppRequest("Send me a key for my chest!", OGActionType.ASKFOR, "key", null, FB_RequestType.AskKey.ToString(), "Ask for a key",
            delegate (IAppRequestResult result)
            {
                if (string.IsNullOrEmpty(result.RequestID))
                    return;
                chestSlot.invited = true;
                ChestSlot_Manager_CS.Instance.SaveSlotsState();
            });
    }

    public void ShowJustInvitedPanel()
    {
        _justInvitedPanel.ShowPanel();
    }

    public void SendKey(FB_Request request)
    {
        SendGift(request, FB_RequestType.SendKey, "Here is a key for your chest!");
    }

    public void SendMana(FB_Request request)
    {
        SendGift(request, FB_RequestType.SendMana, "Here is some mana!");
    }

    /// <summary>
    /// Answers a friend's ask with a gift, then removes the ask.
    /// </summary>
    private void SendGift(FB_Request request, FB_RequestType type, string message)
    {
        FB.AppRequest(message, OGActionType.SEND, type == FB_RequestType.SendKey ? "key" : "mana", new[] { request.user_id }, type.ToString(), message,
            delegate (IAppRequestResult result)
            {
                if (string.IsNullOrEmpty(result.RequestID))
                    return;
                DeleteRequest(request.request_id);
                askedGiftList.Remove(request);
                if (OnGiftSent != null)
                    OnGiftSent(request.request_id);
            });
    }

    /// <summary>
    /// Opens a chest with a received key: back to the map from the requests panel, then the chest
    /// panel opens in key mode.
    /// </summary>
    public void OpenChestWithKey(FB_Request request)
    {
        StartMenuManager_CS.Instance.ShowMap();
        ChestSlot_Manager_CS.Instance.UnlockChestWithKey(request.request_id);
    }

    /// <summary>
    /// A used key is removed from the received gifts.
    /// </summary>
    public void RemoveKey(string requestID)
    {
        DeleteRequest(requestID);
        receivedGiftsByRequestID.Remove(requestID);
        if (OnRequestListCreation != null)
            OnRequestListCreation();
    }

    /// <summary>
    /// A received mana gift fills the mana.
    /// </summary>
    public void RefillManaRequest(FB_Request request)
    {
        GameController_CS.Instance.SetMana(GameController_CS.START_MANA + GameController_CS.Instance.UnlockedExtraMana);
        RemoveKey(request.request_id);
    }

    private void DeleteRequest(string requestID)
    {
        FB.API("/" + requestID, HttpMethod.DELETE);
    }

    private void GetRequests()
    {
        if (!FB.IsLoggedIn)
            return;
        FB.API("/me/apprequests?fields=id,data,from", HttpMethod.GET, OnRequests);
    }

    private void OnRequests(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
            return;
        askedGiftList.Clear();
        receivedGiftsByRequestID.Clear();
        object data;
        if (result.ResultDictionary.TryGetValue("data", out data))
        {
            foreach (object item in (List<object>)data)
            {
                Dictionary<string, object> entry = (Dictionary<string, object>)item;
                Dictionary<string, object> from = (Dictionary<string, object>)entry["from"];
                FB_Request request = new FB_Request
                {
                    request_id = (string)entry["id"],
                    type = (FB_RequestType)Enum.Parse(typeof(FB_RequestType), (string)entry["data"]),
                    user_id = (string)from["id"],
                    name = (string)from["name"]
                };
                if (request.type == FB_RequestType.AskKey || request.type == FB_RequestType.AskMana)
                    askedGiftList.Add(request);
                else
                    receivedGiftsByRequestID[request.request_id] = request;
            }
        }
        if (OnRequestListCreation != null)
            OnRequestListCreation();
    }
}
