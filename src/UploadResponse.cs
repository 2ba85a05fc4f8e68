    /// <summary>
    /// Server reply to an upload, carrying only a status code and a message.
    /// </summary>
    public class UploadResponse
    {
        public int code;
        public string message;

        public UploadResponse()
        {
        }       
    }
