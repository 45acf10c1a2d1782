/*
 * Each action runs only when ViewBag.UserId holds a value: it calls one Sina API method through
 * SinaApi's Json or Xml accessor, stores the response's Text in ViewBag.Text, and returns the view
 * named after the action. Without a UserId the view renders with no Text set.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Dynamic;

using WellaBex.Web.Weibo.Sina;

namespace Sina.Controllers
{
    public class UserController : CommonController
    {
        /// <summary>
        /// 当前用户
        /// </summary>
        public ActionResult Index()
        {
            if (ViewBag.UserId != null)
            {
                // The user id is passed on to look up that user's profile.
                ViewBag.Text = SinaApi.Json.Users_Show(this.ViewBag.UserId).Text;
            }
            return View();
        }

        /// <summary>
        /// 用户的评论时间线
        /// </summary>
        public ActionResult CommentsTimeline()
        {
            if (ViewBag.UserId != null)
            {
                // UserId only gates this call; the request itself takes no id.
                ViewBag.Text = SinaApi.Json.Statuses_Comments_Timeline().Text;
            }
            return View();
        }

        /// <summary>
        /// 用户收到的评论
        /// </summary>
        public ActionResult CommentsToMe()
        {
            if (ViewBag.UserId != null)
            {
                ViewBag.Text = SinaApi.Json.Statuses_Comments_To_Me().Text;
            }
            return View();
        }

        /// <summary>
        /// 我转发的微博
        /// </summary>
        public ActionResult RepostByMe()
        {
            if (ViewBag.UserId != null)
            {
                // ViewBag is dynamic, so long.Parse is bound at run time, and a non-numeric UserId
                // throws FormatException here.
                ViewBag.Text = SinaApi.Xml.Statuses_Repost_By_Me(long.Parse(ViewBag.UserId), null, null, null, null).Text;
            }
            return View();
        }

        /// <summary>
        /// 被提到的微博
        /// </summary>
        public ActionResult Mentions()
        {
            if (ViewBag.UserId != null)
            {
                ViewBag.Text = SinaApi.Json.Statuses_Mentions().Text;
            }
            return View();
        }

        /// <summary>
        /// 用户的关注列表
        /// </summary>
        public ActionResult FriendsIds()
        {
            if (ViewBag.UserId != null)
            {
                // UserId is passed as a dynamic value, so the matching Friends_Ids overload is
                // picked at run time from its actual type.
                ViewBag.Text = SinaApi.Xml.Friends_Ids(ViewBag.UserId, null, null).Text;
            }
            return View();
        }

        /// <summary>
        /// 用户的粉丝列表
        /// </summary>
        public ActionResult Followers()
        {
            if (ViewBag.UserId != null)
            {
                // This response comes through the Xml accessor, as in RepostByMe and FriendsIds.
                ViewBag.Text = SinaApi.Xml.Statuses_Followers(ViewBag.UserId, null, null).Text;
            }
            return View();
        }
    }
}
