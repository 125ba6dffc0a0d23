/*
 * Result interface that extends Result and adds access to the loaded player stats.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result
	{
		PlayerStats getPlayerStats ();
	}
}
