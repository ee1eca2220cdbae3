/*
 * Extends WebClient so that each request it creates gets the Timeout value in milliseconds before
 * it is sent.
 */
using System;
using System.Net;

namespace Example
{
    // タイムアウト(ミリ秒)を指定できる WebClient
    public class WebClientWithTimeout : WebClient
    {
        public int Timeout { get; set; }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            request.Timeout = Timeout;
            return request;
        }
    }
}
