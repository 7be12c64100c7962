// Stand-in for Glide (Bumptech.Glide and its Load, Request and Resource.Bitmap namespaces): loads a bitmap from image bytes, scales it to the requested size and applies bitmap transformations, at once.
using System;
using System.Collections.Generic;
using Android.Content;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Load.Engine.BitmapRecycle;
using Bumptech.Glide.Load.Resource.Bitmap;
using Bumptech.Glide.Request;
using SkiaSharp;
using AndroidBitmap = Android.Graphics.Bitmap;

namespace Bumptech.Glide
{
    public partial class Glide : Java.Lang.Object
    {
        public static RequestManager With(Context context) => new RequestManager();
    }

    public partial class RequestManager : Java.Lang.Object
    {
        internal RequestManager()
        {
        }

        public virtual RequestBuilder AsBitmap() => new RequestBuilder();
    }

    public partial class RequestBuilder : Java.Lang.Object
    {
        private readonly List<BitmapTransformation> _transformations = new List<BitmapTransformation>();
        private byte[] _model;

        internal RequestBuilder()
        {
        }

        public DiskCacheStrategy DiskCacheStrategy { get; private set; } = DiskCacheStrategy.Automatic;

        public bool SkipsMemoryCache { get; private set; }

        public virtual RequestBuilder Load(byte[] model)
        {
            _model = model;
            return this;
        }

        public virtual RequestBuilder Transform(BitmapTransformation transformation)
        {
            _transformations.Add(transformation);
            return this;
        }

        public virtual RequestBuilder SetDiskCacheStrategy(DiskCacheStrategy strategy)
        {
            DiskCacheStrategy = strategy;
            return this;
        }

        public virtual RequestBuilder SkipMemoryCache(bool skip)
        {
            SkipsMemoryCache = skip;
            return this;
        }

        /// <summary>The image at its own size.</summary>
        public virtual IFutureTarget Submit() => Submit(int.MinValue, int.MinValue);

        /// <summary>The image scaled, keeping its aspect ratio, until it covers width x height; then the transformations.</summary>
        public virtual IFutureTarget Submit(int width, int height)
        {
            using var decoded = SKBitmap.Decode(_model ?? throw new ArgumentException("Nothing to load"));
            if (decoded == null)
            {
                return new FutureTarget(null, new Exception("Failed to decode image"));
            }

            var scale = width > 0 && height > 0 ? Math.Max((double)width / decoded.Width, (double)height / decoded.Height) : 1;
            var info = new SKImageInfo(Math.Max(1, (int)Math.Round(decoded.Width * scale)), Math.Max(1, (int)Math.Round(decoded.Height * scale)), SKColorType.Rgba8888, SKAlphaType.Premul);
            var scaled = new SKBitmap(info);
            decoded.ScalePixels(scaled, new SKSamplingOptions(SKFilterMode.Linear));

            var bitmap = new AndroidBitmap(scaled);
            foreach (var transformation in _transformations)
            {
                bitmap = transformation.Apply(bitmap, width > 0 ? width : bitmap.Width, height > 0 ? height : bitmap.Height);
            }

            return new FutureTarget(bitmap, null);
        }

        private sealed class FutureTarget : Java.Lang.Object, IFutureTarget
        {
            private readonly Java.Lang.Object _result;
            private readonly Exception _error;

            public FutureTarget(Java.Lang.Object result, Exception error)
            {
                _result = result;
                _error = error;
            }

            public Java.Lang.Object Get() => _error == null ? _result : throw new Java.Lang.Exception(_error.Message);
        }
    }
}

namespace Bumptech.Glide.Request
{
    /// <summary>The result of a submitted request.</summary>
    public partial interface IFutureTarget : Android.Runtime.IJavaObject
    {
        Java.Lang.Object Get();
    }
}

namespace Bumptech.Glide.Load.Engine
{
    public sealed partial class DiskCacheStrategy : Java.Lang.Object
    {
        public static readonly DiskCacheStrategy Automatic = new DiskCacheStrategy();
        public static readonly DiskCacheStrategy None = new DiskCacheStrategy();

        private DiskCacheStrategy()
        {
        }
    }
}

namespace Bumptech.Glide.Load.Engine.BitmapRecycle
{
    public partial interface IBitmapPool : Android.Runtime.IJavaObject
    {
    }

    /// <summary>A pool that keeps nothing: transformations make new bitmaps.</summary>
    internal sealed class NewBitmapPool : Java.Lang.Object, IBitmapPool
    {
    }
}

namespace Bumptech.Glide.Load.Resource.Bitmap
{
    public abstract partial class BitmapTransformation : Java.Lang.Object
    {
        protected BitmapTransformation()
        {
        }

        protected abstract AndroidBitmap Transform(IBitmapPool pool, AndroidBitmap toTransform, int outWidth, int outHeight);

        public abstract void UpdateDiskCacheKey(Java.Security.MessageDigest messageDigest);

        internal AndroidBitmap Apply(AndroidBitmap bitmap, int outWidth, int outHeight) => Transform(new NewBitmapPool(), bitmap, outWidth, outHeight);
    }

    public sealed partial class TransformationUtils : Java.Lang.Object
    {
        /// <summary>The bitmap turned clockwise by the given degrees; itself when no turn is needed.</summary>
        public static AndroidBitmap RotateImage(AndroidBitmap inBitmap, int degrees)
        {
            var turn = ((degrees % 360) + 360) % 360;
            if (turn == 0)
            {
                return inBitmap;
            }

            var source = inBitmap.SKBitmap;
            var swap = turn == 90 || turn == 270;
            var rotated = new SKBitmap(new SKImageInfo(swap ? source.Height : source.Width, swap ? source.Width : source.Height, SKColorType.Rgba8888, SKAlphaType.Premul));
            using (var canvas = new SKCanvas(rotated))
            {
                canvas.Translate(rotated.Width / 2f, rotated.Height / 2f);
                canvas.RotateDegrees(turn);
                canvas.Translate(-source.Width / 2f, -source.Height / 2f);
                canvas.DrawBitmap(source, 0, 0);
            }

            return new AndroidBitmap(rotated);
        }
    }
}
