namespace GoogleMobileAds.Api {
using GoogleMobileAds.Common;

/// <summary>
/// Native ad types.
/// </summary>
public enum NativeAdType {
  /// <summary>
  /// A custom template ad.
  /// </summary>
  CustomTemplate
}
}
