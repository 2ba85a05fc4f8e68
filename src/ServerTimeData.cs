/*
 * Response envelope for server time; time stays "0" unless the payload supplies it.
 */
using Newtonsoft.Json;

public class ServerTimeData
{
    public NetTime data;
    public int code;
}

public class NetTime
{
    [JsonProperty("time")]
    public string time { set; get; }

    public NetTime()
    {
        time = "0";
    }
}
