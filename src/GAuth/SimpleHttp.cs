/*
 * Sends unsigned GET and POST requests with form-encoded parameters, each on a new thread. Get and
 * Post wrap their inputs in a GetRequest or PostRequest. Its Run method builds the query with the
 * shared ToQuery, performs the request and reads the body as UTF-8. It then hands the text to
 * succeeded, or an HTTPError to failed, through ThreadUtil.Handle. Both request classes follow the
 * same error policy: an HTTP error status carries the server's status and body, and anything else
 * reports status 0.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine;
using System.Threading;

namespace GAuth
{
    public class SimpleHttp
    {
        public SimpleHttp()
        {
        }

        /// <summary>
        /// Returns immediately; the callbacks arrive after the request completes.
        /// </summary>
        public static void Get(string url, Dictionary<string, string> param = null, Action<string> succeeded = null, Action<Client.HTTPError> failed = null)
        {
            GetRequest req = new GetRequest(url, param, succeeded, failed);
            Thread thread = new Thread(new ThreadStart(req.Run));
            thread.Start();
        }

        public static void Post(string url, Dictionary<string, string> param = null, Action<string> succeeded = null, Action<Client.HTTPError> failed = null)
        {
            PostRequest req = new PostRequest(url, param, succeeded, failed);
            Thread thread = new Thread(new ThreadStart(req.Run));
            thread.Start();
        }

        private static string ToQuery(Dictionary<string, string> param)
        {
            if (param == null) return string.Empty;
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> item in param)
            {
                pairs.Add(string.Format("{0}={1}", item.Key, WWW.EscapeURL(item.Value)));
            }
            string[] p = pairs.ToArray();
            string q = string.Join("&", p);
            return q;
        }

        /// <summary>
        /// Holds one GET's inputs for the thread that runs it.
        /// </summary>
        private class GetRequest
        {
            private string url;
            private Dictionary<string, string> param;
            private Action<string> succeeded = null;
            private Action<Client.HTTPError> failed = null;

            public GetRequest(string url, Dictionary<string, string> param, Action<string> succeeded, Action<Client.HTTPError> failed)
            {
                this.url = url;
                this.param = param;
                this.succeeded = succeeded;
                this.failed = failed;
            }

            public void Run()
            {
                try
                {
                    string query = getQuery();
                    string requestUrl = url;
                    // The '?' is added whenever param is non-null, so an empty dictionary produces
                    // "url?", while null leaves the URL as it is.
                    if (param != null)
                    {
                        requestUrl = url + "?" + query;
                    }
                    
                    // The log shows the URL without its query string.
                    Debug.Log("[GAuth-client-simpleHTTP] Requesting GET / " + url);

                    HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(requestUrl);
                    req.Method = "GET";

                    // Non-success statuses make GetResponse throw a WebException, so this path
                    // reads only successful replies.
                    WebResponse res = req.GetResponse();
                    string resData = string.Empty;
                    Stream resStream = res.GetResponseStream();
                    StreamReader reader = new StreamReader(resStream, Encoding.UTF8);
                    resData = reader.ReadToEnd();
                    reader.Close();
                    // The body is already copied into resData when the response is closed, and
                    // closing releases the connection.
                    res.Close();
                    
                    if (succeeded != null)
                    {
                        // resData is captured by the delegate passed to ThreadUtil.Handle.
                        ThreadUtil.Handle(delegate()
                        {
                            succeeded(resData);
                            return;
                        }, null);
                    }
                }
                catch (WebException ex)
                {
                    // ProtocolError means an HTTP status came back with a response whose body can
                    // be read; every other status is handled in the else branch.
                    if (ex.Status == WebExceptionStatus.ProtocolError)
                    {
                        HttpWebResponse res = (HttpWebResponse)ex.Response;

                        Stream resStream = res.GetResponseStream();
                        // No encoding is passed here, so StreamReader falls back to its default
                        // UTF-8 reading, unlike the explicit UTF-8 on the success path.
                        StreamReader reader = new StreamReader(resStream);
                        string resData = reader.ReadToEnd();
                        reader.Close();

                        // The error is built before the null check, so it is logged even when no
                        // failed callback was supplied.
                        Client.HTTPError err = new Client.HTTPError((int)res.StatusCode, res.StatusDescription, resData);
                        Debug.LogWarning("[GAuth-client-simpleHTTP] Request failed: " + err.statusCode + " / " + err.message + " / " + err.body);
                        if (failed != null)
                        {
                            ThreadUtil.Handle(delegate()
                            {
                                failed(err);
                                return;
                            }, null);
                        }
                    }
                    else
                    {
                        // Timeouts, name-resolution failures and refused connections land here
                        // with no response to read.
                        Debug.LogError("[GAuth-client-simpleHTTP] unexpected error: " + ex.Message);
                        if (failed != null)
                        {
                            ThreadUtil.Handle(delegate()
                            {
                                failed(new Client.HTTPError(0, "Unexpected error.", string.Empty));
                                return;
                            }, null);
                        }
                    }
                }
            }

            private string getQuery()
            {
                return ToQuery(param);
            }
        }

        /// <summary>
        /// Same flow as GetRequest, except that the query travels as a form-encoded body instead of
        /// in the URL.
        /// </summary>
        private class PostRequest
        {
            private string url;
            private Dictionary<string, string> param;
            private Action<string> succeeded = null;
            private Action<Client.HTTPError> failed = null;

            public PostRequest(string url, Dictionary<string, string> param, Action<string> succeeded, Action<Client.HTTPError> failed)
            {
                this.url = url;
                this.param = param;
                this.succeeded = succeeded;
                this.failed = failed;
            }

            public void Run()
            {
                try
                {
                    string query = getQuery();
                    // A null or empty param yields a zero-length body, so ContentLength is 0 and
                    // nothing is written.
                    byte[] postDataBytes = Encoding.UTF8.GetBytes(query);
                    Debug.Log("[GAuth-client-simpleHTTP] Requesting POST / " + url);

                    HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
                    req.Method = "POST";
                    req.ContentType = "application/x-www-form-urlencoded";
                    // ContentLength is the UTF-8 byte count and must be set before
                    // GetRequestStream opens the stream.
                    req.ContentLength = postDataBytes.Length;

                    Stream reqStream = req.GetRequestStream();
                    reqStream.Write(postDataBytes, 0, postDataBytes.Length);
                    reqStream.Close();
                    // The body is written and the stream closed before GetResponse, which sends
                    // the request and waits for the reply.
                    WebResponse res = req.GetResponse();
                    string resData = string.Empty;

                    Stream resStream = res.GetResponseStream();
                    StreamReader reader = new StreamReader(resStream, Encoding.UTF8);
                    resData = reader.ReadToEnd();
                    reader.Close();
                    res.Close();

                    if (succeeded != null)
                    {
                        ThreadUtil.Handle(delegate()
                        {
                            succeeded(resData);
                            return;
                        }, null);
                    }
                }
                catch (WebException ex)
                {
                    if (ex.Status == WebExceptionStatus.ProtocolError)
                    {
                        // As in GetRequest, only ProtocolError comes with a response whose status
                        // and body can be read.
                        HttpWebResponse res = (HttpWebResponse)ex.Response;

                        Stream resStream = res.GetResponseStream();
                        StreamReader reader = new StreamReader(resStream);
                        string resData = reader.ReadToEnd();
                        reader.Close();

                        Client.HTTPError err = new Client.HTTPError((int)res.StatusCode, res.StatusDescription, resData);
                        Debug.LogWarning("[GAuth-client-simpleHTTP] Request failed: " + err.statusCode + " / " + err.message + " / " + err.body);
                        if (failed != null)
                        {
                            ThreadUtil.Handle(delegate()
                            {
                                failed(err);
                                return;
                            }, null);
                        }
                    }
                    else
                    {
                        // No HTTP reply arrived, so the error carries status 0 and an empty body.
                        Debug.LogError("[GAuth-client-simpleHTTP] unexpected error: " + ex.Message);
                        if (failed != null)
                        {
                            ThreadUtil.Handle(delegate()
                            {
                                failed(new Client.HTTPError(0, "Unexpected error.", string.Empty));
                                return;
                            }, null);
                        }
                    }
                }
            }

            private string getQuery()
            {
                return ToQuery(param);
            }
        }
    }
}
