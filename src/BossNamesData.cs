/// <summary>
/// Serializable wrapper that holds an array of boss name strings as one value.
/// </summary>
[System.Serializable]
public struct BossNamesData
{
    public string[] names;
}
