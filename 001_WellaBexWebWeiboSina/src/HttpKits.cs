using System;
using System.Web;

namespace WellaBex.Web
{
    /// <summary>
    /// HTTP 工具
    /// </summary>
    public static class HttpKits
    {
        /// <summary>
        /// Makes a "~/..." path into an absolute address of the site the current request came to.
        /// </summary>
        public static string MakeAbsoluteUrl(string url)
        {
            return new Uri(HttpContext.Current.Request.Url, VirtualPathUtility.ToAbsolute("~/") + url.Substring(2)).ToString();
        }
    }
}
