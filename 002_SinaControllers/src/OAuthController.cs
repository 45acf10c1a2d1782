/*
 * Runs the Sina Weibo OAuth round trip: LinkTo sends the browser to the authorization URL with
 * Index as the callback carrying the return URL. Index then saves the access token from
 * oauth_verifier, stores the user id in Session["weibo_uid"] on success, and redirects back.
 */
using System;
using System.Web;
using System.Web.Mvc;
using WellaBex.Web;
using WellaBex.Web.Weibo.Sina;

namespace Sina.Controllers
{
    /// <summary>
    /// 授权控制器
    /// </summary>
    public class OAuthController : Controller
    {
        /// <summary>
        /// 首页
        /// </summary>
        /// <param name="returnUrl">返回网址</param>
        /// <returns></returns>
        public ActionResult Index(string returnUrl)
        {
            string userId;

            // Empty or non-local return URLs fall back to the site root.
            if (string.IsNullOrWhiteSpace(returnUrl) || !Url.IsLocalUrl(returnUrl))
                returnUrl = "~/";

            if (SinaApi.Xml.SaveAccessToken(Request["oauth_verifier"], out userId))
                Session["weibo_uid"] = userId;

            return Redirect(returnUrl);
        }

        /// <summary>
        /// 关联
        /// </summary>
        /// <param name="returnUrl">返回网址</param>
        /// <returns></returns>
        public ActionResult LinkTo(string returnUrl)
        {
            return Redirect(SinaApi.Xml.GetAuthorizationUrl(HttpKits.MakeAbsoluteUrl("~/OAuth?returnUrl=" + Server.UrlEncode(returnUrl))));
        }
    }
}
