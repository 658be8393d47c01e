using System;
using System.Web;
using System.Web.Security;

namespace Obvafen.Framework.Web
{
    public static class WebUtility
    {
        /// <summary>
        /// Check url whether is in https mode or not.
        /// </summary>
        /// <param name="url"></param>
        /// <returns>url is https return true,other return false</returns>
        public static bool IsSecureSite(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            if (url.ToUpper().IndexOf("HTTPS://") == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool IsFromPost()
        {
            // The verb is upper-cased first, so a lower-case "post" still counts as POST.
            return HttpContext.Current.Request.ServerVariables["REQUEST_METHOD"].ToUpper() == "POST";
        }

        public static string ReferenceIP()
        {
            // This is the address of the direct connection as the server sees it, taken from the
            // server variables as is.
            return HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
        }


        /// <summary>
        /// Returns the url of the referring page.  If this is the first page
        /// for a user, this method returns an empty string.
        /// </summary>
        /// <returns></returns>
        public static string GetReferenceUrl()
        {
            string url = HttpContext.Current.Request.ServerVariables["HTTP_REFERER"];
            if (string.IsNullOrEmpty(url))
            {
                return String.Empty;
            }

            // The referrer is lower-cased so IsReferFrom can compare it with a lower-cased page
            // url.
            return url.ToLower();
        }

        /// <summary>
        /// Given the full url of the calling page, determines whether or not
        /// the visitor came from that page.
        /// </summary>
        /// <param name="pageFullUrl">url</param>
        /// <returns></returns>
        public static bool IsReferFrom(string pageFullUrl)
        {
            if (string.IsNullOrWhiteSpace(pageFullUrl))
            {
                return false;
            }

            // An empty referrer, as on a user's first page, always gives false.
            string referenceUrl = GetReferenceUrl();
            if (string.IsNullOrEmpty(referenceUrl))
            {
                return false;
            }

            pageFullUrl = pageFullUrl.Trim().ToLower();
            pageFullUrl = pageFullUrl.TrimEnd('/');

            return referenceUrl.StartsWith(pageFullUrl);
        }
    }
}
