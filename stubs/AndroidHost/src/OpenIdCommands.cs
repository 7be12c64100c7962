// Stand-in for a person at the identity provider's pages that the app opens in the phone's browser (OpenId sign-in through AppAuth): signs in, declines, or ends the session.
using System.Collections.Generic;
using System.Net.Http;
using Android.App;
using Android.Content;

namespace AndroidHost
{
    public sealed partial class Host
    {
        private static readonly HttpClient Browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        /// <summary>
        /// openid approve USER | openid deny | openid end: the person's answer on the sign-in (or end of session) page waiting in the browser.
        /// The browser sends it to the page (the sign-in form posted with USER, or with none to decline; the end of session opened), and
        /// the page's redirect (a code for USER, access_denied, or the session ended) goes back to the app's waiting request for a result;
        /// denying is leaving the page, so the result is Canceled.
        /// </summary>
        private string OpenId(string rest)
        {
            var answer = Split(rest, out string user);
            if (Waiting == null || Programs.Find(Waiting.Intent) != "browser")
            {
                return "no sign-in page is open in the browser";
            }
            HttpRequestMessage request;
            switch (answer)
            {
                case "approve" when user.Length > 0:
                case "deny":
                    var form = answer == "deny" ? new Dictionary<string, string>() : new Dictionary<string, string> { ["user"] = user };
                    request = new HttpRequestMessage(HttpMethod.Post, Waiting.Intent.Data.ToString()) { Content = new FormUrlEncodedContent(form) };
                    break;
                case "end":
                    request = new HttpRequestMessage(HttpMethod.Get, Waiting.Intent.Data.ToString());
                    break;
                default:
                    return "openid takes: approve <user> | deny | end";
            }
            HttpResponseMessage page;
            try
            {
                page = Browser.Send(request);
            }
            catch (HttpRequestException e)
            {
                return e.Message;
            }
            if (page.Headers.Location == null)
            {
                return $"the page does not take that answer ({(int)page.StatusCode} {page.StatusCode})";
            }
            Answer(answer == "deny" ? Result.Canceled : Result.Ok, new Intent().SetData(Android.Net.Uri.Parse(page.Headers.Location.OriginalString)));
            return null;
        }
    }
}
