// Stand-in for the app's backend server: the images it serves to image controls and LoadImageHandler (their Url under the server's address).
using System;
using System.IO;
using System.Linq;

namespace Server
{
    /// <summary>
    /// GET images/{name}: the file of that name in an application folder's Images folder (PNG or JPEG, with its media type and
    /// Last-Modified), or 404. No token is asked for: the app fetches these with a plain HTTP client as well as through its server API.
    /// </summary>
    public static class ImageEndpoints
    {
        public static void Map(Router router, string apps)
        {
            router.Map("GET", "images/{name}", r => Image(r.RouteValues["name"], apps));
        }

        private static Response Image(string name, string apps)
        {
            var file = Path.GetFileName(name) == name
                ? Directory.GetDirectories(apps).Select(app => Path.Combine(app, "Images", name)).FirstOrDefault(File.Exists)
                : null;
            if (file == null)
            {
                return Response.Error(404, "not_found", $"No image {name} here");
            }

            var type = Path.GetExtension(file).ToLowerInvariant() == ".png" ? "image/png" : "image/jpeg";
            var image = Response.Raw(200, File.ReadAllBytes(file), type);
            image.Headers["Last-Modified"] = File.GetLastWriteTimeUtc(file).ToString("R");
            return image;
        }
    }
}
