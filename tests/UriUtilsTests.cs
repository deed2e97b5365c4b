/*
 * Tests the UriUtils helpers that take link addresses apart, and checks IsUrlValid against a
 * short-lived local HTTP server that answers 200 only for /ok.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Common.Utilities;
using Xunit;

namespace Tests
{
    public class UriUtilsTests
    {
        [Fact]
        public void ReplaceEscapedCharsDecodesKnownEscapes()
        {
            Assert.Equal("a b;c&d/e", UriUtils.ReplaceEscapedChars("a%20b%3Bc%26d%2Fe"));
        }

        [Fact]
        public void GetBaseTakesTheBaseTagOnlyWhereItChangesTheBase()
        {
            string current = "http://a.com/dir/page.htm";

            Assert.Equal("http://b.com/other/", UriUtils.GetBase(current, "<head><BASE HREF=\"http://b.com/other/\"></head>"));
            // A base pointing into the current page's own directory leaves the current address as
            // it is.
            Assert.Equal(current, UriUtils.GetBase(current, "<base href=\"http://a.com/dir/x.htm\">"));
            // A root base gives scheme and host with no trailing slash, and the later anchor's
            // href is not taken as the base.
            Assert.Equal("http://a.com", UriUtils.GetBase(current, "<base href=\"/\"><a href=\"http://b.com/x.htm\">"));
            Assert.Equal(current, UriUtils.GetBase(current, "<head><title>t</title></head>"));
        }

        [Fact]
        public void GetPathDropsTheFileNameAndEndsWithSlash()
        {
            Assert.Equal("/dir/sub/", UriUtils.GetPath("/dir/sub/page.htm"));
            // With no trailing slash and no file extension, the last segment is kept and a slash
            // is added.
            Assert.Equal("/dir/", UriUtils.GetPath("/dir"));
        }

        [Fact]
        public void TrimTakesTheAddressOutOfAnHref()
        {
            Assert.Equal("page two.htm", UriUtils.Trim("href=\"page%20two.htm\">Two</a>"));
            Assert.Equal("http://c.com/x.htm", UriUtils.Trim("<a href=\"http://c.com/x.htm\">"));
            // The part from the first & onwards is cut off.
            Assert.Equal("a.htm", UriUtils.TrimHrefTail("a.htm&x=1"));
        }

        [Fact]
        public void TrimSrcTakesTheAddressOutOfATagOrQuotes()
        {
            Assert.Equal("http://site/img/a.gif", UriUtils.TrimSrc("<td>http://site/img/a.gif</td>"));
            Assert.Equal("images/b.gif", UriUtils.TrimSrc("\"images/b.gif\""));
        }

        [Fact]
        public void IsUrlValidAsksTheServerForTheAddress()
        {
            // Binding to port 0 lets the OS pick a free port. It is released at once so
            // HttpListener can claim it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            string prefix = "http://127.0.0.1:" + port + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Thread server = new Thread(() =>
            {
                // Exactly two requests are answered, one for each absolute address below. The
                // relative address at the end has no host to contact.
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext context = listener.GetContext();
                    context.Response.StatusCode = context.Request.Url.AbsolutePath == "/ok" ? 200 : 404;
                    context.Response.Close();
                }
            });
            server.Start();

            try
            {
                Assert.True(UriUtils.IsUrlValid(prefix + "ok", "", ""));
                Assert.False(UriUtils.IsUrlValid(prefix + "missing", "", ""));
                Assert.False(UriUtils.IsUrlValid("dir/page.htm", "", ""));
            }
            finally
            {
                // The timeout keeps a thread still waiting in GetContext from holding the test
                // forever. Closing the listener afterwards ends that wait.
                server.Join(5000);
                listener.Close();
            }
        }

        [Fact]
        public void GetDomainKeepsTheLastTwoLabels()
        {
            // Only the last two labels are kept, so the www label is dropped.
            Assert.Equal("example.com", UriUtils.GetDomain("www.example.com"));
        }
    }
}
