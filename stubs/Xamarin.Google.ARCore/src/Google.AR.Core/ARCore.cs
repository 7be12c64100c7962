// Stand-in for ARCore (Google.AR.Core, Google.AR.Core.Exceptions): the host has no ARCore, so creating a Session throws UnavailableArcoreNotInstalledException; the other types are there for the calls the AR activity makes on a session.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Google.AR.Core
{
    public enum TrackingState
    {
        Tracking = 0,
        Paused = 1,
        Stopped = 2,
    }

    public partial class Session : Java.Lang.Object
    {
        public Session(Context context)
        {
            throw new Google.AR.Core.Exceptions.UnavailableArcoreNotInstalledException();
        }

        public virtual bool IsSupported(Config config) => false;

        public virtual void Resume()
        {
        }

        public virtual void Pause()
        {
        }

        public virtual void SetCameraTextureName(int textureId)
        {
        }

        public virtual Frame Update() => throw new InvalidOperationException("No AR session");

        public virtual ICollection<Java.Lang.Object> GetAllTrackables(Java.Lang.Class filterType) => new List<Java.Lang.Object>();
    }

    public partial class Config : Java.Lang.Object
    {
        public Config(Session session)
        {
        }
    }

    public partial class Frame : Java.Lang.Object
    {
        private Frame()
        {
        }

        public virtual Camera Camera { get; }

        public virtual LightEstimate LightEstimate { get; }

        public virtual PointCloud AcquirePointCloud() => throw new InvalidOperationException("No AR session");

        public virtual IList<HitResult> HitTest(Android.Views.MotionEvent motionEvent) => new List<HitResult>();
    }

    public partial class Camera : Java.Lang.Object
    {
        private Camera()
        {
        }

        public virtual TrackingState TrackingState => TrackingState.Stopped;

        public virtual Pose DisplayOrientedPose { get; }

        public virtual void GetProjectionMatrix(float[] dest, int offset, float near, float far)
        {
        }

        public virtual void GetViewMatrix(float[] viewMatrix, int offset)
        {
        }
    }

    public partial class LightEstimate : Java.Lang.Object
    {
        private LightEstimate()
        {
        }

        public virtual float PixelIntensity { get; }
    }

    public partial class PointCloud : Java.Lang.Object
    {
        private PointCloud()
        {
        }

        public virtual void Release()
        {
        }
    }

    public partial class Pose : Java.Lang.Object
    {
        private Pose()
        {
        }

        public virtual void ToMatrix(float[] dest, int offset)
        {
        }
    }

    public partial class HitResult : Java.Lang.Object
    {
        private HitResult()
        {
        }

        public virtual Java.Lang.Object Trackable { get; }

        public virtual Pose HitPose { get; }

        public virtual Anchor CreateAnchor() => throw new InvalidOperationException("No AR session");
    }

    public partial class Plane : Java.Lang.Object
    {
        private Plane()
        {
        }

        public virtual bool IsPoseInPolygon(Pose pose) => false;
    }

    public partial class Anchor : Java.Lang.Object
    {
        private Anchor()
        {
        }

        public virtual Pose Pose { get; }

        public virtual TrackingState TrackingState => TrackingState.Stopped;

        public virtual void Detach()
        {
        }
    }
}

namespace Google.AR.Core.Exceptions
{
    public partial class UnavailableException : Java.Lang.Exception
    {
        public UnavailableException(string message) : base(message)
        {
        }
    }

    public partial class UnavailableArcoreNotInstalledException : UnavailableException
    {
        public UnavailableArcoreNotInstalledException() : base("ARCore is not installed")
        {
        }
    }

    public partial class UnavailableApkTooOldException : UnavailableException
    {
        public UnavailableApkTooOldException() : base("The installed ARCore is too old")
        {
        }
    }

    public partial class UnavailableSdkTooOldException : UnavailableException
    {
        public UnavailableSdkTooOldException() : base("This app's ARCore SDK is too old")
        {
        }
    }
}
