/*
 * Holds overall event progress, per-tier records keyed by int, and two display flags. Construction
 * leaves the dictionary empty rather than null.
 */
using System.Collections.Generic;

public class ActivitysProgress
{
    public int Progress; //进度

    public Dictionary<int, ActivityItemNativeData> GearDictionary; //每个档位的数据

    public bool showIcon;

    //进度是否增长了
    public bool progressIncress;

    public ActivitysProgress()
    {
        Progress = 0;
        GearDictionary = new Dictionary<int, ActivityItemNativeData>();
    }
}
