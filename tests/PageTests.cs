/*
 * Runs the example site's Default.aspx through one shared Host and checks the status, Location and
 * body it returns. The Site fixture starts that Host once for the class. The constructor clears
 * the cookie before each test, so every test begins as a new session. A first request therefore
 * gets the redirect, and the cookie it sets lets a second request reach the page.
 */
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;
using ZALLAFEN.DXWebForm.Engine.Example;

namespace ZALLAFEN.DXWebForm.Engine.Tests
{
    /// <summary>
    /// Runs the example site's page, which calls the page-bound jobs, in Mono's ASP.NET runtime.
    /// </summary>
    public class PageTests : IClassFixture<PageTests.Site>
    {
        public class Site
        {
            public readonly Host Host = Host.Start(SiteDir());

            /// <summary>
            /// CallerFilePath is filled in at compile time with this source file's path, so the
            /// example directory is located next to the tests folder regardless of where the tests
            /// run from.
            /// </summary>
            private static string SiteDir([CallerFilePath] string file = null)
            {
                return Path.Combine(Path.GetDirectoryName(file), "..", "example");
            }
        }

        private readonly Host host;

        public PageTests(Site site)
        {
            host = site.Host;
            // xUnit builds a new instance for each test, so clearing the cookie here isolates the
            // sessions while the Host itself stays shared.
            host.Cookie = null;
        }

        [Fact]
        public void CheckPageRedirectsANewSessionAndRunsTheNextRequest()
        {
            string[] first = host.Get("Default.aspx", null);
            Assert.Equal("302", first[0]);
            Assert.Equal("/Login.aspx", first[1]);
            Assert.DoesNotContain("Client address", first[2]);

            // This request carries the cookie stored by the first one, so it runs in the same
            // session and gets the page.
            string[] next = host.Get("Default.aspx", null);
            Assert.Equal("200", next[0]);
            Assert.StartsWith("Client address: 127.0.0.1\n", next[2]);
        }

        [Fact]
        public void CheckPageRedirectsANewSessionsCallbackThroughTheCallback()
        {
            // The callback fields in the query make this a callback request; a new session is then
            // redirected through the response body with status 200 and no Location header.
            string[] response = host.Get("Default.aspx?__EVENTTARGET=&__CALLBACKID=cbPanel&__CALLBACKPARAM=close", null);

            Assert.Equal("200", response[0]);
            Assert.Null(response[1]);
            Assert.Equal("redirect|Login.aspx", response[2]);
        }

        [Fact]
        public void GetIPAddressTakesTheFirstForwardedAddress()
        {
            // This first request only establishes the session, so the next request reaches the
            // page.
            host.Get("Default.aspx", null);

            // Of the comma-separated forwarded list, only the first address is shown.
            Assert.StartsWith("Client address: 192.0.2.10\n", host.Get("Default.aspx", "192.0.2.10, 198.51.100.20")[2]);
        }

        [Fact]
        public void FormulateNoteEventKeepsTheContentInTheSession()
        {
            host.Get("Default.aspx", null);

            string body = host.Get("Default.aspx", null)[2];

            Assert.Contains("Note script: script|ShowNote('/Forms/','info', 'Welcome', 'It\\u0027s the example',true);\n", body);
            Assert.Contains("Note text in session: The note's long text\n", body);
        }
    }
}
