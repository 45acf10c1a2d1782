/*
 * Handles posting to Sina Weibo through SinaApi.Json: a GET action shows each form, and its POST
 * twin calls the API and puts the returned text in ViewBag.Text for the same view. Repost, Update
 * and Upload call the API only when ViewBag.UserId is already set before the action runs.
 */
using WellaBex.Web.Weibo.Sina;
using System.Web;
using System.Web.Mvc;

namespace Sina.Controllers
{
    public class MessageController : CommonController
    {
        public ActionResult Repost()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Repost(long id,string status)
        {
            // With no UserId the API is never called, so the view renders without Text.
            if (ViewBag.UserId != null)
            {
                ViewBag.Text = SinaApi.Json.Statuses_Repost(id, status).Text;
            }
            return View();
        }
        public ActionResult Update()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Update(string status)
        {
            if (ViewBag.UserId != null)
            {
                ViewBag.Text = SinaApi.Json.Statuses_Update(status).Text;
            }

            return View();
        }
        public ActionResult Upload()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Upload(string status,HttpPostedFileBase pic)
        {
            if (ViewBag.UserId != null)
            {
                ViewBag.Text = SinaApi.Json.Statuses_Upload(status, pic, 90f, 90f).Text;
            }
            return View();
        }
        public ActionResult GetMsgUrl()
        {
            return View();
        }
        [HttpPost]
        public ActionResult GetMsgUrl(long userId,long mid)
        {
            // Unlike the other POST actions, this one runs with no UserId check.
            ViewBag.Text = SinaApi.Json.GetMessageUrlFromMid(userId, mid);
            SinaApi.Json.Queryid("3z4efAo4lk",2,null,true);
            return View();
        }
    }
}
