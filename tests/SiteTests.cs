/*
 * Drives the web site over HTTP the way a browser would. Each client keeps its own cookies and
 * signs in by following the site's sign-in link to the authorize page, posting a user id there,
 * and following the redirects back. Each page shows the API's answer as text inside a pre block,
 * which the helpers decode and then parse as JSON or XML. Post first GETs the form page and
 * requires a 200 before posting to it. The tests rely on fixed server data (users 1 to 5, statuses
 * and comments with known ids), and some of them change that data by following users or posting
 * statuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Sina.Tests
{
    /// <summary>
    /// The site's pages, started by start.sh, driven as a user does: signed in through the API
    /// stand-in's authorize page, with the session cookie kept.
    /// </summary>
    public class SiteTests
    {
        private static HttpClient NewClient()
        {
            // A new cookie container for each client keeps every signed-in session separate. This
            // handler follows redirects, which the library tests' client does not.
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8081/") };
        }

        /// <summary>
        /// Goes to the sign-in link with returnUrl, enters the user id on the authorize page and
        /// follows the redirects back; answers the page the user lands on.
        /// </summary>
        private static HttpResponseMessage SignIn(HttpClient client, long userId, string returnUrl)
        {
            // The GET follows redirects through to the authorize page, so
            // RequestMessage.RequestUri is that page's address, and the form is posted back to it.
            // The post then follows redirects to the site and on to returnUrl.
            HttpResponseMessage authorize = client.GetAsync("OAuth/LinkTo?returnUrl=" + Uri.EscapeDataString(returnUrl)).Result;
            return client.PostAsync(authorize.RequestMessage.RequestUri, Form("user_id", userId.ToString())).Result;
        }

        private static HttpClient SignedIn(long userId)
        {
            HttpClient client = NewClient();
            SignIn(client, userId, "/");
            return client;
        }

        private static FormUrlEncodedContent Form(params string[] fields)
        {
            // Pairs consecutive arguments as a name and a value. An odd argument at the end is
            // dropped, because Length / 2 rounds down.
            return new FormUrlEncodedContent(Enumerable.Range(0, fields.Length / 2).Select(i => new KeyValuePair<string, string>(fields[2 * i], fields[2 * i + 1])));
        }

        /// <summary>
        /// What the page shows as ViewBag.Text.
        /// </summary>
        private static string Text(HttpResponseMessage page)
        {
            // Takes the first pre block, matched lazily and across line breaks, and undoes HTML
            // encoding so the JSON or XML inside can be parsed. A page with no pre block yields an
            // empty string.
            return WebUtility.HtmlDecode(Regex.Match(page.Content.ReadAsStringAsync().Result, "<pre>(.*?)</pre>", RegexOptions.Singleline).Groups[1].Value);
        }

        private static string Page(HttpClient client, string path)
        {
            return Text(client.GetAsync(path).Result);
        }

        private static string Post(HttpClient client, string path, params string[] fields)
        {
            // Before posting, the form page itself must answer 200.
            Assert.Equal(HttpStatusCode.OK, client.GetAsync(path).Result.StatusCode);
            return Text(client.PostAsync(path, Form(fields)).Result);
        }

        private static IEnumerable<long> Ids(string json)
        {
            // Reads each item's id from a JSON array, keeping the order the page gave.
            return JArray.Parse(json).Select(item => (long)item["id"]);
        }

        [Fact]
        public void SignIn_ReturnsToTheLocalPageOrElseTheSiteRoot()
        {
            HttpClient client = NewClient();
            HttpResponseMessage page = SignIn(client, 1, "/User/Mentions");
            // A local returnUrl is honoured: the final request lands on /User/Mentions and shows
            // user 1's mentions, 103 then 102.
            Assert.Equal("/User/Mentions", page.RequestMessage.RequestUri.AbsolutePath);
            Assert.Equal(new long[] { 103, 102 }, Ids(Text(page)));
            // An absolute returnUrl pointing at another host is not followed. The sign-in instead
            // ends at the site root, which shows user 2's profile.
            page = SignIn(NewClient(), 2, "http://example.com/User/Mentions");
            Assert.Equal("http://127.0.0.1:8081/", page.RequestMessage.RequestUri.ToString());
            Assert.Equal("bob", (string)JObject.Parse(Text(page))["screen_name"]);
        }

        [Fact]
        public void User_ShowsTheSignedInUser()
        {
            Assert.Equal("alice", (string)JObject.Parse(Page(SignedIn(1), "User"))["screen_name"]);
        }

        [Fact]
        public void PagesOpenedWithoutSigningIn_ShowNoDataAndASignInLink()
        {
            HttpResponseMessage page = NewClient().GetAsync("User/Mentions").Result;
            Assert.Equal(string.Empty, Text(page));
            // The sign-in link carries the current path as returnUrl, escaped with lowercase hex
            // as the page writes it.
            Assert.Contains("/OAuth/LinkTo?returnUrl=%2fUser%2fMentions", page.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void CommentsTimeline_ShowsCommentsSentAndReceived()
        {
            // Lists comments written by user 1 and comments written to user 1 together, newest id
            // first. CommentsToMe below keeps only 204 and 201 from these.
            Assert.Equal(new long[] { 204, 203, 202, 201 }, Ids(Page(SignedIn(1), "User/CommentsTimeline")));
        }

        [Fact]
        public void CommentsToMe_ShowsOthersCommentsOnTheUsersStatuses()
        {
            Assert.Equal(new long[] { 204, 201 }, Ids(Page(SignedIn(1), "User/CommentsToMe")));
        }

        [Fact]
        public void RepostByMe_ShowsTheUsersRepostsAsXml()
        {
            // The page answers in XML. Each status is an item element, and the reposted status is
            // nested under retweeted_status.
            XElement repost = XElement.Parse(Page(SignedIn(1), "User/RepostByMe")).Element("item");
            Assert.Equal("104", repost.Element("id").Value);
            Assert.Equal("102", repost.Element("retweeted_status").Element("id").Value);
        }

        [Fact]
        public void Mentions_ShowsStatusesMentioningTheUser()
        {
            Assert.Equal(new long[] { 103, 102 }, Ids(Page(SignedIn(1), "User/Mentions")));
        }

        [Fact]
        public void FriendsIds_ShowsWhomTheUserFollowsAsXml()
        {
            // The XML holds one ids element for each user that user 1 follows.
            Assert.Equal(new[] { "2", "3" }, XElement.Parse(Page(SignedIn(1), "User/FriendsIds")).Elements("ids").Select(id => id.Value));
        }

        [Fact]
        public void Followers_ShowsFollowersWithTheirLatestStatusAsXml()
        {
            var followers = XElement.Parse(Page(SignedIn(1), "User/Followers")).Elements("users").ToList();
            Assert.Equal(new[] { "2", "3", "4" }, followers.Select(user => user.Element("id").Value));
            Assert.Equal("102", followers[0].Element("status").Element("id").Value);
        }

        [Fact]
        public void BestFriend_ShowsTheSixLists()
        {
            string page = SignedIn(1).GetStringAsync("BestFriend").Result;
            // Each list is a p element whose id names the list and whose text is id|name pairs
            // joined by semicolons. Without Singleline each p must sit on one line, and
            // ToDictionary would throw if two lists shared an id.
            var lists = Regex.Matches(page, "<p id=\"(\\w+)\">(.*?)</p>").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            // Each list's order is compared exactly, so the ranking the page applies to each list
            // is part of what is checked.
            Assert.Equal("2|Bob;3|Carol;4|Dave", lists["Followers"]);
            Assert.Equal("3|Carol;2|Bob", lists["Mentions"]);
            Assert.Equal("3|Carol;2|Bob", lists["CommentsByMe"]);
            Assert.Equal("4|Dave;2|Bob", lists["CommentsToMe"]);
            Assert.Equal("2|Bob", lists["ReportByMe"]);
            Assert.Equal("4|Dave", lists["ReportToMe"]);
        }

        [Fact]
        public void Emotions_ShowsAnImagePerEmotion()
        {
            string page = NewClient().GetStringAsync("Emotions").Result;
            // The page needs no sign-in and must show exactly three images.
            Assert.Equal(3, Regex.Matches(page, "<img ").Count);
            Assert.Contains("<img src=\"http://img.example.com/face/smile.gif\" alt=\"[smile]\"/>", page);
        }

        [Fact]
        public void FriendshipCreate_FollowsTheUser()
        {
            HttpClient client = SignedIn(4);
            // User 4 follows user 5, and the FriendsIds page of the same session must then list 5.
            Assert.Equal("erin", (string)JObject.Parse(Post(client, "Friendship/Create", "id", "5"))["screen_name"]);
            Assert.Contains("<ids>5</ids>", Page(client, "User/FriendsIds"));
        }

        [Fact]
        public void FriendshipCreate_ShowsTheApisErrorForAnUnknownUser()
        {
            // The API's error body is shown as the page text, so error_code 400 for the unknown id
            // 999 is read straight from that JSON.
            Assert.Equal(400, (int)JObject.Parse(Post(SignedIn(4), "Friendship/Create", "id", "999"))["error_code"]);
        }

        [Fact]
        public void FriendshipExists_TellsWhetherTheUserFollowsTheSignedInUser()
        {
            Assert.True((bool)JObject.Parse(Post(SignedIn(1), "Friendship/Exists", "id", "4"))["friends"]);
        }

        [Fact]
        public void FriendshipShow_ShowsTheRelationBothWays()
        {
            // The source is the signed-in user 1 and the target is 4. User 4 follows 1 but 1 does
            // not follow 4, which agrees with the Exists test answering true.
            JObject relation = JObject.Parse(Post(SignedIn(1), "Friendship/Show", "id", "4"));
            Assert.Equal(1, (long)relation["source"]["id"]);
            Assert.False((bool)relation["source"]["following"]);
            Assert.True((bool)relation["source"]["followed_by"]);
            Assert.Equal(4, (long)relation["target"]["id"]);
        }

        [Fact]
        public void MessageRepost_PostsARepost()
        {
            // Reposting status 106 as user 4 must return the new status with this text and 106
            // nested as the reposted status.
            JObject repost = JObject.Parse(Post(SignedIn(4), "Message/Repost", "id", "106", "status", "Sharing"));
            Assert.Equal("Sharing", (string)repost["text"]);
            Assert.Equal(106, (long)repost["retweeted_status"]["id"]);
        }

        [Fact]
        public void MessageUpdate_PostsAStatusAndRefusesABlankOne()
        {
            HttpClient client = SignedIn(5);
            // The text contains & and %, which must come through form encoding, the API call and
            // HTML decoding unchanged.
            JObject status = JObject.Parse(Post(client, "Message/Update", "status", "Fine & 100% dry!"));
            Assert.Equal("Fine & 100% dry!", (string)status["text"]);
            Assert.Equal(5, (long)status["user"]["id"]);
            // Posted directly rather than through Post, because the page answers 500 and has no
            // pre block to read. The ArgumentException message appears in the error page instead.
            HttpResponseMessage refused = client.PostAsync("Message/Update", Form("status", " ")).Result;
            Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
            Assert.Contains("status can not be empty or null", refused.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void MessageUpload_StoresThePictureBytes()
        {
            HttpClient client = SignedIn(5);
            // The bytes run from 255 down to 0, so every byte value is sent as the multipart pic
            // file.
            byte[] picture = Enumerable.Range(0, 256).Select(i => (byte)(255 - i)).ToArray();
            var form = new MultipartFormDataContent { { new StringContent("With a picture"), "status" }, { new ByteArrayContent(picture), "pic", "a.png" } };
            JObject status = JObject.Parse(Text(client.PostAsync("Message/Upload", form).Result));
            Assert.Equal("With a picture", (string)status["text"]);
            Assert.Equal(picture, client.GetByteArrayAsync((string)status["original_pic"]).Result);
        }

        [Fact]
        public void MessageGetMsgUrl_ShowsTheLinkWithTheShortMid()
        {
            // Needs no sign-in. The mid 3501756485200075 appears in the same short form that
            // GetBase62Mid gives in the library tests.
            Assert.Equal("http://weibo.com/1/z0JH2lOMb", Post(NewClient(), "Message/GetMsgUrl", "userId", "1", "mid", "3501756485200075"));
        }
    }
}
