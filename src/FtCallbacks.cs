/// <summary>
/// Callback interfaces for HTTP responses, attribution changes and payment verification results,
/// each passing strings.
/// </summary>
public interface FtHttpCallback
{
    void onReponse(int code, string request, string mResponse);
}

public interface FtOnattributeChangedListener
{
    void onAttributionChanged(string jsonAttr);
}

public interface FtPayVerifyCallback
{
    void callback(string response);
}
