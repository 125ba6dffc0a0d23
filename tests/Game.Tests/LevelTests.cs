using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void AFullGriffinMeterCallsTheGriffinAcrossTheScreen()
    {
        PlayerPrefs.SetInt(G_CS.GRIFFIN_BOUGHT, 1);
        EnterLevel(1);
        InGameLevelController_CS.Instance.Play();
        var griffin = GriffonManager_CS.Instance;
        var button = GameObject.Find("GriffonInvokeButton");
        Assert.Null(button);

        for (int kill = 0; kill < griffin.MaxLevel; kill++) griffin.IncreaseLevel(1);
        Engine.RunFrames(1);
        button = GameObject.Find("GriffonInvokeButton");
        Assert.NotNull(button);

        button.GetComponent<GriffonInvokeButton_CS>().OnClick();
        Engine.RunFrames(10);
        var sweep = GameObject.Find("Griffon(Clone)");
        Assert.Equal(LayerMask.NameToLayer("Griffon"), sweep.layer);
        Assert.Equal(0, griffin.Level);
        Assert.False(button.activeSelf);
    }

    [Fact]
    public void WithoutTheGriffinEquippedAFullMeterShowsNoButton()
    {
        EnterLevel(1);
        InGameLevelController_CS.Instance.Play();
        for (int kill = 0; kill < GriffonManager_CS.Instance.MaxLevel; kill++) GriffonManager_CS.Instance.IncreaseLevel(1);
        Engine.RunFrames(1);
        Assert.Null(GameObject.Find("GriffonInvokeButton"));
    }
}
