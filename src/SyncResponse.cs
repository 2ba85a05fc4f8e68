    /// <summary>
    /// Server reply to a sync request: status code, message, Facebook binding flags and the
    /// returned snapshot.
    /// </summary>
    public class SyncResponse
    {
        public int code;
        public string message;
        public int is_first_fb_bind;  //首次绑定facebook 非0是第一次绑定
        public int is_fb_bind_full;  //facebook已经绑定过了 非0为绑定过
        public SyncData web_data;

        public SyncResponse()
        {
        }       
    }
