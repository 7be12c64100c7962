// Stand-in for a person at the identity provider's pages that the app opens in the phone's browser (OpenId sign-in through AppAuth): signs in, declines, or ends the session.
using System;
using Android.App;
using Android.Content;
using OpenIdSignIn;

namespace AndroidHost
{
    public sealed partial class Host
    {
        /// <summary>
        /// openid approve USER | openid deny | openid end: the person's answer on the sign-in (or end of session) page waiting in the browser.
        /// AppAuth's authority makes the browser's return (a code for USER, access_denied, or the session ended), which goes to the app's
        /// waiting request for a result; denying is leaving the page, so the result is Canceled.
        /// </summary>
        private string OpenId(string rest)
        {
            var answer = Split(rest, out string user);
            if (Waiting == null || Programs.Find(Waiting.Intent) != "browser")
            {
                return "no sign-in page is open in the browser";
            }
            Intent data;
            try
            {
                switch (answer)
                {
                    case "approve" when user.Length > 0:
                        data = SignInAuthority.Approve(user);
                        break;
                    case "deny":
                        data = SignInAuthority.Deny();
                        break;
                    case "end":
                        data = SignInAuthority.EndSession();
                        break;
                    default:
                        return "openid takes: approve <user> | deny | end";
                }
            }
            catch (InvalidOperationException e)
            {
                return e.Message;
            }
            Answer(answer == "deny" ? Result.Canceled : Result.Ok, data);
            return null;
        }
    }
}
