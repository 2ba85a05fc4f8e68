/*
 * Holds purchase receipt fields as strings that Newtonsoft.Json maps to and from snake_case keys
 * of the same names.
 */
using Newtonsoft.Json;
public class AppflyerPurcherData
{
    /// <summary>
    /// Every field starts as "-1", so a key missing from the JSON being read keeps "-1" instead of
    /// null.
    /// </summary>
    public AppflyerPurcherData()
    {
        product_id = "-1";
        quantity = "-1";
        transaction_id = "-1";
        purchase_date_ms = "-1";
        is_trial_period = "-1";
        original_transaction_id = "-1";
    }
    [JsonProperty("product_id")]
    public string product_id { get; set; }

    [JsonProperty("quantity")]
    public string quantity { get; set; }

    [JsonProperty("transaction_id")]
    public string transaction_id { get; set; }

    [JsonProperty("purchase_date_ms")]
    public string purchase_date_ms { get; set; }

    [JsonProperty("is_trial_period")]
    public string is_trial_period { get; set; }

    [JsonProperty("original_transaction_id")]
    public string original_transaction_id { get; set; }
}
