/*
 * Builds a page listing the people the signed-in user interacts with on Sina Weibo. When
 * ViewBag.UserId is set, Index makes a series of Sina API calls in turn and takes a user id and
 * name from each JSON item. It joins them as "id|name" entries, separated by semicolons, into six
 * ViewBag strings for the view. Entries are not deduplicated, so one user can appear many times.
 * When UserId is null, the view renders without any of these values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaBex.Web.Weibo.Sina;
using System.Web.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sina.Controllers
{
    public class BestFriendController : CommonController
    {
        /// <summary>
        /// Page size sent with every request below; only followers are paged, and each other source
        /// reads a single page of this size.
        /// </summary>
        private const int Count = 100;
        public ActionResult Index()
        {
            if (ViewBag.UserId != null)
            {
                var followers = new List<string>();
                // A cursor of -1 asks for the first page, and a returned next_cursor of 0 ends the
                // loop, so a single-page result is fetched once. A page without next_cursor keeps
                // the previous cursor.
                int next_cursor = -1;
                do
                {
                    string text = SinaApi.Json.Statuses_Followers(ViewBag.UserId, Count, next_cursor).Text;
                    var page = JsonConvert.DeserializeObject<JObject>(text);
                    if (page["next_cursor"] != null)
                        next_cursor = int.Parse(page["next_cursor"].ToString());

                    foreach (var item in page["users"])
                    {
                        followers.Add(item["id"].ToString() + "|" + item["name"].ToString());
                    }
                } while (next_cursor > 0);
                ViewBag.Followers = string.Join(";", followers);

                var mentions = JsonConvert.DeserializeObject<JArray>(SinaApi.Json.Statuses_Mentions(null, null, Count).Text);
                var mentioners = new List<string>();
                foreach (var item in mentions)
                {
                    mentioners.Add(item["user"]["id"].ToString() + "|" + item["user"]["name"].ToString());
                }
                ViewBag.Mentions = string.Join(";", mentioners);

                var commentsByMe = JsonConvert.DeserializeObject<JArray>(SinaApi.Json.Statuses_Comments_By_Me(null, null, Count).Text);
                var commentedUsers = new List<string>();
                foreach (var item in commentsByMe)
                {
                    // A reply is credited to the author of the comment being replied to, otherwise
                    // to the author of the commented status; a comment with neither field adds
                    // nothing.
                    if (item["reply_comment"] != null)
                    {
                        var replied = item["reply_comment"];
                        commentedUsers.Add(replied["user"]["id"].ToString() + "|" + replied["user"]["name"].ToString());
                    }
                    else if (item["status"] != null)
                    {
                        var status = item["status"];
                        commentedUsers.Add(status["user"]["id"].ToString() + "|" + status["user"]["name"].ToString());
                    }
                }
                ViewBag.CommentsByMe = string.Join(";", commentedUsers);

                var commentsToMe = JsonConvert.DeserializeObject<JArray>(SinaApi.Json.Statuses_Comments_To_Me(null, null, Count).Text);
                var commenters = new List<string>();
                foreach (var item in commentsToMe)
                {
                    commenters.Add(item["user"]["id"].ToString() + "|" + item["user"]["name"].ToString());
                }
                ViewBag.CommentsToMe = string.Join(";", commenters);

                // Here UserId must hold a numeric string for long.Parse, or the call throws before
                // any request is made.
                string repostsByMeText = SinaApi.Json.Statuses_Repost_By_Me(long.Parse(ViewBag.UserId), null, null, Count, null).Text;
                var repostsByMe = JsonConvert.DeserializeObject<JArray>(repostsByMeText);
                var repostedUsers = new List<string>();
                foreach (var item in repostsByMe)
                {
                    // Only reposts count, credited to the author of the original status; the
                    // user's plain posts are skipped.
                    if (item["retweeted_status"] != null)
                    {
                        var original = item["retweeted_status"];
                        repostedUsers.Add(original["user"]["id"].ToString() + "|" + original["user"]["name"].ToString());
                    }
                }
                ViewBag.ReportByMe = string.Join(";", repostedUsers);

                string ownStatusesText = SinaApi.Json.Statuses_User_Timeline(ViewBag.UserId, null, null, Count, null, null, 1).Text;
                var ownStatuses = JsonConvert.DeserializeObject<JArray>(ownStatusesText);
                var reposters = new List<string>();
                foreach (var item in ownStatuses)
                {
                    // Makes one repost-timeline request per own status, so this section can make
                    // up to Count extra API calls. Every reposter of every status is added, so a
                    // user who reposts several statuses appears several times.
                    var reposts = JsonConvert.DeserializeObject<JArray>(SinaApi.Json.Statuses_Repost_Timeline(item["id"].Value<long>(), count: Count).Text);
                    foreach (var repost in reposts)
                    {
                        reposters.Add(repost["user"]["id"].ToString() + "|" + repost["user"]["name"].ToString());
                    }
                }
                ViewBag.ReportToMe = string.Join(";", reposters);
            }
            return View();
        }
    }
}
