/*
 * Plain mutable record of a receipt validation reply: a status code, a timestamp and a
 * string-to-string data map, all set through the constructor.
 */
using System;
using System.Collections.Generic;

public class ContentStoreReceiptResponse
{
    public enum StatusCode
    {
        Ok = 0,
        /// <summary>
        /// Values are explicit, so the numeric codes stay as they are: Ok is 0 and ValidationError
        /// is 80.
        /// </summary>
        ValidationError = 80
    }

    public ContentStoreReceiptResponse(StatusCode status, DateTime timestamp,
            Dictionary<string, string> data)
    {
        Status = status;
        Timestamp = timestamp;
        Data = data;
    }    
    
    public StatusCode Status { get; set; }
    public DateTime Timestamp { get; set; }
    public Dictionary<string, string> Data { get; set; }
}
