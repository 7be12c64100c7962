// Stand-in for Android.Gms.Vision and Android.Gms.Vision.Barcodes (Xamarin.GooglePlayServices): the camera source and barcode detector; the host runner shows a barcode to the running camera.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Vision.Barcodes;
using Android.Runtime;

namespace Android.Gms.Vision
{
    public partial class Detector : Java.Lang.Object
    {
        private IProcessor _processor;

        protected Detector()
        {
        }

        public virtual void SetProcessor(IProcessor processor) => _processor = processor;

        internal void Deliver(Java.Lang.Object item)
        {
            var items = new Android.Util.SparseArray();
            items.Put(0, item);
            _processor?.ReceiveDetections(new Detections(items));
        }

        public partial interface IProcessor : IJavaObject
        {
            void ReceiveDetections(Detections detections);

            void Release();
        }

        public partial class Detections : Java.Lang.Object
        {
            internal Detections(Android.Util.SparseArray detectedItems)
            {
                DetectedItems = detectedItems;
            }

            public virtual Android.Util.SparseArray DetectedItems { get; }
        }
    }

    public partial class CameraSource : Java.Lang.Object
    {
        private static readonly List<CameraSource> Running = new List<CameraSource>();

        private readonly Detector _detector;

        private CameraSource(Detector detector, bool autoFocus)
        {
            _detector = detector;
            AutoFocusEnabled = autoFocus;
        }

        public bool AutoFocusEnabled { get; }

        /// <summary>Host input: a barcode in front of the camera. The running camera sources whose detector reads that format pass it on; false when none did.</summary>
        public static bool Scan(string rawValue, BarcodeFormat format)
        {
            CameraSource[] running;
            lock (Running)
            {
                running = Running.ToArray();
            }

            var seen = false;
            foreach (var source in running)
            {
                if (source._detector is BarcodeDetector barcodes && (barcodes.Formats == 0 || (barcodes.Formats & format) != 0))
                {
                    source._detector.Deliver(new Barcode(rawValue, format));
                    seen = true;
                }
            }

            return seen;
        }

        public virtual CameraSource Start(Android.Views.ISurfaceHolder surfaceHolder)
        {
            lock (Running)
            {
                if (!Running.Contains(this))
                {
                    Running.Add(this);
                }
            }

            return this;
        }

        public virtual void Stop()
        {
            lock (Running)
            {
                Running.Remove(this);
            }
        }

        public partial class Builder : Java.Lang.Object
        {
            private readonly Detector _detector;
            private bool _autoFocus;

            public Builder(Context context, Detector detector)
            {
                _detector = detector;
            }

            public virtual Builder SetAutoFocusEnabled(bool autoFocusEnabled)
            {
                _autoFocus = autoFocusEnabled;
                return this;
            }

            public virtual CameraSource Build() => new CameraSource(_detector, _autoFocus);
        }
    }
}

namespace Android.Gms.Vision.Barcodes
{
    [Flags]
    public enum BarcodeFormat
    {
        AllFormats = 0,
        Code128 = 1,
        Code39 = 2,
        Code93 = 4,
        DataMatrix = 16,
        Ean13 = 32,
        Ean8 = 64,
        Itf = 128,
        QrCode = 256,
        UpcE = 1024,
        Pdf417 = 2048,
        Aztec = 4096,
    }

    public partial class Barcode : Java.Lang.Object
    {
        internal Barcode(string rawValue, BarcodeFormat format)
        {
            RawValue = rawValue;
            DisplayValue = rawValue;
            Format = format;
        }

        public string RawValue { get; }

        public string DisplayValue { get; }

        public BarcodeFormat Format { get; }
    }

    public sealed partial class BarcodeDetector : Detector
    {
        private BarcodeDetector(BarcodeFormat formats)
        {
            Formats = formats;
        }

        /// <summary>The formats read; AllFormats (0) reads every one.</summary>
        public BarcodeFormat Formats { get; }

        public partial class Builder : Java.Lang.Object
        {
            private BarcodeFormat _formats;

            public Builder(Context context)
            {
            }

            public virtual Builder SetBarcodeFormats(BarcodeFormat format)
            {
                _formats = format;
                return this;
            }

            public virtual BarcodeDetector Build() => new BarcodeDetector(_formats);
        }
    }
}
