/*
 * Generic callback that receives a result, constrained to the Result interface, through onResult.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R> where R : Result
	{
		void onResult (R result);
	}
}
