// Stand-in for a person's photos and finger on the phone: the camera app and the document scanner take a picture, the file picker picks a file, a finger draws a stroke on a view.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Provider;
using Android.Views;

namespace AndroidHost
{
    public sealed partial class Host
    {
        /// <summary>
        /// The camera takes <paramref name="file"/> (an image): the camera app the app waits on writes it where the app asked
        /// (the intent's EXTRA_OUTPUT) and answers Ok; the document scanner on screen returns it as the scanned page.
        /// </summary>
        private string Photo(string file)
        {
            if (!File.Exists(file))
            {
                return $"no image file \"{file}\"";
            }
            if (Waiting != null && Programs.Find(Waiting.Intent) == "camera")
            {
                var output = AndroidX.Core.Content.FileProvider.GetFileForUri(Waiting.Intent.GetParcelableExtra(MediaStore.ExtraOutput) as Android.Net.Uri);
                if (output == null)
                {
                    return "the camera was given nowhere to put the photo";
                }
                File.Copy(file, output.Path, true);
                Answer(Result.Ok, null);
                return null;
            }
            if (_stack.LastOrDefault() is Com.Scanlibrary.ScanActivity scanner)
            {
                scanner.Scan(file);
                return null;
            }
            return "no camera is open";
        }

        /// <summary>The file picker the app waits on picks <paramref name="file"/>: it is put on the phone (sdcard/Pictures) and its URI answered.</summary>
        private string PickFile(string file)
        {
            if (Waiting == null || Programs.Find(Waiting.Intent) != "file picker")
            {
                return "no file picker is open";
            }
            if (!File.Exists(file))
            {
                return $"no file \"{file}\"";
            }
            var folder = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryPictures);
            Directory.CreateDirectory(folder);
            var onPhone = Path.Combine(folder, Path.GetFileName(file));
            File.Copy(file, onPhone, true);
            Answer(Result.Ok, new Intent().SetData(Android.Net.Uri.Parse("file://" + onPhone)));
            return null;
        }

        /// <summary>A finger drawn over the view named <paramref name="name"/> through the points "x,y x,y ..." (pixels from its top left): Down at the first, Move to each next, Up at the last.</summary>
        private string Draw(string name, string points)
        {
            var view = Find(Reachable(), name);
            if (view == null)
            {
                return $"nothing on screen is \"{name}\"";
            }
            var stroke = points.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(',')).ToList();
            var coordinates = stroke.Where(p => p.Length == 2).SelectMany(p => p).Select(c => float.TryParse(c, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToList();
            if (stroke.Count == 0 || coordinates.Count != stroke.Count * 2 || coordinates.Any(float.IsNaN))
            {
                return "draw takes a view and its points: draw <view> x,y x,y ...";
            }
            if (Enumerable.Range(0, stroke.Count).Any(i => coordinates[2 * i] < 0 || coordinates[2 * i] >= view.Width || coordinates[2 * i + 1] < 0 || coordinates[2 * i + 1] >= view.Height))
            {
                return $"a point is outside \"{name}\" ({view.Width} x {view.Height})";
            }
            // the person sees the view before touching it: it has been drawn (at its size, as Android draws each view)
            using (var picture = Android.Graphics.Bitmap.CreateBitmap(view.Width, view.Height, Android.Graphics.Bitmap.Config.Argb8888))
            {
                view.Draw(new Android.Graphics.Canvas(picture));
            }
            for (int i = 0; i <= stroke.Count; i++)
            {
                var action = i == 0 ? MotionEventActions.Down : i < stroke.Count ? MotionEventActions.Move : MotionEventActions.Up;
                int at = Math.Min(i, stroke.Count - 1);
                view.DispatchTouchEvent(MotionEvent.Obtain(0, i, action, coordinates[2 * at], coordinates[2 * at + 1], 0));
            }
            return null;
        }
    }
}
