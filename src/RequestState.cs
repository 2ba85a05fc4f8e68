/// <summary>
/// State of a server request held in BusinessData (config url, config text, economic data).
/// </summary>
public enum RequestState
{
    Requesting,
    RequestSuccess,
    RequestFail,
    RequestTimeOut,
}
