// Stand-in for the REST Client for Unity (Proyecto26) and its promise library (RSG): real HTTP requests
// through HttpClient; results are handed back on the main thread through EngineLoop.Post.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using RSG;
using UnityEngine;

namespace RSG
{
    public interface IPromise
    {
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved, Action<Exception> onRejected = null);
        IPromise<T> Catch(Action<Exception> onRejected);
    }

    public class Promise<T> : IPromise<T>, IPromise
    {
        int m_State;
        T m_Value;
        Exception m_Error;
        List<Action> m_Waiting = new List<Action>();

        public void Resolve(T value) { if (m_State == 0) { m_Value = value; Settle(1); } }
        public void Reject(Exception error) { if (m_State == 0) { m_Error = error; Settle(2); } }
        void Settle(int state)
        {
            m_State = state;
            var w = m_Waiting;
            m_Waiting = null;
            foreach (var a in w) a();
        }

        void Done(Action<T> ok, Action<Exception> fail)
        {
            Action a = () => { if (m_State == 1) ok(m_Value); else fail(m_Error); };
            if (m_State == 0) m_Waiting.Add(a); else a();
        }

        static void Run<R>(Promise<R> next, Action a, R value)
        {
            try { a(); } catch (Exception e) { next.Reject(e); return; }
            next.Resolve(value);
        }

        public IPromise Then(Action<T> onResolved, Action<Exception> onRejected = null)
        {
            var next = new Promise<object>();
            Done(v => Run(next, () => onResolved?.Invoke(v), null),
                e => { if (onRejected == null) next.Reject(e); else Run(next, () => onRejected(e), null); });
            return next;
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var next = new Promise<T>();
            Done(next.Resolve, e => Run(next, () => onRejected(e), default(T)));
            return next;
        }
        IPromise IPromise.Catch(Action<Exception> onRejected) => (IPromise)Catch(onRejected);
    }
}

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri;
        public string Method = "GET";
        public string BodyString;
        public string ContentType = "application/json";
        public int? Timeout;
        Dictionary<string, string> m_Headers, m_Params;
        public Dictionary<string, string> Headers { get => m_Headers ?? (m_Headers = new Dictionary<string, string>()); set => m_Headers = value; }
        public Dictionary<string, string> Params { get => m_Params ?? (m_Params = new Dictionary<string, string>()); set => m_Params = value; }
    }

    public class ResponseHelper
    {
        public long StatusCode;
        public string Text, Error;
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
    }

    public class RequestException : Exception
    {
        public bool IsHttpError { get; }
        public bool IsNetworkError { get; }
        public long StatusCode { get; }
        public string Response { get; }
        public RequestException(string message, bool isHttpError, bool isNetworkError, long statusCode, string response) : base(message)
        {
            IsHttpError = isHttpError; IsNetworkError = isNetworkError; StatusCode = statusCode; Response = response;
        }
    }

    public static class RestClient
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public static IPromise<ResponseHelper> Request(RequestHelper options)
        {
            var p = new Promise<ResponseHelper>();
            Request(options, (err, res) => { if (err != null) p.Reject(err); else p.Resolve(res); });
            return p;
        }
        public static IPromise<ResponseHelper> Get(RequestHelper options) { options.Method = "GET"; return Request(options); }
        public static IPromise<ResponseHelper> Post(RequestHelper options) { options.Method = "POST"; return Request(options); }
        public static void Get(RequestHelper options, Action<RequestException, ResponseHelper> callback) { options.Method = "GET"; Request(options, callback); }
        public static void Post(RequestHelper options, Action<RequestException, ResponseHelper> callback) { options.Method = "POST"; Request(options, callback); }

        public static async void Request(RequestHelper o, Action<RequestException, ResponseHelper> callback)
        {
            RequestException err = null;
            ResponseHelper res = null;
            var cts = new CancellationTokenSource();
            if (o.Timeout > 0) cts.CancelAfter(o.Timeout.Value * 1000);
            try
            {
                string uri = o.Uri;
                if (o.Params.Count > 0)
                    uri += (uri.Contains("?") ? "&" : "?") + string.Join("&", o.Params.Select(kv => System.Uri.EscapeDataString(kv.Key) + "=" + System.Uri.EscapeDataString(kv.Value)));
                var msg = new HttpRequestMessage(new HttpMethod(o.Method), uri);
                if (o.BodyString != null) msg.Content = new StringContent(o.BodyString, Encoding.UTF8, o.ContentType);
                foreach (var h in o.Headers) msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                var r = await s_Http.SendAsync(msg, cts.Token);
                res = new ResponseHelper { StatusCode = (long)r.StatusCode, Text = await r.Content.ReadAsStringAsync(cts.Token) };
                foreach (var h in r.Headers.Concat(r.Content.Headers)) res.Headers[h.Key] = string.Join(", ", h.Value);
                if (!r.IsSuccessStatusCode)
                {
                    res.Error = "HTTP/1.1 " + res.StatusCode + " " + r.ReasonPhrase;
                    err = new RequestException(res.Error, true, false, res.StatusCode, res.Text);
                }
            }
            catch (OperationCanceledException) { err = new RequestException("Request timeout", false, true, 0, null); }
            catch (Exception e) { err = new RequestException(e.GetBaseException().Message, false, true, 0, null); }
            finally { cts.Dispose(); }
            EngineLoop.Post(() => callback(err, res));
        }
    }
}
