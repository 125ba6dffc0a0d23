/// <summary>
/// Serializable pairing of a count with the coin type it refers to.
/// </summary>
[System.Serializable]
public struct CoinDrop
{
    public int     number;
    public CointType coinType;
}
