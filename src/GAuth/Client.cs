/*
 * Wraps a fixed application id, base URL and user id and issues HTTP requests that are either
 * signed or plain. The signed paths build a Worker that runs on a new thread. The Worker
 * serializes the query, computes a Signature over that string, sends the signature fields as
 * request headers and reads the response body. The plain paths forward to SimpleHttp with baseUrl
 * + entryPoint. Every call returns at once; the result reaches succeeded or failed later through
 * ThreadUtil.Handle, and an HTTPError carries statusCode 0 when no HTTP response came back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Threading;

namespace GAuth
{
    public class Client
    {
        private string applicationId;
        private string baseUrl;
        private string userId;

        public Client(string applicationId, string baseUrl, string userId)
        {
            this.applicationId = applicationId;
            this.baseUrl = baseUrl;
            this.userId = userId;
        }

        /// <summary>
        /// Signs an arbitrary string with this client's ids and the current time and returns the
        /// whole Signature, so callers can place its fields themselves, as ZenveTraConnecter does
        /// with URL parameters.
        /// </summary>
        public Signature GetSinature(string query)
        {
            return Signature.GetSignature(applicationId, userId, query);
        }

        /// <summary>
        /// Each call starts its own thread and returns before the request is sent; nothing here
        /// limits how many signed requests run at once.
        /// </summary>
        public void GetWithAuth(string entryPoint, Dictionary<string, string> query = null, Action<string> succeeded = null, Action<HTTPError> failed = null)
        {
            Worker worker = new Worker(applicationId, userId, baseUrl, entryPoint, Method.GET, query, succeeded, failed);
            Thread t = new Thread(new ThreadStart(worker.Run));
            t.Start();
        }

        public void PostWithAuth(string entryPoint,  Dictionary<string, string> query = null, Action<string> succeeded = null, Action<HTTPError> failed = null)
        {
            Worker worker = new Worker(applicationId, userId, baseUrl, entryPoint, Method.POST, query, succeeded, failed);
            Thread t = new Thread(new ThreadStart(worker.Run));
            t.Start();
        }

        /// <summary>
        /// Unsigned path: no signature headers are added, and the parameters go straight to
        /// SimpleHttp against baseUrl + entryPoint.
        /// </summary>
        public void Get(string entryPoint, Dictionary<string, string> query = null, Action<string> succeeded = null, Action<HTTPError> failed = null)
        {
            SimpleHttp.Get(baseUrl + entryPoint, query, succeeded, failed);
        }

        public void Post(string entryPoint, Dictionary<string, string> query = null, Action<string> succeeded = null, Action<HTTPError> failed = null)
        {
            SimpleHttp.Post(baseUrl + entryPoint, query, succeeded, failed);
        }

        /// <summary>
        /// Carries one signed request's inputs to the thread that runs it; each instance serves a
        /// single Run.
        /// </summary>
        private class Worker
        {

            private string applicationId;
            private string userId;
            private string baseUrl;
            private string entryPoint;
            private Method method;
            private Dictionary<string, string> query;
            private Action<string> succeeded = null;
            private Action<HTTPError> failed = null;

            public Worker(string applicationId, string userId, string baseUrl, string entryPoint, Method method, Dictionary<string, string> query, Action<string> succeeded, Action<HTTPError> failed = null)
            {
                this.applicationId = applicationId;
                this.userId = userId;
                this.baseUrl = baseUrl;
                this.entryPoint = entryPoint;
                this.method = method;
                this.query = query;
                this.succeeded = succeeded;
                this.failed = failed;
            }

            /// <summary>
            /// Steps run in a fixed order: the URL is built, the request is created and signed, the
            /// POST body is written and closed, and only then does GetResponse send the request and
            /// wait.
            /// </summary>
            public void Run()
            {
                try
                {
                    string url = baseUrl + entryPoint;
                    if (method == Method.GET)
                    {
                        // For GET, the string that gets signed is the one appended as the query
                        // string. With no parameters this still leaves a trailing '?'.
                        url += "?" + getQuery();
                    }
                    // The log shows only baseUrl + entryPoint, without the query string.
                    Debug.Log("[GAuth-client] requesting... " + baseUrl + entryPoint);

                    WebRequest wr = WebRequest.Create(url);

                    // The signed string is the serialized query: the URL query for GET and the
                    // form body for POST. With an empty query, the hash covers only the timestamp.
                    Signature sig = Signature.GetSignature(applicationId, userId, getQuery());
                    wr.Headers.Add("applicationId", sig.applicationId);
                    wr.Headers.Add("userId", sig.userId);
                    wr.Headers.Add("utcTime", sig.utcTime);
                    wr.Headers.Add("signature", sig.signature);

                    if (method == Method.GET)
                    {
                        wr.Method = "GET";
                        wr.Headers.Add("requestMethod", "GET");
                    }
                    else
                    {
                        byte[] postDataBytes = Encoding.UTF8.GetBytes(getQuery());
                        wr.Method = "POST";
                        wr.Headers.Add("requestMethod", "POST");
                        wr.ContentType = "application/x-www-form-urlencoded";
                        // ContentLength is the byte count of the UTF-8 body, and it is set before
                        // GetRequestStream opens the stream.
                        wr.ContentLength = postDataBytes.Length;
                        Stream reqStream = wr.GetRequestStream();
                        reqStream.Write(postDataBytes, 0, postDataBytes.Length);
                        reqStream.Close();
                    }
                    
                    // Non-success HTTP statuses make GetResponse throw a WebException, so error
                    // bodies are read in the catch block below.
                    WebResponse response = wr.GetResponse();
                    Stream resStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(resStream);
                    string resStr = reader.ReadToEnd();
                    reader.Close();

                    // The delegate captures resStr, and the success callback is handed to
                    // ThreadUtil.Handle rather than called directly on this worker thread.
                    if (succeeded != null)
                    {
                        ThreadUtil.Handle(delegate()
                        {
                            succeeded(resStr);
                            return;
                        }, null);
                    }
                }
                catch (WebException ex)
                {
                    // ProtocolError means the server answered with an HTTP status, so ex.Response
                    // holds a body that can be read. Other statuses, such as timeouts or
                    // connection failures, come with no response.
                    if (ex.Status == WebExceptionStatus.ProtocolError)
                    {
                        Debug.LogError("[GAuth-client] request failed.");
                        HttpWebResponse res = (HttpWebResponse)ex.Response;

                        Stream resStream = res.GetResponseStream();
                        StreamReader reader = new StreamReader(resStream);
                        string body = reader.ReadToEnd();
                        reader.Close();
                        if (failed != null)
                        {
                            ThreadUtil.Handle(delegate()
                            {
                                failed(new HTTPError((int)res.StatusCode, res.StatusDescription, body));
                                return;
                            }, null);
                        }
                    }
                    else
                    {
                        Debug.LogError("[GAuth-client] unexpected error: " + ex.Message);
                        if (failed != null)
                        {
                            ThreadUtil.Handle(delegate()
                            {
                                // statusCode 0 marks a request that got no HTTP reply, which no
                                // real HTTP status uses.
                                failed(new HTTPError(0, "Unexpected error.", string.Empty));
                                return;
                            }, null);
                        }
                    }
                }
            }

            private string getQuery()
            {
                // Null and empty dictionaries both yield an empty string.
                if (query == null) return string.Empty;
                if (query.Count == 0) return string.Empty;

                List<string> chunks = new List<string>();
                foreach (KeyValuePair<string,string> pair in query)
                {
                    string value = WWW.EscapeURL(pair.Value);
                    chunks.Add(pair.Key + "=" + value);
                }

                string q = string.Join("&", chunks.ToArray());
                return q;
            }
        }

        public enum Method { GET, POST };

        /// <summary>
        /// Failure payload: for an HTTP error, statusCode and message come from the response and
        /// body is its text. The values 0, "Unexpected error." and an empty body stand for requests
        /// that got no response.
        /// </summary>
        public class HTTPError
        {
            public int statusCode;
            public string message;
            public string body;
            public HTTPError(int statusCode, string message, string body)
            {
                this.statusCode = statusCode;
                this.message = message;
                this.body = body;
            }
        }
    }
}
