// Stand-in for AWS (STS and S3) as the app's photo upload reaches it through AWSSDK pointed at this server: web identities become temporary credentials, and objects put with them are kept in a folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Server
{
    /// <summary>
    /// The two AWS calls of the app's photo queue (AmazonPhotoManager), in the SDK's wire forms:
    /// <list type="bullet">
    /// <item>POST / with Action=AssumeRoleWithWebIdentity (STS, query protocol): for a WebIdentityToken that this server issued
    /// (an id token of api/auth/token, checked by <see cref="Tokens.Verify"/>) it answers new temporary credentials (AccessKeyId,
    /// SecretAccessKey, SessionToken, Expiration) in STS's XML, for an hour; any other token gets InvalidIdentityToken.</item>
    /// <item>PUT /{bucket}/{key} (S3 PutObject, path style): signed with such credentials (the access key in the Authorization header,
    /// the session token in X-Amz-Security-Token), the object (an aws-chunked body decoded) is written to
    /// &lt;folder&gt;/&lt;bucket&gt;/&lt;key&gt;; other credentials get 403 InvalidAccessKeyId or InvalidToken.</item>
    /// </list>
    /// </summary>
    public static class AwsEndpoints
    {
        private static readonly XNamespace Sts = "https://sts.amazonaws.com/doc/2011-06-15/";

        private static readonly ConcurrentDictionary<string, (string Secret, string SessionToken, string User, DateTimeOffset Expires)> Issued =
            new ConcurrentDictionary<string, (string, string, string, DateTimeOffset)>();

        public static void Map(Router router, Tokens tokens, string folder)
        {
            router.Map("POST", "", r => SecurityToken(r, tokens));
            router.Map("PUT", "{bucket}/{*key}", r => PutObject(r, folder));
        }

        private static Response SecurityToken(Request request, Tokens tokens)
        {
            var form = request.Form();
            if (form.GetValueOrDefault("Action") != "AssumeRoleWithWebIdentity")
            {
                return StsError(400, "InvalidAction", $"Could not find operation {form.GetValueOrDefault("Action")}");
            }

            var claims = tokens.Verify(form.GetValueOrDefault("WebIdentityToken"));
            if (claims == null)
            {
                return StsError(400, "InvalidIdentityToken", "The web identity token was not issued here or has expired");
            }

            var key = "ASIA" + Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
            var secret = Convert.ToBase64String(RandomNumberGenerator.GetBytes(30));
            var session = Convert.ToBase64String(RandomNumberGenerator.GetBytes(48));
            var expires = DateTimeOffset.UtcNow.AddHours(1);
            var user = (string)claims["sub"];
            Issued[key] = (secret, session, user, expires);

            var role = form.GetValueOrDefault("RoleArn") ?? string.Empty;
            var sessionName = form.GetValueOrDefault("RoleSessionName");
            var result = new XElement(Sts + "AssumeRoleWithWebIdentityResult",
                new XElement(Sts + "Credentials",
                    new XElement(Sts + "AccessKeyId", key),
                    new XElement(Sts + "SecretAccessKey", secret),
                    new XElement(Sts + "SessionToken", session),
                    new XElement(Sts + "Expiration", expires.ToString("yyyy-MM-ddTHH:mm:ssZ"))),
                new XElement(Sts + "SubjectFromWebIdentityToken", user),
                new XElement(Sts + "AssumedRoleUser",
                    new XElement(Sts + "Arn", role.Replace(":iam:", ":sts:").Replace(":role/", ":assumed-role/") + "/" + sessionName),
                    new XElement(Sts + "AssumedRoleId", "AROA" + key.Substring(4) + ":" + sessionName)),
                new XElement(Sts + "Audience", (string)claims["aud"]),
                new XElement(Sts + "Provider", (string)claims["iss"]));
            return Xml(200, new XElement(Sts + "AssumeRoleWithWebIdentityResponse", result, new XElement(Sts + "ResponseMetadata", new XElement(Sts + "RequestId", Guid.NewGuid()))));
        }

        private static Response PutObject(Request request, string folder)
        {
            var authorization = request.Header("Authorization") ?? string.Empty;
            var at = authorization.IndexOf("Credential=", StringComparison.Ordinal);
            var key = at < 0 ? null : authorization.Substring(at + "Credential=".Length).Split('/')[0];
            if (key == null || !Issued.TryGetValue(key, out var credentials))
            {
                return S3Error(403, "InvalidAccessKeyId", "The AWS access key Id you provided does not exist in our records.");
            }
            if (request.Header("X-Amz-Security-Token") != credentials.SessionToken || credentials.Expires < DateTimeOffset.UtcNow)
            {
                return S3Error(403, "InvalidToken", "The provided token is malformed or otherwise invalid.");
            }

            var bucket = request.RouteValues["bucket"];
            var name = request.RouteValues["key"];
            var path = Path.GetFullPath(Path.Combine(folder, bucket, name));
            if (!path.StartsWith(Path.GetFullPath(folder) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                return S3Error(400, "InvalidObjectName", "The object name leaves the bucket");
            }

            var streamed = (request.Header("X-Amz-Content-SHA256") ?? string.Empty).StartsWith("STREAMING-", StringComparison.Ordinal);
            var content = streamed ? Unchunk(request.Content) : request.Content;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            Console.WriteLine($"stored s3://{bucket}/{name} ({content.Length} bytes, from {credentials.User}) in {path}");

            var stored = Response.Raw(200, Array.Empty<byte>(), "application/xml");
            stored.Headers["ETag"] = "\"" + Convert.ToHexString(MD5.HashData(content)).ToLowerInvariant() + "\"";
            return stored;
        }

        /// <summary>The data of an aws-chunked body: chunks "size-in-hex[;chunk-signature=…]\r\n" + data + "\r\n", up to a chunk of size 0 (trailers follow it).</summary>
        private static byte[] Unchunk(byte[] body)
        {
            using (var data = new MemoryStream())
            {
                var at = 0;
                while (at < body.Length)
                {
                    var end = Array.IndexOf(body, (byte)'\n', at);
                    var size = Convert.ToInt32(Encoding.ASCII.GetString(body, at, end - at).Split(';')[0].Trim(), 16);
                    if (size == 0)
                    {
                        break;
                    }
                    data.Write(body, end + 1, size);
                    at = end + 1 + size + 2;
                }
                return data.ToArray();
            }
        }

        private static Response StsError(int status, string code, string message) =>
            Xml(status, new XElement(Sts + "ErrorResponse",
                new XElement(Sts + "Error", new XElement(Sts + "Type", "Sender"), new XElement(Sts + "Code", code), new XElement(Sts + "Message", message)),
                new XElement(Sts + "RequestId", Guid.NewGuid())));

        private static Response S3Error(int status, string code, string message) =>
            Xml(status, new XElement("Error", new XElement("Code", code), new XElement("Message", message), new XElement("RequestId", Guid.NewGuid())));

        private static Response Xml(int status, XElement body) =>
            Response.Raw(status, Encoding.UTF8.GetBytes(body.ToString(SaveOptions.DisableFormatting)), "text/xml");
    }
}
