// Stand-in for SRT.Titan.Hosting, through which the server that normally hosts this site
// hands each request to it. Plain declarations only: with no such host, the site runs on
// its own TestServer.
using System.Web;
using SRT.Titan.Interop;

namespace SRT.Titan.Hosting
{
    public abstract class ConnectionContext
    {
        public abstract IServer Server { get; }
    }

    public abstract class SRTWorkerRequest : HttpWorkerRequest
    {
        public abstract ConnectionContext Context { get; }
    }
}
