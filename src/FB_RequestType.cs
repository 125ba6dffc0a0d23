/// <summary>
/// Request kinds that pair an ask and a send, for keys and for mana.
/// </summary>
public enum FB_RequestType
{
    AskKey,
    SendKey,
    AskMana,
    SendMana
}
