/*
 * Pairs each friendship page with a GET action that only renders its view and a POST action that
 * passes the posted id to the matching Sina Weibo friendship call through SinaApi.Json, putting
 * the response's Text into ViewBag.Text for the same view. Each POST calls the API only when
 * ViewBag.UserId is non-null. Otherwise the view renders without ViewBag.Text.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.Mvc;
using WellaBex.Web;
using WellaBex.Web.Weibo.Sina;

namespace Sina.Controllers
{
    /// <summary>
    /// 用户关系
    /// </summary>
    public class FriendshipController : CommonController
    {
        // GET: /Friendship/

        public ActionResult Index()
        {
            return View();
        }

        // GET: /Friendship/Create

        public ActionResult Create()
        {
            return View();
        }

        // POST: /Friendship/Create
        [HttpPost]
        public ActionResult Create(string id)
        {
            if (ViewBag.UserId != null)
                ViewBag.Text = SinaApi.Json.Friendships_Create(id).Text;
            return View();
        }

        // GET: /Friendship/Exists

        public ActionResult Exists()
        {
            return View();
        }

        // POST: /Friendship/Exists
        [HttpPost]
        public ActionResult Exists(long id)
        {
            if (ViewBag.UserId != null)
                ViewBag.Text = SinaApi.Json.Friendships_Exists(id, long.Parse(ViewBag.UserId)).Text;
            return View();
        }

        // GET: /Friendship/Show

        public ActionResult Show()
        {
            return View();
        }

        // POST: /Friendship/Show
        [HttpPost]
        public ActionResult Show(long id)
        {
            if (ViewBag.UserId != null)
                ViewBag.Text = SinaApi.Json.Friendships_Show(id).Text;
            return View();
        }
    }
}
