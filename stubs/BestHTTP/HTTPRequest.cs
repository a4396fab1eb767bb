// Stand-in for BestHTTP's HTTPRequest: a GET sent with HttpClient on a background task that the
// engine's loop waits for (Engine.Track), the URL going through Engine.ResolveUrl; the callback
// comes back on the frame loop (Engine.Post) with State, Exception and the response set.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// Timeout bounds the whole request (TimedOut); a connection not made within ConnectTimeout
    /// gives ConnectionTimedOut, any other failure Error. A failed request's response is null.
    /// </summary>
    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(20) })
            { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public Uri Uri { get; private set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }

        public HTTPRequest(Uri uri) : this(uri, null) { }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) { Uri = uri; Callback = callback; }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            Engine.Track(Task.Run(Run));
            return this;
        }

        async Task Run()
        {
            HTTPRequestStates state;
            HTTPResponse response = null;
            Exception error = null;
            using (var cts = new CancellationTokenSource(Timeout))
            {
                try
                {
                    using (HttpResponseMessage msg = await client.GetAsync(Engine.ResolveUrl(Uri), cts.Token))
                        response = new HTTPResponse(await msg.Content.ReadAsStringAsync(cts.Token), msg.IsSuccessStatusCode || msg.StatusCode == System.Net.HttpStatusCode.NotModified);
                    state = HTTPRequestStates.Finished;
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested) { state = HTTPRequestStates.TimedOut; }
                catch (Exception e)
                {
                    error = e;
                    state = e.GetBaseException() is TimeoutException ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.Error;
                }
            }
            Engine.Post(() => { State = state; Exception = error; Callback?.Invoke(this, response); });
        }
    }
}
