/*
 * Checks the promotional features that run at start and on resume: a served house ad campaign, an
 * update popup shown once per text, push messages with links, a single SDK canvas across scene
 * loads, and the localisation merge. BackAfterAPause fakes a resume by broadcasting pause,
 * back-dating the stored pause stamp, broadcasting focus and running four seconds, so the code
 * under test reads a pause of the given length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PromotionTests : GameTest
{
    private static GameObject HouseAd { get { return SymeFenSDKManager.Instance.interstitialPanel; } }

    /// <summary>The app comes back after a pause that, by its stamp, began the given minutes ago.</summary>
    private static void BackAfterAPause(int minutes)
    {
        Engine.Broadcast("OnApplicationPause", true);
        // The stamp is written between the two broadcasts, in DateTime.ToBinary form, and replaces
        // whatever the pause handler stored.
        PlayerPrefs.SetString(SymeFenSDKManager.ON_PAUSE_TAG, DateTime.Now.AddMinutes(-minutes).ToBinary().ToString());
        Engine.Broadcast("OnApplicationFocus", true);
        Engine.Run(4);
    }

    [Fact]
    public void AServedCampaignShowsAfterAPauseOpensItsLinkAndNotAgainInsideTheInterval()
    {
        StartGame(3);
        Assert.True(PlayerPrefs.HasKey("CACHED_JSON"));
        // The first five-minute pause shows nothing, and the second one shows the ad.
        BackAfterAPause(5);
        Assert.False(HouseAd.activeSelf);
        BackAfterAPause(5);
        Assert.True(HouseAd.activeSelf);
        // The served image is 600 pixels wide, and the campaign's repeat counter has reached 1.
        Assert.Equal(600, HouseAd.GetComponent<RawImage>().texture.width);
        Assert.Equal(1, PlayerPrefs.GetInt("REPEAT_COUNTER_house1"));

        // A click opens the campaign's link, hides the ad and leaves time running at normal speed.
        HouseAd.GetComponent<Button>().onClick.Invoke();
        Engine.Run(1);
        Assert.Equal("https://store.example/house1", Application.OpenedURLs.Last());
        Assert.False(HouseAd.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // A further pause right after the click still shows nothing.
        BackAfterAPause(5);
        Assert.False(HouseAd.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCloseButtonDismissesTheHouseAd()
    {
        // With FIRST_EXECUTION_TAG at 0, a single pause is enough for the ad to show.
        PlayerPrefs.SetInt(SymeFenSDKManager.FIRST_EXECUTION_TAG, 0);
        StartGame(3);
        BackAfterAPause(5);
        HouseAd.transform.Find("CloseButton").GetComponent<Button>().onClick.Invoke();
        Engine.Run(1);
        Assert.False(HouseAd.activeSelf);
        Assert.Empty(Application.OpenedURLs);
    }

    [Fact]
    public void TheUpdatePopupIsShownOncePerText()
    {
        var skipped = new List<string>();
        // Collects the popup's skip messages; the handler is removed in finally so it cannot reach
        // other tests.
        Action<string, string, LogType> keep = (message, stack, type) => { if (message.EndsWith("RBNativePopup already shown once")) skipped.Add(message); };
        Application.logMessageReceived += keep;
        try
        {
            StartGame(3);
            Assert.Equal("update-1", PlayerPrefs.GetString("POPUP_DATA"));
            Assert.Empty(skipped);
            Engine.Broadcast("OnApplicationFocus", true);
            Assert.Single(skipped);

            // Storing a different text and refocusing shows the popup again: update-1 is stored
            // once more, and no new skip message is logged.
            PlayerPrefs.SetString("POPUP_DATA", "update-0");
            Engine.Broadcast("OnApplicationFocus", true);
            Assert.Equal("update-1", PlayerPrefs.GetString("POPUP_DATA"));
            Assert.Single(skipped);
        }
        finally { Application.logMessageReceived -= keep; }
    }

    [Fact]
    public void APushWithALinkOpensItOnceAlsoOnALaterStart()
    {
        StartGame(3);
        // After a restart, the global topic is subscribed again, and a delivered link is opened
        // once.
        RestartGame();
        Engine.Run(1);
        Assert.Contains("global", FirebaseMessaging.Topics);
        FirebaseMessaging.Deliver(new Dictionary<string, string> { { "url", "https://news.example/" } });
        Assert.Single(Application.OpenedURLs);
    }

    [Fact]
    public void AnotherMapLoadMakesNoSecondSDK()
    {
        StartGame(3);
        GameController_CS.Instance.GoToLevel(1);
        Engine.Run(2);
        GameController_CS.Instance.LoadMap();
        Engine.Run(2);
        // After a level and a map reload, exactly one Interstitial Canvas must exist among the
        // scene roots.
        Assert.Single(Engine.SceneRoots(), g => g.name == "Interstitial Canvas");
    }

    [Fact]
    public void TheLocalisationMergeAddsTheConfiguredLanguagesOnceAndEnglish()
    {
        var list = new List<string> { "it" };
        var config = SimpleJSON.JSON.Parse("{\"kSystemLanguages\": [" + (int)SystemLanguage.Italian + ", " + (int)SystemLanguage.French + "]}");
        // Italian is already in the list, so only French is added, by its code, and English comes
        // last.
        CustomExport.InflateLocalization(ref list, config);
        Assert.Equal(new[] { "it", PELRETIX.Utils.ToISO639Country(SystemLanguage.French), "en" }, list);
    }
}
