/// <summary>
/// Plain data holder pairing a request id and type with a user's id and name.
/// </summary>
public class FB_Request
{
    public string request_id;
    public FB_RequestType type;

    //USER
    public string user_id;
    public string name;
}
