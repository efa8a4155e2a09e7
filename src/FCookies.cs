/*
 * Reads, writes and expires cookies through the current HttpContext, so every method must run
 * inside an ASP.NET request. SetCookie URL-encodes values and both GetCookie overloads URL-decode
 * them, so values written here read back unchanged. CleanCookie removes a cookie by overwriting it
 * with one that has already expired.
 */
using System;
using System.Web;

namespace NorleRen
{
    /// <summary>
    /// 本机计算机上写入读取Cookies操作类
    /// </summary>
    public class FCookies
    {
        /// <summary>
        /// 清除指定Cookie
        /// </summary>
        /// <param name="CookieName">cookie名</param>
        public void CleanCookie(string CookieName)
        {
            HttpCookie cookie = new HttpCookie(CookieName);
            if (cookie != null)
            {
                // Blanking the value and dating the expiry one day back makes the browser discard
                // its stored cookie of the same name when this response arrives.
                cookie.Value = "";
                cookie.Expires = DateTime.Now.AddDays(-1);
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
        }

        /// <summary>
        /// 得到指定Cookie的值
        /// </summary>
        /// <param name="CookieName">Cookie名称</param>
        /// <returns>String</returns>
        public string GetCookie(string CookieName)
        {
            // An empty string, not null, is returned when the request carries no such cookie.
            string CookieValue = "";
            HttpCookie cookie = HttpContext.Current.Request.Cookies[CookieName];
            if (cookie != null)
            {
                CookieValue = HttpContext.Current.Server.UrlDecode(cookie.Value);
            }
            return CookieValue;
        }

        /// <summary>
        /// 读取Cookie集合里的Cookie值
        /// </summary>
        /// <param name="CookieCollection">Cookie集合名</param>
        /// <param name="CookieKey">Cookie的key名</param>
        /// <returns>Cookie的key值</returns>
        public string GetCookie(string CookieCollection, string CookieKey)
        {
            string CookieValue = "";
            HttpCookie cookie = HttpContext.Current.Request.Cookies[CookieCollection];
            if (cookie != null)
            {
                // Reads one subkey of a multi-value cookie; a missing cookie and a missing key
                // both give an empty string.
                if (cookie[CookieKey] != null)
                {
                    CookieValue = HttpContext.Current.Server.UrlDecode(cookie[CookieKey]);
                }
            }
            return CookieValue;
        }

        /// <summary>
        /// 设置Cookies
        /// </summary>
        /// <param name="CookieName">Cookie名</param>
        /// <param name="CookieValue">Cookie值</param>
        /// <param name="CookieValidTime">可用天数,为0改Cookie用于当前页</param>
        public void SetCookie(string CookieName, string CookieValue, Int32 CookieValidTime)
        {
            HttpCookie Cookie = new HttpCookie(CookieName);
            Cookie.Value = HttpContext.Current.Server.UrlEncode(CookieValue);
            // With zero or a negative count no Expires is set, so the cookie lasts only for the
            // browser session; a count of 7 sets expiry seven days from now.
            if (CookieValidTime > 0)
            {
                Cookie.Expires = DateTime.Now + TimeSpan.FromDays(CookieValidTime);
            }
            HttpContext.Current.Response.Cookies.Add(Cookie);
        }
    }
}
