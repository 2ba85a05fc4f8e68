/// <summary>
/// When the words found are reported: ReportWordlist switches it on, for the absolute levels in
/// ReportWordlistAbslevel ("begin,end|begin,end"), between the dates of ReprotWordlistDate
/// ("yyyyMMdd-yyyyMMdd") and in the hours of ReportWordlstsHour ("HH:mm-HH:mm,...").
/// </summary>
public class ReportWordData
{
    public bool ReportWordlist;
    public string ReportWordlistAbslevel = string.Empty;
    public string ReprotWordlistDate = string.Empty;
    public string ReportWordlstsHour = string.Empty;
}
