/*
 * Sends a named event to GameAnalytics, using the parameterless call when no dictionary is passed.
 */
using System.Collections.Generic;

public class ReportDataScript  {
    public static void ReportAnalysisData(string reportStringID, Dictionary<string,string> paragramsDictionary=null)
    {
        if (paragramsDictionary == null)
        {
            GameAnalytics.LogEvent(reportStringID);
        }
        else
        {
            GameAnalytics.LogEventWithParameters(reportStringID, paragramsDictionary);
        }
    }
	
}
