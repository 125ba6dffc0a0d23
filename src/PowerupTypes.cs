/// <summary>
/// Four powerup kinds, where BulletUp is the default zero value of the enum.
/// </summary>
public enum PowerupTypes
{
    BulletUp,
    BulletDouble,
    Magnet,
    Shield
}
