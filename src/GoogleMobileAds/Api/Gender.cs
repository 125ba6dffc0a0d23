namespace GoogleMobileAds.Api {
using GoogleMobileAds.Common;

/// <summary>
/// Represents the gender of the user for ad targeting.
/// </summary>
public enum Gender {
  /// <summary>
  /// Represents an Unknown gender.
  /// </summary>
  Unknown,

  /// <summary>
  /// Male and Female follow Unknown, so Unknown stays the zero default.
  /// </summary>
  Male,
  Female
}
}
