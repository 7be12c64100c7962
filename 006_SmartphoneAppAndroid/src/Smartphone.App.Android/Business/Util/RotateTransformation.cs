/*
 * A Glide bitmap transformation that rotates images by a fixed number of degrees. Its disk cache
 * key combines the app package name with the angle, so that images cached at different rotations
 * stay separate.
 */
using System;
using Android.Graphics;
using Bumptech.Glide.Load.Engine.BitmapRecycle;
using Bumptech.Glide.Load.Resource.Bitmap;
using Java.Lang;
using Java.Nio.Charset;
using Java.Security;
using Application = Android.App.Application;

namespace Smartphone.App.Android.Business.Util;

public class RotateTransformation : BitmapTransformation
{
    private readonly int _degrees;

    public RotateTransformation(int degrees)
    {
        _degrees = degrees;
    }

    /// <summary>
    /// The pool and the target size are ignored, and the whole bitmap is rotated by _degrees.
    /// </summary>
    protected override Bitmap Transform(IBitmapPool pool, Bitmap bitmap, int p2, int p3)
    {
        return TransformationUtils.RotateImage(bitmap, _degrees);
    }


    /// <summary>
    /// Every instance shares this package-name identifier, so the angle alone tells their cache
    /// keys apart.
    /// </summary>
    private static readonly Java.Lang.String Id = new(Application.Context.PackageName);
    private static readonly byte[] IdBytes = Id.GetBytes(Charset.ForName("UTF-8"));

    public override void UpdateDiskCacheKey(MessageDigest p0)
    {
        p0.Update(IdBytes);
        // The angle's bytes are added after the identifier, so a rotation of 90 and one of 180
        // produce different digests.
        p0.Update(BitConverter.GetBytes(_degrees));
    }

    public override int GetHashCode()
    {
        // Combines the shared identifier's hash with the angle, so instances that differ only in
        // angle hash differently.
        return Id.GetHashCode() * 31 + _degrees;
    }
}
