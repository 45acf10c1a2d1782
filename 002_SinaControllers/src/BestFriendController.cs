using System;
using System.Collections.Generic;
using System.Linq;
using WellaBex.Web.Weibo.Sina;
using System.Web.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sina.Controllers
{
    /// <summary>
    /// Builds six ";"-joined lists of "id|name" entries and hands them to the view through ViewBag.
    /// </summary>
    public class BestFriendController : CommonController
    {
        /// <summary>
        /// Page size passed to every API call below.
        /// </summary>
        private const int Count = 100;
        public ActionResult Index()
        {
            // Without a signed-in user no API calls are made and the view receives none of the
            // lists.
            if (ViewBag.UserId != null)
            {
                var list = new List<string>();
                // Cursor -1 asks for the first page; paging stops once the returned next_cursor is
                // zero or below.
                int next_cursor = -1;
                do
                {
                    string text = SinaApi.Json.Statuses_Followers(ViewBag.UserId, Count, next_cursor).Text;
                    var value2 = JsonConvert.DeserializeObject<JObject>(text);
                    if (value2["next_cursor"] != null)
                        next_cursor = int.Parse(value2["next_cursor"].ToString());

                    foreach (var item in value2["users"])
                    {
                        list.Add(item["id"].ToString() + "|" + item["name"].ToString());
                    }
                } while (next_cursor > 0);
                // Two followers give, for example, "11|Ann;22|Bob"; no followers gives an empty
                // string.
                ViewBag.Followers = string.Join(";", list);

                var text2 = SinaApi.Json.Statuses_Mentions(null, null, Count).Text;
                var value3 = JsonConvert.DeserializeObject<JArray>(text2);
                var list2 = new List<string>();
                // Entries are not deduplicated, so a person appears once per mention.
                foreach (var item in value3)
                {
                    list2.Add(item["user"]["id"].ToString() + "|" + item["user"]["name"].ToString());
                }
                ViewBag.Mentions = string.Join(";", list2);

                var text3 = SinaApi.Json.Statuses_Comments_By_Me(null, null, Count).Text;
                var value4 = JsonConvert.DeserializeObject<JArray>(text3);
                var list3 = new List<string>();
                foreach (var item in value4)
                {
                    // A reply credits the author of the replied-to comment; otherwise the
                    // commented post's author is credited. Comments carrying neither are skipped.
                    if (item["reply_comment"] != null)
                    {
                        var item2 = item["reply_comment"];
                    list3.Add(item2["user"]["id"].ToString() + "|" + item2["user"]["name"].ToString());
                    }
                    else if (item["status"] != null)
                    {
                        var item2 = item["status"];
                        list3.Add(item2["user"]["id"].ToString() + "|" + item2["user"]["name"].ToString());
                    }
                }
                ViewBag.CommentsByMe = string.Join(";", list3);

                var text4 = SinaApi.Json.Statuses_Comments_To_Me(null, null, Count).Text;
                var value5 = JsonConvert.DeserializeObject<JArray>(text4);
                var list4 = new List<string>();
                foreach (var item in value5)
                {
                    list4.Add(item["user"]["id"].ToString() + "|" + item["user"]["name"].ToString());
                }
                ViewBag.CommentsToMe = string.Join(";", list4);

                string text5 = SinaApi.Json.Statuses_Repost_By_Me(long.Parse(ViewBag.UserId), null, null, Count, null).Text;
                var value6 = JsonConvert.DeserializeObject<JArray>(text5);
                var list5 = new List<string>();
                foreach (var item in value6)
                {
                    // Reposts without an embedded original post add no entry.
                    if (item["retweeted_status"] != null)
                    {
                        var item2 = item["retweeted_status"];
                    list5.Add(item2["user"]["id"].ToString() + "|" + item2["user"]["name"].ToString());
                    }
                }
                ViewBag.ReportByMe = string.Join(";", list5);

                string text6 = SinaApi.Json.Statuses_User_Timeline(ViewBag.UserId, null, null, Count, null, null, 1).Text;
                var value7 = JsonConvert.DeserializeObject<JArray>(text6);
                var list6 = new List<string>();
                foreach (var item in value7)
                {
                    // One extra request per own post, so this list can cost up to 101 API calls
                    // per page load.
                    var text7 = SinaApi.Json.Statuses_Repost_Timeline(item["id"].Value<long>(), count: Count).Text;
                    var value8 = JsonConvert.DeserializeObject<JArray>(text7);
                    foreach (var item2 in value8)
                    {
                        list6.Add(item2["user"]["id"].ToString() + "|" + item2["user"]["name"].ToString());
                    }
                }
                ViewBag.ReportToMe = string.Join(";", list6);
            }
            return View();
        }
    }
}
