/*
 * Checks what the first scenes show after launch: the saved coins on the map, a start popup that
 * stops time until it is closed and shows once a session, and the layout on a tall screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheMapShowsTheSavedCoinsOnTheServerDate()
    {
        PlayerPrefs.SetInt("coins", 250);
        StartGame(3);

        Assert.True(GameController_CS.Instance.serverDate.Connected);
        // The label must match the stored value, and the stored value can only have grown from the
        // saved 250.
        Assert.Equal(PlayerPrefs.GetInt("coins").ToString(), GameObject.Find("CoinsText").GetComponent<Text>().text);
        Assert.True(PlayerPrefs.GetInt("coins") >= 250);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheStartPopupStopsTimeOnceASessionUntilItsCloseButton()
    {
        Engine.LoadFirstScene("Map");
        Engine.Run(2);
        // Time stays at 0 while the popup waits, and its close button does not exist until the
        // store link is tapped.
        Assert.Equal(0, Time.timeScale);
        Assert.Null(GameObject.Find("PumpItUpPopup/Content/CloseButton"));
        Tap("StoreLinkButton", 2);
        Assert.Single(Application.OpenedURLs);
        Tap("PumpItUpPopup/Content/CloseButton", 1);
        Assert.Equal(1, Time.timeScale);
        Assert.False(GUI_Manager_CS.Instance.showingStartPopup);

        // A trip to a level and back must not bring the popup back: time keeps running and its
        // CanvasGroup stays transparent.
        Game.GoToLevel(1);
        Engine.Run(2);
        Game.LoadMap();
        Engine.Run(3);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, GameObject.Find("PumpItUpPopup").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void OnATallScreenTheLayoutShrinksAndTheHeroStartsLower()
    {
        // A screen 2160 pixels high selects the 18:9 layout, which lowers the hero by 0.2 and
        // scales PanelStart to 0.85.
        Screen.height = 2160;
        EnterLevel(1);
        Assert.True(GUI_Manager_CS.Instance.Is_18_9);
        // The scene places the hero at -3.
        Assert.Equal(-3.2f, Player_CS.Instance.transform.position.y, 3);
        Assert.Equal(0.85f, GameObject.Find("PanelStart").transform.localScale.x, 3);
    }
}
