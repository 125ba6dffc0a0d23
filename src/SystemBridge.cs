using UnityEngine;

public class SystemBridge
{
	public static string GetOSVersion( )
	{
		string androidVersion = string.Empty;
		#if UNITY_ANDROID && !UNITY_EDITOR
		using( var version = new AndroidJavaClass("android.os.Build$VERSION") )
		{
			androidVersion = version.GetStatic<int>("SDK_INT").ToString();
		}
		#endif
		return androidVersion;
	}
}
