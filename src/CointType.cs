/// <summary>
/// Coin kinds named Coin1 to Coin500, taking the default values 0 through 7.
/// </summary>
public enum CointType
{
    Coin1,
    Coin5,
    Coin10,
    Coin25,
    Coin50,
    Coin100,
    Coin200,
    Coin500,
}
