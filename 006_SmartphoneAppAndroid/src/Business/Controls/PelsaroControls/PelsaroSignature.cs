/*
 * Builds a signature pad bound to one property of the view model's property bag. The pad starts
 * from the stored point string, and each time its points change the converted points are written
 * back to the bag. A watermark image may be drawn under it when the signature control's condition
 * allows. Update only clears the pad when the property becomes null or empty; other values are not
 * redrawn.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Helpers;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroSignature : SimpleControlWrapper<DynamicControl, SignatureView>
    {
        public PelsaroSignature(DynamicControl control) : base(control)
        { }

        protected override SignatureView CreateView(Context c)
        {
            var control = Control;
            var viewModel = ViewModel;
            var sig = new SignatureView(c)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                ContentDescription = ControlName,
                Tag = ControlName,    
                WatermarkBitmap = GetWatermarkBitmap(control as DynamicSignatureControl, viewModel),
            };

            // On API 17 and later the layout parameters are replaced by ones with start and end
            // margins of 10.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBeanMr1)
            {
                sig.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                {
                    MarginStart = 10,
                    MarginEnd = 10
                };
            }

            sig.SetPadding(0,0,0,0);

            var value = viewModel.PropertyBag[control.MetadataProperty];
            
            // The stored value is passed to the pad as its string form, so the pad restores the
            // previously saved points.
            sig.SetCurrentPoints(value.ToString());

            void PointsUpdatedListener(object sender, System.EventArgs args)
            {

                // The bag receives the pad's converted points, not the raw ones, through
                // RunEventHandlerSafely.
                RunEventHandlerSafely(
                    () => { ViewModel.PropertyBag.UpdateBag(Control.MetadataProperty, sig.GetConvertedPoints()); });
            }
            
            sig.PointsUpdated += PointsUpdatedListener;
            AddCleanup(() => sig.PointsUpdated -= PointsUpdatedListener);
            
            return sig;
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                if (string.IsNullOrEmpty(e.PropertyValue as string))
                {
                    // Only an empty or non-string value clears the pad, for example when the form
                    // resets the field.
                    MainView.Clear();
                }
            });
        }

        /// <summary>
        /// Returns null when the control is not a DynamicSignatureControl, when its watermark
        /// condition evaluates false against the current bag, when there is no watermark, or when
        /// no image bytes come back. A missing condition means the watermark is shown. The image is
        /// loaded by blocking on the task's Result.
        /// </summary>
        private Bitmap GetWatermarkBitmap(DynamicSignatureControl control, DynamicFormViewModelShared viewModel)
        {
            Bitmap bitmap = null;

            if (control?.WatermarkCondition != null
                && !control.WatermarkCondition.Evaluate(EvaluationContext.FromBag(viewModel.PropertyBag)))
            {
                return null;
            }

            var imageControl = control?.Watermark;
            if (imageControl != null)
            {
                var imageBytes = ImageHelpers.GetImage(imageControl).Result;
                    
                if (imageBytes != null)
                {
                    bitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            return bitmap;
        }
    }
}
