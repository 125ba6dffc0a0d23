/// <summary>
/// Footer layout choice, with or without a banner; WithBanner is the default value.
/// </summary>
public enum Footer
{
    WithBanner,
    NoBanner
}
