/*
 * Loads an image into a DisposableImageView from an image control's configuration. LoadImage first
 * lets conditional resources override the configured resource and file names, then ProcessImage
 * resolves a drawable id and gets the image bytes. The bytes are either a Bluetooth pairing
 * barcode built from an address in the property bag or bytes from ImageHelpers. The bitmap is then
 * decoded and applied on the UI thread of the current activity. The configuration object is
 * changed in place, so a matched condition's names stay on the control config for later loads.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Util;
using Android.Views.InputMethods;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Helpers;
using System;

using Android.App;
using Android.Text;
using Android.Widget;
using Android.Views;

using Smartphone.Core.Business;
using Smartphone.Core.Business.Configuration.Validators;

using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.Core.DAL;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

using Smartphone.Core.Framework;
using ZebraBarcodeScannerSDK;
using ScannerControlApp;
using Smartphone.Core.Framework.Logging;
using Formatting = Newtonsoft.Json.Formatting;

namespace Smartphone.App.Android.Business.Controls
{
    public static class ControlHelper
	{
        public static void LoadImage(DisposableImageView imageView, IImageControl control, DynamicFormViewModelShared vm)
        {
            ImageData id = new ImageData
            {
                Config = control,
                Control = imageView
            };

            if (id.Config == null || id.Control == null)
                return;

            // Check to see if we have any conditional resources.
            Core.Business.DynamicForms.EvaluationContext ctx = Core.Business.DynamicForms.EvaluationContext.FromBag(vm.PropertyBag);

            if (vm != null && id.Config.ConditionalResources != null)
            {
                // Every condition is evaluated and each true one overwrites the names, so the last
                // matching entry in the list wins.
                foreach (Tuple<ICondition, string> conn in id.Config.ConditionalResources)
                {
                    if (conn.Item1.Evaluate(ctx))
                    {
                        string fileName = conn.Item2;
                        // Only the ".png" text is removed to form the drawable name, e.g.
                        // "logo.png" gives resource "logo" while FileName keeps the extension.
                        string resourceName = fileName.Replace(".png", "");

                        id.Config.ResourceName = resourceName;
                        id.Config.FileName = fileName;
                    }
                }
            }

            ProcessImage(id, vm);
        }

        private static void ProcessImage(ImageData id, DynamicFormViewModelShared vm)
        {
            int resourceId = 0;

            Resources r = Application.Context.Resources;

            // First get our resource id for the drawable.
            if (id.Config.ResourceName != null)
            {
                // A zero id means no drawable of that name exists, so the lowercased name is tried
                // next, e.g. "Logo" falls back to "logo".
                resourceId = r.GetIdentifier(id.Config.ResourceName, "drawable", Application.Context.PackageName);
                if (resourceId == 0)
                {
                    resourceId = r.GetIdentifier(id.Config.ResourceName.ToLower(), "drawable", Application.Context.PackageName);
                }
            }

            Activity activity = ApplicationState.Instance.CurrentActivity;

            byte[] imageData = null;
            DynamicImageControl dic = id.Config as DynamicImageControl;

            // In the MAC-address case the barcode bytes are produced inside a UI-thread callback
            // that assigns imageData; the later display callback reads that same captured
            // variable.
            if (dic != null && dic.CreateMacAddress)
            {
                activity?.RunOnUiThread(() =>
                {
                    string bdAddress = string.Empty;

                    if (Core.Business.Configuration.Configuration.FindProperty(id.Config.PropertyBagPropertyName) != null)
                    {
                        if (id.Config != null)
                        {
                            object addr = vm.PropertyBag[id.Config.PropertyBagPropertyName];
                            bdAddress = addr?.ToString();
                        }
                    }

                    // With no address in the property bag, imageData stays null and nothing is
                    // shown.
                    if (!string.IsNullOrEmpty(bdAddress))
                    {
                        bdAddress = SdkHandler.GetInstance().FormatAddress(bdAddress);
                        imageData = SdkHandler.GetInstance().GetBluetoothParingBarcode(PairingBarcodeType.PTBarcodeTypeCODE128, BluetoothProtocol.SSI, ScannerConfiguration.SPPBarcode, bdAddress);
                    }
                });
            }
            else
            {
                imageData = ImageHelpers.GetImage(id.Config).Result;
            }

            activity?.RunOnUiThread(() =>
            {
                if (imageData != null)
                {
                    BitmapFactory.Options opts = new BitmapFactory.Options { InMutable = true };
                    // A non-empty byte array is decoded directly, an empty array falls back to the
                    // drawable id found above, and a null array skips display entirely.
                    var bitmap = imageData.Length > 0
                        ? BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, opts)
                        : BitmapFactory.DecodeResource(r, resourceId);

                    // The view may have been disposed while the image was loading, so this is
                    // checked before the view is touched.
                    if (bitmap != null && !id.Control.IsDisposed)
                    {
                        // MaxHeight is scaled by screen density and the width keeps the bitmap's
                        // aspect ratio, e.g. MaxHeight 100 at density 2.0 on a 300x150 bitmap
                        // gives a height of 200 and a width of 400 pixels.
                        if (id.Config.MaxHeight > 0)
                        {
                            float scale = activity.Resources.DisplayMetrics.Density;

                            float aspect = (float)bitmap.Width / bitmap.Height;
                            float desiredHeight = id.Config.MaxHeight * scale;
                            float desiredWidth = desiredHeight * aspect;

                            id.Control.SetMaxHeight((int)desiredHeight);
                            id.Control.SetMaxWidth((int)desiredWidth);
                        }

                        id.Control.SetImageBitmap(bitmap);
                        id.Control.SetAdjustViewBounds(true);
                    }
                }
            });
        }
    }
}
