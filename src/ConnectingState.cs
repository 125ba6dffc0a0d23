/// <summary>
/// Connection display states, where Connecting is the default zero value and Hide is the last.
/// </summary>
public enum ConnectingState
{
    Connecting,
    NoConnection,
    Hide
}
