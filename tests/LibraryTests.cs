/*
 * Exercises the SinaApi client directly rather than through the site's pages. Each test builds a
 * client that keeps its tokens in memory and asks for JSON answers. Calls that need a user first
 * sign in with SignedIn, which posts a user id to the authorization URL and trades the returned
 * verifier for an access token. The rest use a fresh, unsigned client from Api(). The shared
 * HttpClient does not follow redirects, so the authorize response and its Location header come
 * back to the sign-in helper intact.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using WellaBex.Web.Weibo.Sina;
using Xunit;

namespace Sina.Tests
{
    /// <summary>
    /// The library: its own rules, and the calls that no page uses, against the API stand-in.
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// Automatic redirects are turned off so that SignedIn can read the verifier from the
        /// authorize response's Location header instead of landing on the callback address. A
        /// single instance is shared by every test.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        /// <summary>
        /// Keeps the request and access tokens in memory only, so each SinaApi built by Api()
        /// starts with no tokens and one test's sign-in cannot carry into another.
        /// </summary>
        private class MemoryCredentials : ICredentialPersistence
        {
            public Credential RequestToken { get; set; }

            public Credential AccessToken { get; set; }
        }

        private static SinaApi Api()
        {
            return new SinaApi(new OAuth(), new MemoryCredentials(), ResponseType.Json);
        }

        /// <summary>
        /// Signs in through the stand-in's authorize page as the user.
        /// </summary>
        private static SinaApi SignedIn(long userId)
        {
            SinaApi api = Api();
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "user_id", userId.ToString() } });
            // GetAuthorizationUrl runs on the same api instance that calls SaveAccessToken
            // afterwards, so the token from this step stays in that instance's MemoryCredentials
            // for the exchange.
            HttpResponseMessage authorized = Client.PostAsync(api.GetAuthorizationUrl("http://127.0.0.1/callback"), form).Result;
            // The verifier is the run of word characters after oauth_verifier= in the redirect's
            // query, and SaveAccessToken must report success. If no Location header comes back,
            // Headers.Location is null and the test fails before the assertion is reached.
            Assert.True(api.SaveAccessToken(Regex.Match(authorized.Headers.Location.Query, "oauth_verifier=(\\w+)").Groups[1].Value));
            return api;
        }

        [Fact]
        public void Signature_MatchesTheOAuthSpecificationExample()
        {
            // App.config's app key and secret are the example's consumer key and secret.
            var parameters = new NameValueCollection
            {
                { "oauth_consumer_key", "dpx95u4j0o4d8s18" }, { "oauth_token", "nnpp935s01sl7vtp" }, { "oauth_signature_method", "HMAC-SHA1" },
                { "oauth_timestamp", "1191242096" }, { "oauth_nonce", "kllo9940pd9333jh" }, { "oauth_version", "1.0" }
            };
            // The last argument is the token secret. The query parameters file and size must be
            // folded into the signed parameter set for the expected signature to match.
            string signature = new OAuth().GenerateSignature("GET", new Uri("http://photos.example.net/photos?file=vacation.jpg&size=original"), parameters, "pfkkdhi9sl3r4s00");
            Assert.Equal("tR3+Ty81lMeYAr/Fid0kMTYa/WM=", signature);
        }

        [Fact]
        public void StatusesUpdate_RepliesToALongIdAndRefusesABlankStatus()
        {
            // The reply id 3501756485200075 is far beyond the 32-bit range, so reading it back
            // from in_reply_to_status_id checks that it travels as a long without truncation.
            JObject reply = JObject.Parse(SignedIn(5).Statuses_Update("Agreed", 3501756485200075).Text);
            Assert.Equal(3501756485200075, (long)reply["in_reply_to_status_id"]);
            // A status of only whitespace counts as blank and must be refused with this exact
            // message, here on a client that has not signed in.
            var e = Assert.Throws<ArgumentException>(() => Api().Statuses_Update(" "));
            Assert.Equal("status can not be empty or null", e.Message);
        }

        [Fact]
        public void Mid_ShortFormBothWays()
        {
            SinaApi api = Api();
            Assert.Equal("z0JH2lOMb", api.GetBase62Mid(3501756485200075));
            Assert.Equal(3501756485200075, api.GetLongMid("z0JH2lOMb"));
            // A second id, with a run of zeros in its middle digits, checks that converting to the
            // short form and back returns the same number.
            Assert.Equal(35017560000075, api.GetLongMid(api.GetBase62Mid(35017560000075)));
        }

        [Fact]
        public void PublicTimeline_GivesTheNewestStatusesWithTheAppKeyAlone()
        {
            // The client has not signed in, and 2 limits the answer to two statuses.
            JArray statuses = JArray.Parse(Api().Public_Timeline(2, false).Text);
            Assert.Equal(2, statuses.Count);
            // Newest first means the first status carries the larger id.
            Assert.True((long)statuses[0]["id"] > (long)statuses[1]["id"]);
        }

        [Fact]
        public void StatusesFriends_PagesFriendsWithTheirLatestStatus()
        {
            SinaApi api = SignedIn(1);
            JObject first = JObject.Parse(api.Statuses_Friends("1", 1, null).Text);
            Assert.Equal("bob", (string)first["users"][0]["screen_name"]);
            Assert.Equal(102, (long)first["users"][0]["status"]["id"]);
            // The next_cursor from the first page is passed back to fetch the next one. With a
            // page size of 1 each page holds one user, and next_cursor 0 on the last page marks
            // the end.
            JObject last = JObject.Parse(api.Statuses_Friends("1", 1, (int)first["next_cursor"]).Text);
            Assert.Equal("carol", (string)last["users"][0]["screen_name"]);
            Assert.Equal(0, (int)last["next_cursor"]);
        }

        [Fact]
        public void FollowersIds_PagesTheFollowersIds()
        {
            SinaApi api = SignedIn(1);
            JObject first = JObject.Parse(api.Followers_Ids("1", 2, null).Text);
            // With a page size of 2 and three followers, the first page holds 2 and 3 and the
            // second holds only 4.
            Assert.Equal(new long[] { 2, 3 }, first["ids"].Values<long>());
            JObject last = JObject.Parse(api.Followers_Ids("1", 2, (int)first["next_cursor"]).Text);
            Assert.Equal(new long[] { 4 }, last["ids"].Values<long>());
            Assert.Equal(0, (int)last["next_cursor"]);
        }

        [Fact]
        public void MessageUrl_FillsTheLinkTemplate()
        {
            // The numeric status id goes into the link unchanged. The site's GetMsgUrl page, by
            // contrast, shows the short form.
            Assert.Equal("http://weibo.com/1/101", Api().GetMessageUrl(1, 101));
        }

        [Fact]
        public void StatusesUpload_SendsThePictureBytesFromContentOrStream()
        {
            SinaApi api = SignedIn(5);
            // Every byte value from 0 to 255 appears exactly once, so any re-encoding along the
            // way would change the picture.
            byte[] picture = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            // ISO-8859-1 maps each byte to the character with the same code, so the string
            // overload carries the same 256 bytes as the stream overload.
            string content = Encoding.GetEncoding("iso-8859-1").GetString(picture);
            foreach (ResponseObj response in new[]
            {
                api.Statuses_Upload("From content", "a.gif", content, "image/gif", null, null),
                api.Statuses_Upload("From a stream", "a.gif", new MemoryStream(picture), "image/gif", null, null)
            })
            {
                // The picture is fetched back from original_pic and must equal the bytes sent, for
                // both upload overloads.
                Assert.Equal(picture, Client.GetByteArrayAsync((string)JObject.Parse(response.Text)["original_pic"]).Result);
            }
        }
    }
}
