// Stand-in for the Proyecto26 RestClient plug-in: real HTTP over HttpClient, every URL sent to the
// engine's base-URL setting (path and query kept), callbacks run on the main thread in the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri;
        public string Method = "GET";
        public int? Timeout;
        public int Retries;
        public float RetrySecondsDelay;
        public string ContentType;
        public string Body;
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
    }

    public class ResponseHelper
    {
        public long StatusCode;
        public string Error;
        public string Text;
    }

    /// <summary>
    /// The request failed without an HTTP reply: refused, dropped or timed out.
    /// </summary>
    public class RequestException : Exception
    {
        public bool IsTimeout;

        public RequestException(string message, bool isTimeout) : base(message)
        {
            IsTimeout = isTimeout;
        }
    }

    /// <summary>
    /// Settles once on the main thread: an HTTP reply of any status resolves, a transport failure
    /// rejects. An exception thrown by the resolve or reject callback, or a rejection with no reject
    /// callback, reaches Catch.
    /// </summary>
    public class RequestPromise
    {
        private Action<ResponseHelper> m_Resolve;
        private Action<Exception> m_Reject;
        private Action<Exception> m_Catch;

        /// <summary>
        /// Each call replaces the callbacks set by an earlier one and returns this same object, so
        /// handlers do not chain; the plug-in's Then returns a new promise instead.
        /// </summary>
        public RequestPromise Then(Action<ResponseHelper> resolve, Action<Exception> reject = null)
        {
            m_Resolve = resolve;
            m_Reject = reject;
            return this;
        }

        public RequestPromise Catch(Action<Exception> onError)
        {
            m_Catch = onError;
            return this;
        }

        internal void Settle(ResponseHelper response, Exception error)
        {
            try
            {
                if (error == null)
                {
                    m_Resolve?.Invoke(response);
                }
                else if (m_Reject != null)
                {
                    m_Reject(error);
                }
                else
                {
                    m_Catch?.Invoke(error);
                }
            }
            catch (Exception e)
            {
                if (m_Catch == null)
                {
                    throw;
                }
                m_Catch(e);
            }
        }
    }

    public static class RestClient
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public static RequestPromise Get(string url)
        {
            return Request(new RequestHelper { Uri = url, Method = "GET" });
        }

        public static RequestPromise Request(RequestHelper helper)
        {
            var promise = new RequestPromise();
            Task.Run(async () =>
            {
                ResponseHelper response = null;
                Exception error = null;
                for (int attempt = 0; ; attempt++)
                {
                    try
                    {
                        response = await Send(helper);
                        error = null;
                        break;
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    // Only transport failures get here, so only they are retried; the plug-in also
                    // retries HTTP error statuses.
                    if (attempt >= helper.Retries)
                    {
                        break;
                    }
                    await Task.Delay(TimeSpan.FromSeconds(helper.RetrySecondsDelay));
                }
                EngineLoop.Post(() => promise.Settle(response, error));
            });
            return promise;
        }

        private static async Task<ResponseHelper> Send(RequestHelper helper)
        {
            var message = new HttpRequestMessage(new HttpMethod(helper.Method ?? "GET"), EngineLoop.Redirect(helper.Uri));
            if (helper.Body != null)
            {
                message.Content = new StringContent(helper.Body, Encoding.UTF8, helper.ContentType ?? "application/json");
            }
            if (helper.Headers != null)
            {
                foreach (KeyValuePair<string, string> header in helper.Headers)
                {
                    // Content headers (Content-Encoding, ...) only go with a body.
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    {
                        message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }
            using (var cts = new CancellationTokenSource())
            {
                if (helper.Timeout.HasValue && helper.Timeout.Value > 0)
                {
                    cts.CancelAfter(TimeSpan.FromSeconds(helper.Timeout.Value));
                }
                try
                {
                    using (HttpResponseMessage reply = await s_Client.SendAsync(message, cts.Token))
                    {
                        // A 4xx or 5xx reply resolves here with Error filled in. The plug-in
                        // rejects such a reply with a RequestException carrying its status code,
                        // unless told to ignore HTTP errors.
                        return new ResponseHelper
                        {
                            StatusCode = (long)reply.StatusCode,
                            Text = await reply.Content.ReadAsStringAsync(cts.Token),
                            Error = reply.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)reply.StatusCode + " " + reply.ReasonPhrase
                        };
                    }
                }
                catch (OperationCanceledException)
                {
                    throw new RequestException("Request timeout", true);
                }
                catch (HttpRequestException e)
                {
                    throw new RequestException(e.Message, false);
                }
            }
        }
    }
}
