/*
 * Holds the shop's product lists as strings, serialized with Json.NET under names that match the
 * properties. The constructor fills defaults, which a deserialized payload can overwrite. Each
 * list is a run of semicolon-ended entries: product id, colon, an optional label such as 25%More,
 * comma, then an integer, and either the label or the integer may be empty. There are three
 * regular lists and three _noad lists.
 */
using Newtonsoft.Json;
using UnityEngine;

public class ShopData {
    [JsonProperty("ADGroups")]
    public string ADGroups {
        get;
        set;
    }
    [JsonProperty("ADGroupIaps1")]
    public string ADGroupIaps1 {
        get;
        set;
    }
    [JsonProperty("ADGroupIaps2")]
    public string ADGroupIaps2 {
        get;
        set;
    }
    [JsonProperty("ADGroupIaps3")]
    public string ADGroupIaps3 {
        get;
        set;
    }
    [JsonProperty("ADGroupIaps1_noad")]
    public string ADGroupIaps1_noad {
        get;
        set;
    }
    [JsonProperty("ADGroupIaps2_noad")]
    public string ADGroupIaps2_noad {
        get;
        set;
    }
    [JsonProperty("ADGroupIaps3_noad")]
    public string ADGroupIaps3_noad {
        get;
        set;
    }
    /// <summary>
    /// RefreshStartTime and RefreshEndTime get no default, so they stay null unless the payload
    /// sets them.
    /// </summary>
    [JsonProperty("RefreshStartTime")]
    public string RefreshStartTime {
        get;
        set;
    }
    [JsonProperty("RefreshEndTime")]
    public string RefreshEndTime {
        get;
        set;
    }

    public ShopData() {
        // Group entries such as moread:2,3 hold a name, a colon and one or more comma-separated
        // numbers.
        ADGroups = "moread:2,3;midad:2;lessad:2;highiap:2;";
        // Every regular list starts with the same removeadssale entry and ends with a removeads0
        // entry whose label and integer are both empty.
        ADGroupIaps1 = "com.wordguess.go.wordpuzzle.ios.us.removeadssale:,485;com.wordguess.go.wordpuzzle.ios.us.coin1.c:,250;com.wordguess.go.wordpuzzle.ios.us.coin3.c:25%More,940;com.wordguess.go.wordpuzzle.ios.us.removeads5.c:60%More,1990;com.wordguess.go.wordpuzzle.ios.us.removeads10.c:80%More,4450;com.wordguess.go.wordpuzzle.ios.us.removeads20.c:120%More,12200;com.wordguess.go.wordpuzzle.ios.us.removeads0:,;";
        ADGroupIaps2 = "com.wordguess.go.wordpuzzle.ios.us.removeadssale:,485;com.wordguess.go.wordpuzzle.ios.us.coin2:,485;com.wordguess.go.wordpuzzle.ios.us.coin5:25%More,1510;com.wordguess.go.wordpuzzle.ios.us.removeads10:60%More,3895;com.wordguess.go.wordpuzzle.ios.us.removeads20:75%More,8525;com.wordguess.go.wordpuzzle.ios.us.removeads50:110%More,25585;com.wordguess.go.wordpuzzle.ios.us.removeads0:,;";
        ADGroupIaps3 = "com.wordguess.go.wordpuzzle.ios.us.removeadssale:,485;com.wordguess.go.wordpuzzle.ios.us.coin2.a:,450;com.wordguess.go.wordpuzzle.ios.us.coin8.a:10%More,2090;com.wordguess.go.wordpuzzle.ios.us.removeads20.a:25%More,5950;com.wordguess.go.wordpuzzle.ios.us.removeads50.a:40%More,16660;com.wordguess.go.wordpuzzle.ios.us.removeads80.a:60%More,30450;com.wordguess.go.wordpuzzle.ios.us.removeads0:,;";

        // The _noad lists drop those two entries and use coin ids where the regular lists have
        // removeads ones, keeping the labels and integers of the matching regular list.
        ADGroupIaps1_noad = "com.wordguess.go.wordpuzzle.ios.us.coin1.c:,250;com.wordguess.go.wordpuzzle.ios.us.coin3.c:25%More,940;com.wordguess.go.wordpuzzle.ios.us.coin5.c:60%More,1990;com.wordguess.go.wordpuzzle.ios.us.coin10.c:80%More,4450;com.wordguess.go.wordpuzzle.ios.us.coin20.c:120%More,12200;";
        ADGroupIaps2_noad = "com.wordguess.go.wordpuzzle.ios.us.coin2:,485;com.wordguess.go.wordpuzzle.ios.us.coin5:25%More,1510;com.wordguess.go.wordpuzzle.ios.us.coin10:60%More,3895;com.wordguess.go.wordpuzzle.ios.us.coin20:75%More,8525;com.wordguess.go.wordpuzzle.ios.us.coin50:110%More,25585;";
        ADGroupIaps3_noad = "com.wordguess.go.wordpuzzle.ios.us.coin2.a:,450;com.wordguess.go.wordpuzzle.ios.us.coin8.a:10%More,2090;com.wordguess.go.wordpuzzle.ios.us.coin20.a:25%More,5950;com.wordguess.go.wordpuzzle.ios.us.coin50.a:40%More,16660;com.wordguess.go.wordpuzzle.ios.us.coin80.a:60%More,30450;";
    }
}
