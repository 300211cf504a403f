/*
 * Runs the example site's pages in-process through the ASP.NET hosting runtime and keeps one
 * session across calls. Start creates the application host, and because Host derives from
 * MarshalByRefObject the returned instance is a proxy into the app domain that
 * CreateApplicationHost sets up. Each Get call wraps the page, query, stored cookie and optional
 * forwarded address in a Request, runs it through HttpRuntime, and reads back the status, Location
 * header and body that Request captured. The name=value part of any Set-Cookie header becomes the
 * Cookie sent with the next Get, so successive calls share a session. Main feeds command-line
 * arguments through Get in order.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace ZALLAFEN.DXWebForm.Engine.Example
{
    /// <summary>
    /// Serves the example site in-process through Mono's ASP.NET runtime, keeping the session cookie
    /// from one request to the next.
    /// </summary>
    public class Host : MarshalByRefObject
    {
        /// <summary>
        /// The session cookie sent with the next request; null starts a new session.
        /// </summary>
        public string Cookie { get; set; }

        public static Host Start(string siteDir)
        {
            // The site is mounted at the virtual root "/", and its directory is resolved to a full
            // path against the current directory.
            return (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Path.GetFullPath(siteDir));
        }

        /// <summary>
        /// Returns the status, the Location header and the body of the response to request, a page and
        /// its query.
        /// </summary>
        public string[] Get(string request, string forwardedFor)
        {
            // A count of 2 keeps any later '?' in the query, so "Default.aspx?a=1?b" gives page
            // "Default.aspx" and query "a=1?b"; with no '?' there is one part and the query is "".
            string[] parts = request.Split(new[] { '?' }, 2);
            StringWriter body = new StringWriter();
            Request worker = new Request(parts[0], 1 < parts.Length ? parts[1] : "", body, Cookie, forwardedFor);
            HttpRuntime.ProcessRequest(worker);
            if (null != worker.SetCookie)
            {
                // Only the text before the first ';' is kept, so "ASP.NET_SessionId=abc; path=/"
                // becomes "ASP.NET_SessionId=abc". A response without Set-Cookie leaves the
                // previous cookie in place.
                Cookie = worker.SetCookie.Split(';')[0];
            }
            return new[] { worker.Status.ToString(), worker.Location, body.ToString() };
        }

        public static void Main(string[] args)
        {
            // The site directory is the parent of the application's base directory.
            Host host = Start(AppDomain.CurrentDomain.BaseDirectory + "..");
            string forwardedFor = null;
            for (int i = 0; i < args.Length; i++)
            {
                if ("--forwarded-for" == args[i])
                {
                    // The address following the flag applies to this and every later request in
                    // the argument list, until another flag replaces it.
                    forwardedFor = args[++i];
                    continue;
                }
                string[] response = host.Get(args[i], forwardedFor);
                Console.WriteLine("GET " + args[i] + " -> " + response[0] + (null != response[1] ? " Location: " + response[1] : ""));
                Console.WriteLine(response[2]);
            }
        }

        private class Request : SimpleWorkerRequest
        {
            private readonly string cookie;
            private readonly string forwardedFor;

            public Request(string page, string query, TextWriter output, string cookie, string forwardedFor)
                : base(page, query, output)
            {
                this.cookie = cookie;
                this.forwardedFor = forwardedFor;
            }

            public int Status;
            public string Location;
            public string SetCookie;

            /// <summary>
            /// Only the Cookie header is replaced by the stored cookie; every other known header
            /// comes from the base request.
            /// </summary>
            public override string GetKnownRequestHeader(int index)
            {
                return HeaderCookie == index ? cookie : base.GetKnownRequestHeader(index);
            }

            public override string[][] GetUnknownRequestHeaders()
            {
                // Null reports no extra headers; otherwise the single X-Forwarded-For header
                // carries the value as given.
                return null == forwardedFor ? null : new[] { new[] { "X-Forwarded-For", forwardedFor } };
            }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                // The status description is dropped; Get returns only the numeric code.
                Status = statusCode;
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                // Only Location and Set-Cookie are recorded; every other response header is
                // ignored.
                if (HeaderLocation == index)
                {
                    Location = value;
                }
                else if (HeaderSetCookie == index)
                {
                    SetCookie = value;
                }
            }
        }
    }
}
