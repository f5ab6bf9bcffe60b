// Part of the stand-ins for the e-Gov API and the Mynaportal API (stubs/EGov/EGovApiServer.cs, stubs/Myna/MynaApiServer.cs):
// the HTTP side they share, a listener bound to 127.0.0.1 on a free port, a background thread that takes the requests,
// and the writing of each answer.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TORMETO.Stubs.Http
{
    /// <summary>A web API stand-in server on 127.0.0.1: the subclass answers each request.</summary>
    public abstract class LoopbackApiServer : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();

        protected LoopbackApiServer(string threadName)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUri = new Uri("http://127.0.0.1:" + port + "/");
            m_Listener.Prefixes.Add(BaseUri.ToString());
            m_Listener.Start();
            new Thread(Listen) { IsBackground = true, Name = threadName }.Start();
        }

        /// <summary>The server's address (the config file's Url).</summary>
        public Uri BaseUri { get; }

        public void Dispose()
        {
            m_Listener.Close();
        }

        /// <summary>The answer to a request: its status, content type and body.</summary>
        protected abstract (HttpStatusCode Status, string ContentType, string Body) Answer(HttpListenerRequest request);

        private void Listen()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var answer = Answer(context.Request);
            var bytes = Encoding.UTF8.GetBytes(answer.Body);
            context.Response.StatusCode = (int)answer.Status;
            context.Response.ContentType = answer.ContentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
