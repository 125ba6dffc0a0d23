/*
 * Starts a time server and disposes it at once to get an address that nothing answers, points
 * GetServerDate_CS at it through its private field, and checks that the connection event reports
 * false exactly once. Up to 600 frames, each with a 1 ms sleep, give the request time to fail.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
    [Fact]
    public void ServerDateWithoutAnAnswerIsNotConnected()
    {
        string url;
        using (var server = Servers.TimeServer.Start()) url = server.Url;
        var date = new GameObject("ServerDate").AddComponent<GetServerDate_CS>();
        typeof(GetServerDate_CS).GetField("_timeServerUrl", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(date, url);
        var heard = new List<bool>();
        date.OnCheckConnection += heard.Add;

        date.GetConnectionSilently();
        for (int i = 0; i < 600 && heard.Count == 0; i++) { Engine.Frame(); System.Threading.Thread.Sleep(1); }

        Assert.False(date.Connected);
        Assert.Equal(new[] { false }, heard);
    }
}
