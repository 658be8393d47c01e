/*
 * Checks that CookieManager clears one key of a multi-value cookie and leaves the others, and
 * returns a value holding '=' without splitting it.
 */
using System.IO;
using System.Web;
using Obvafen.Framework.Web;
using Xunit;

namespace LANRANIA.Tests
{
    public class CookieManagerTests
    {
        [Fact]
        public void ClearingOneKeyKeepsTheOthersAndAValueWithAnEqualsSignComesBackWhole()
        {
            HttpRequest request = new HttpRequest("", "http://localhost/", "");
            request.Cookies.Add(new HttpCookie("c", "a=1&b=2"));
            HttpResponse response = new HttpResponse(TextWriter.Null);
            HttpContext.Current = new HttpContext(request, response);
            // ClearCookie writes to the response that was current when the manager was made, since
            // Current is null by the time it runs.
            CookieManager cookies = new CookieManager();
            HttpContext.Current = null; // the cookies are made as outside a site, without its configuration
            cookies.ClearCookie("c", "a");
            Assert.Equal("b=2", response.Cookies["c"].Value);
            cookies.SetCookie("d", "k", "x=y", false);
            Assert.Equal("x=y", cookies.GetCookies("d", true)["k"]);
        }
    }
}
