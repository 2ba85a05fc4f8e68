/*
 * One message table row. GDData maps message_id to message_text.
 */
using UnityEngine;
using Newtonsoft.Json;

public class XlsxMessage {
    public int message_id;
    public string message_text;
}
