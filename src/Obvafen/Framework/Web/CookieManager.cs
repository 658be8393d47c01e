/*
 * Reads, writes and expires the current ASP.NET request's cookies, reading from either the
 * incoming request collection or the outgoing response collection and making every change on the
 * response collection. Every public method runs names, and any keys and values, through Encode
 * before they reach a collection, and values read back pass through Decode, so callers work in
 * plain text while the stored form holds no raw '%', '&', '=' or '+'. A cookie holds either one
 * value or several keyed entries; the index overloads work on keyed entries and GetCookies parses
 * the joined value back into pairs. The SetDomainCookie and ClearCookie overloads delegate to
 * SetCookie and ClearDomainCookie, then adjust Domain or Expires on the same response entry.
 */
using System;
using System.Collections.Specialized;
using System.Web;

namespace Obvafen.Framework.Web
{
    public class CookieManager
    {
        /// <summary>
        /// The request collection is only read; every write in this class goes to
        /// m_ResponseCookies.
        /// </summary>
        private HttpCookieCollection m_RequestCookies;
        private HttpCookieCollection m_ResponseCookies;
        /// <summary>
        /// A date long past; giving a cookie this expiry makes the browser delete it.
        /// </summary>
        private readonly DateTime ExpirationDate = new DateTime(1990, 1, 1);

        /// <summary>
        /// Reads HttpContext.Current, so an instance has to be created while a request is being
        /// handled and serves only that request.
        /// </summary>
        public CookieManager()
        {
            m_RequestCookies = HttpContext.Current.Request.Cookies;
            m_ResponseCookies = HttpContext.Current.Response.Cookies;
        }

        /// <summary>
        /// Only the value is copied; Expires, Domain and Secure on the response entry are not taken
        /// from the request cookie.
        /// </summary>
        public void CopyCookieToResponse(string cookieName)
        {
            cookieName = Encode(cookieName);
            m_ResponseCookies[cookieName].Value = m_RequestCookies[cookieName].Value;
        }


        /// <summary>
        /// Resolves to the two-argument ClearDomainCookie, so Domain on the response entry is left
        /// as it is.
        /// </summary>
        public void ClearCookie(string cookieName)
        {
            ClearDomainCookie(cookieName, null);
        }

        public void ClearCookie(string cookieName, string index)
        {
            ClearDomainCookie(cookieName, index, null);
        }

        /// <summary>
        /// Clearing blanks the value and sets the past expiry so the browser drops the cookie; a
        /// browser removes only a cookie whose domain matches, so domainName has to match the one
        /// the cookie was set with. A null or empty domainName leaves Domain untouched.
        /// </summary>
        public void ClearDomainCookie(string cookieName, string domainName)
        {
            cookieName = Encode(cookieName);
            HttpCookie cookie = m_ResponseCookies[cookieName];
            if (cookie == null)
            {
                return;
            }
            cookie.Value = "";
            cookie.Expires = ExpirationDate;
            if (!string.IsNullOrEmpty(domainName))
            {
                cookie.Domain = domainName;
            }
        }

        public void ClearDomainCookie(string cookieName, string index, string domainName)
        {
            cookieName = Encode(cookieName);
            index = Encode(index);
            HttpCookie cookie = m_ResponseCookies[cookieName];
            if (cookie == null)
            {
                return;
            }
            // Only this key is removed and the expiry is left alone, so the cookie and its other
            // keys stay: a response cookie that this request has not set yet starts empty, so the
            // browser's keys are copied into it first.
            if (!cookie.HasKeys && m_RequestCookies[cookieName] != null)
            {
                cookie.Values.Add(m_RequestCookies[cookieName].Values);
            }
            // The key is matched in encoded form, the same form SetCookie with an index stores it
            // under.
            cookie.Values.Remove(index);
            if (!string.IsNullOrEmpty(domainName))
            {
                cookie.Domain = domainName;
            }
        }

        /// <summary>
        /// Returns the whole value decoded, or null when the chosen collection has no such cookie.
        /// For a keyed cookie this is the joined string, so a stored "a=x%26y&amp;b=z" comes back
        /// as "a=x&amp;y&amp;b=z"; GetCookies keeps the keys apart.
        /// </summary>
        public string GetCookie(string cookieName, bool fromResponse)
        {
            cookieName = Encode(cookieName);
            HttpCookie cookie;
            if (fromResponse)
            {
                cookie = m_ResponseCookies[cookieName];
            }
            else
            {
                cookie = m_RequestCookies[cookieName];
            }
            return GetCookie(cookie);
        }

        public NameValueCollection GetCookies(string cookieName, bool fromResponse)
        {
            NameValueCollection nameValues = new NameValueCollection();

            cookieName = CookieManager.Encode(cookieName);
            HttpCookie cookie = fromResponse ? m_ResponseCookies[cookieName] : m_RequestCookies[cookieName];
            // A missing or empty cookie gives an empty collection, not null.
            if (cookie == null || string.IsNullOrEmpty(cookie.Value))
            {
                return nameValues;
            }

            string cookieValue = cookie.Value;
            // Example: "k%5F1=a%26b&k2=c" splits into "k%5F1=a%26b" and "k2=c", which decode to
            // the pairs k_1 = a&b and k2 = c. Empty entries from a leading, trailing or doubled
            // '&' are dropped, and a key added twice keeps both values, which Get returns joined
            // by a comma.
            string[] cookieValueGroup = cookieValue.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string groupValue in cookieValueGroup)
            {
                string[] nameValue = groupValue.Split(new char[] { '=' });
                nameValues.Add(CookieManager.Decode(nameValue[0]), CookieManager.Decode(nameValue[1]));
            }

            return nameValues;
        }

        /// <summary>
        /// The name and key are both encoded to match how SetCookie stores them; null comes back
        /// when the cookie itself is absent.
        /// </summary>
        public string GetCookie(string cookieName, string index, bool fromResponse)
        {
            cookieName = Encode(cookieName);
            index = Encode(index);
            HttpCookie cookie;
            if (fromResponse)
            {
                cookie = m_ResponseCookies[cookieName];
            }
            else
            {
                cookie = m_RequestCookies[cookieName];
            }
            return GetCookie(cookie, index);
        }

        private static string GetCookie(HttpCookie cookie)
        {
            if (cookie == null)
            {
                return null;
            }
            return Decode(cookie.Value);
        }

        private static string GetCookie(HttpCookie cookie, string index)
        {
            if (cookie == null)
            {
                return null;
            }
            return Decode(cookie[index]);
        }

        /// <summary>
        /// A zero TimeSpan tells the overload below not to set Expires, so the entry keeps its
        /// current expiry, which for a new entry means a session cookie.
        /// </summary>
        public void SetCookie(string cookieName, string val, bool secure)
        {
            SetCookie(cookieName, val, new TimeSpan(0), secure);
        }

        /// <summary>
        /// Changes only the expiry and Secure flag, not the value. Expiry is local DateTime.Now
        /// plus the span: a 30-day span set at noon expires at noon 30 days later.
        /// </summary>
        public void SetCookie(string cookieName, TimeSpan expireDate, bool secure)
        {
            cookieName = Encode(cookieName);
            if (expireDate.Ticks != 0)
            {
                m_ResponseCookies[cookieName].Expires = DateTime.Now.Add(expireDate);
            }
            m_ResponseCookies[cookieName].Secure = secure;
        }

        public void SetCookie(string cookieName, string val, TimeSpan expireDate, bool secure)
        {
            cookieName = Encode(cookieName);
            val = Encode(val);
            m_ResponseCookies[cookieName].Value = val;
            if (expireDate.Ticks != 0)
            {
                m_ResponseCookies[cookieName].Expires = DateTime.Now.Add(expireDate);
            }
            m_ResponseCookies[cookieName].Secure = secure;
        }

        public void SetCookie(string cookieName, string index, string val, bool secure)
        {
            SetCookie(cookieName, index, val, new TimeSpan(0), secure);
        }

        /// <summary>
        /// Name, key and value are all encoded, so the '&amp;' and '=' that join the keys into the
        /// cookie's value stay unambiguous for GetCookies.
        /// </summary>
        public void SetCookie(string cookieName, string index, string val, TimeSpan expireDate, bool secure)
        {
            cookieName = Encode(cookieName);
            index = Encode(index);
            val = Encode(val);
            m_ResponseCookies[cookieName][index] = val;
            if (expireDate.Ticks != 0)
            {
                m_ResponseCookies[cookieName].Expires = DateTime.Now.Add(expireDate);
            }
            m_ResponseCookies[cookieName].Secure = secure;
        }

        /// <summary>
        /// The raw name goes to SetCookie, which encodes it itself; Encode is called here only to
        /// find the same response entry, and passing an already encoded name would encode it twice.
        /// </summary>
        public void SetDomainCookie(string cookieName, string val, string domainName, bool secure)
        {
            SetCookie(cookieName, val, secure);
            m_ResponseCookies[Encode(cookieName)].Domain = domainName;
        }

        public void SetDomainCookie(string cookieName, string domainName, TimeSpan expireDate, bool secure)
        {
            SetCookie(cookieName, expireDate, secure);
            m_ResponseCookies[Encode(cookieName)].Domain = domainName;
        }

        /// <summary>
        /// The delegated call sets value, Secure and Domain; Expires is then set directly from
        /// expireDate.
        /// </summary>
        public void SetDomainCookie(string cookieName, string val, string domainName, TimeSpan expireDate, bool secure)
        {
            SetDomainCookie(cookieName, val, domainName, secure);
            m_ResponseCookies[Encode(cookieName)].Expires = DateTime.Now.Add(expireDate);
        }

        public void SetDomainCookie(string cookieName, string index, string val, string domainName, bool secure)
        {
            SetCookie(cookieName, index, val, secure);
            m_ResponseCookies[Encode(cookieName)].Domain = domainName;
        }

        public void SetDomainCookie(string cookieName, string index, string val, string domainName, TimeSpan expireDate, bool secure)
        {
            SetDomainCookie(cookieName, index, val, domainName, secure);
            m_ResponseCookies[Encode(cookieName)].Expires = DateTime.Now.Add(expireDate);
        }        

        /// <summary>
        /// Null or empty input gives null. Example: "a_b&amp;c" has no '%' and passes UrlPathEncode
        /// unchanged, then becomes "a%5Fb%26c", which UrlDecode turns back into "a_b&amp;c". '%' is
        /// replaced first so the escapes added afterwards are not escaped again.
        /// </summary>
        private static string Encode(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }

            // UrlPathEncode leaves '%', '_', '&', '=' and '+' as they are, so they are escaped here;
            // a bare '%' would be read by UrlDecode as the start of an escape, an unescaped '&' or
            // '=' would split a multi-value entry in GetCookies, and a bare '+' would come back
            // from UrlDecode as a space.
            return HttpUtility.UrlPathEncode(input.Replace("%", "%25"))
                .Replace("_", "%5F")
                .Replace("&", "%26")
                .Replace("=", "%3D")
                .Replace("+", "%2B");
        }

        /// <summary>
        /// Only values pass through Decode; names and keys stay encoded because every lookup
        /// encodes the name it is given.
        /// </summary>
        private static string Decode(string input)
        {
            return HttpUtility.UrlDecode(input);
        }
    }
}
