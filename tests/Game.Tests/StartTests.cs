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
        Assert.Equal(PlayerPrefs.GetInt("coins").ToString(), GameObject.Find("CoinsText").GetComponent<Text>().text);
        Assert.True(PlayerPrefs.GetInt("coins") >= 250);
        Assert.Empty(Engine.Errors);
    }
}
