/*
 * Contract for receiving a Unity Advertisements ShowResult through a video playback callback.
 */
using UnityEngine.Advertisements;

public interface IUnityAds_CS
{
    void OnPlayVideoCallback(ShowResult result);
}
