/// <summary>
/// The install attribution AppsFlyer reports (its conversion data JSON).
/// </summary>
public class AFConversionEntity
{
    public string af_status;
    public string media_source;
    public string campaign;
    public string campaign_id;
    public string af_channel;
    public string af_c_id;
}
