/*
 * Loads an image's bytes from the registered IStorageProvider, using the unique file name for the
 * given image name. It returns the decoded Bitmap, or null when no data is stored.
 */
using Android.Graphics;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Util;

public static class ImageHelper
{
    public static Bitmap LoadFromIsolatedStorage(string imageName)
    {
        var imageData = ServiceRegistry.RequestService<IStorageProvider>()
            .LoadImage(IsolatedStorageHelpers.GetUniqueFileName(imageName, false));

        // BitmapFactory.DecodeByteArray also returns null if the bytes are not a decodable image.
        return imageData != null ? BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length) : null;
    }
}
