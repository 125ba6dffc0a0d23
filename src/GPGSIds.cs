/// <summary>
/// Static string constants that give each achievement and leaderboard its identifier, grouped by
/// theme with blank lines. The class holds 33 achievement_ constants and 2 leaderboard_ constants,
/// and every value is distinct, so each name picks out exactly one identifier. Because the members
/// are const, their values are embedded at each place they are used, and code that refers to them
/// by name gets a compile error on a misspelled name, where a mistyped literal would go unnoticed.
/// The values are opaque and are passed along as given; no code here parses them.
/// </summary>
public static class GPGSIds
{
    public const string achievement_welcome_to_the_desert = "CgkImLa71-0REAIQBg";
    public const string achievement_mountain_climber      = "CgkImLa71-0REAIQBw";
    public const string achievement_grab_the_sunglasses   = "CgkImLa71-0REAIQCA";
    public const string achievement_its_hot_here          = "CgkImLa71-0REAIQCQ";
    public const string achievement_moon_river            = "CgkImLa71-0REAIQCg";
    public const string achievement_under_the_sea         = "CgkImLa71-0REAIQCw";
    public const string achievement_holy_zeus             = "CgkImLa71-0REAIQDA";
    public const string achievement_welcome_to_the_jungle = "CgkImLa71-0REAIQHQ";
    public const string achievement_dont_worry_be_hippy   = "CgkImLa71-0REAIQIw";

    public const string achievement_first_hunt  = "CgkImLa71-0REAIQAg";
    public const string achievement_named_hunter = "CgkImLa71-0REAIQAw";
    public const string achievement_famous_hunter = "CgkImLa71-0REAIQBA";
    public const string achievement_the_wild_hunt = "CgkImLa71-0REAIQBQ";

    public const string achievement_fairy_power          = "CgkImLa71-0REAIQDQ";
    public const string achievement_the_moneygrabber     = "CgkImLa71-0REAIQDg";

    public const string achievement_rock_you_like_an_hurricane = "CgkImLa71-0REAIQDw";

    public const string achievement_the_strongest_of_the_strongest = "CgkImLa71-0REAIQIA";

    public const string achievement_bring_em_down = "CgkImLa71-0REAIQIQ";

    public const string achievement_the_lone_wolf =  "CgkImLa71-0REAIQEA";
    public const string achievement_shine_on_you_crazy_diamond = "CgkImLa71-0REAIQHw";

    public const string achievement_on_the_razor_edge = "CgkImLa71-0REAIQIg";

    public const string achievement_balod     = "CgkImLa71-0REAIQEQ";
    public const string achievement_ellylth   = "CgkImLa71-0REAIQEg";
    public const string achievement_toghiem   = "CgkImLa71-0REAIQEw";
    public const string achievement_pogharos  = "CgkImLa71-0REAIQFA";

    public const string achievement_newbie_hero                = "CgkImLa71-0REAIQFQ";
    public const string achievement_hero_in_training           = "CgkImLa71-0REAIQFg";
    public const string achievement_real_hero                  = "CgkImLa71-0REAIQFw";
    public const string achievement_true_hero                  = "CgkImLa71-0REAIQHg";

    public const string achievement_bronze_era   = "CgkImLa71-0REAIQGA";
    public const string achievement_silver_era   = "CgkImLa71-0REAIQGQ";
    public const string achievement_golden_era   = "CgkImLa71-0REAIQGg";
    public const string achievement_big_prize    = "CgkImLa71-0REAIQGw";

    public const string leaderboard_endless_score = "CgkImLa71-0REAIQHA";
    public const string leaderboard_total_score   = "CgkImLa71-0REAIQAQ";
}
