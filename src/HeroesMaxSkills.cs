/// <summary>
/// Four float ceilings for the coin, power, dragons and griffin hero values.
/// </summary>
public struct HeroesMaxSkills
{
    public float maxCoin;
    public float maxPower;
    public float maxDragons;
    public float maxGriffin;
}
