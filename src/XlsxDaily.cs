/*
 * A daily reward table row and its parsed form. DailyData reads the reward JSON array and keeps
 * its first two numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class XlsxDaily {
    public int id;
    public string reward;
    public int per;
}

public class DailyData {
    public int id;
    public int per;
    public Dictionary<int, int> reward;

    public DailyData (XlsxDaily data) {
        this.id = data.id;
        this.per = data.per;

        this.reward = new Dictionary<int, int> ();
        int[] rew = JsonConvert.DeserializeObject<int[]> (data.reward);
        // The array needs at least two entries, and entries past the second are dropped. For
        // example, "[3,40]" gives {0:3, 1:40}.
        this.reward.Add (0, rew[0]);
        this.reward.Add (1, rew[1]);
    }
}
