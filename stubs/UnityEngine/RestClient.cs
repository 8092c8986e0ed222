// Stand-in for the REST Client for Unity (Proyecto26) and its promise library (RSG): real HTTP requests
// through HttpClient, made at once (the caller waits for the answer, so runs are repeatable); results
// are handed back on the main thread in the next frame through EngineLoop.Post.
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

        static void Run(Promise<object> next, Action a)
        {
            try { a(); } catch (Exception e) { next.Reject(e); return; }
            next.Resolve(null);
        }

        public IPromise Then(Action<T> onResolved, Action<Exception> onRejected = null)
        {
            var next = new Promise<object>();
            Done(v => Run(next, () => onResolved?.Invoke(v)), e => { if (onRejected == null) next.Reject(e); else Run(next, () => onRejected(e)); });
            return next;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise<object>();
            Done(v => next.Resolve(null), e => Run(next, () => onRejected(e)));
            return next;
        }
    }
}

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri, Method, BodyString;
        public int? Timeout;
        public Dictionary<string, string> Headers, Params;
    }

    public class ResponseHelper
    {
        public long StatusCode;
        /// <summary>
        /// Nothing here fills Error, so it stays null, whereas the REST Client's ResponseHelper
        /// gives the request's error text.
        /// </summary>
        public string Text, Error;
    }

    // A timeout or a failed connection is a network error; a non-2xx answer is not.
    public class RequestException : Exception
    {
        public bool IsNetworkError { get; }
        public RequestException(string message, bool isNetworkError) : base(message) { IsNetworkError = isNetworkError; }
    }

    public static class RestClient
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public static IPromise<ResponseHelper> Request(RequestHelper options)
        {
            var p = new Promise<ResponseHelper>();
            Send(options, p).Wait();
            return p;
        }

        static async System.Threading.Tasks.Task Send(RequestHelper o, Promise<ResponseHelper> p)
        {
            RequestException err = null;
            ResponseHelper res = null;
            var cts = new CancellationTokenSource();
            if (o.Timeout > 0) cts.CancelAfter(o.Timeout.Value * 1000);
            try
            {
                string uri = o.Uri;
                if (o.Params != null)
                    uri += (uri.Contains("?") ? "&" : "?") + string.Join("&", o.Params.Select(kv => System.Uri.EscapeDataString(kv.Key) + "=" + System.Uri.EscapeDataString(kv.Value)));
                var msg = new HttpRequestMessage(new HttpMethod(o.Method), uri);
                if (o.BodyString != null) msg.Content = new StringContent(o.BodyString, Encoding.UTF8, "application/json");
                if (o.Headers != null) foreach (var h in o.Headers) msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                var r = await s_Http.SendAsync(msg, cts.Token);
                res = new ResponseHelper { StatusCode = (long)r.StatusCode, Text = await r.Content.ReadAsStringAsync(cts.Token) };
                if (!r.IsSuccessStatusCode) err = new RequestException("HTTP/1.1 " + res.StatusCode + " " + r.ReasonPhrase, false);
            }
            catch (OperationCanceledException) { err = new RequestException("Request timeout", true); }
            catch (Exception e) { err = new RequestException(e.GetBaseException().Message, true); }
            finally { cts.Dispose(); }
            EngineLoop.Post(() => { if (err != null) p.Reject(err); else p.Resolve(res); });
        }
    }
}
