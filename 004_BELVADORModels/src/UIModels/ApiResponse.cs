/*
 * Mirrors API reply bodies: a refund transaction ID with its cause, an access token, and a general
 * reply with origin time and error list.
 */
using System.Collections.Generic;

namespace BELVADOR.Models.UIModels

{
    public class RefundApiResponse
    {
        public string transactionId { get; set; }
        public string cause { get; set; }   
    }

    public class ApiTokenResponse
    {
        public string access_token { get; set; }     
    }

    public class ApiResponse
    {
        public string originTime { get; set; }
        public List<errors> errors { get; set; }

        /// <summary>
        /// Starting with an empty list means an object built without errors still gives Count 0
        /// instead of null.
        /// </summary>
        public ApiResponse()
        {
            errors = new List<errors>();
        }
    }

}
