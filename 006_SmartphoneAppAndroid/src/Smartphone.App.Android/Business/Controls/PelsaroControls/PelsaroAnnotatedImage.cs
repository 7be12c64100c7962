/*
 * Wraps an annotated-image control. It builds an AnnotatedImageView seeded with annotations
 * already stored in the property bag and loads the background image asynchronously. When the view
 * raises Complete, it asks the user to confirm before writing the annotations back and leaving the
 * page. Annotation points are stored as percentages of the image width and height rather than as
 * pixels.
 */
using Android.Graphics;
using Android.Views;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Widget;
using Smartphone.App.Android.UI.Activities;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Helpers;
using Smartphone.Core.Framework;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.ImageAnnotation;
using Smartphone.App.Android.UI.Widget;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroAnnotatedImage : SimpleControlWrapper<DynamicAnnotatedImageControl, AnnotatedImageView>
    {
        public PelsaroAnnotatedImage(DynamicAnnotatedImageControl control)
            : base(control)
        {
        }

        protected override AnnotatedImageView CreateView(global::Android.Content.Context c)
        {
            var ctl = Control;
            JArray annotations = null;
            // Existing annotations are used only when the metadata property holds a JArray; any
            // other value starts the view empty.
            if (ctl != null && !string.IsNullOrEmpty(ctl.MetadataProperty))
            {
                if (ViewModel?.PropertyBag[ctl.MetadataProperty] is JArray annotationArrayProperty)
                {
                    annotations = annotationArrayProperty;
                }
            }

            var imageView = new AnnotatedImageView(c, annotations)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                SupportedAnnotations = ctl?.SupportedAnnotations ?? AnnotationType.None
            };

            // CleanUp removes this handler, so the view stops calling back into this wrapper.
            imageView.Complete += SaveImage;
            AddCleanup(() =>
            {
                imageView.Complete -= SaveImage;
            });

            // The image is loaded only when the context is MainActivity; otherwise the view gets
            // no watermark.
            if (c is MainActivity mainActivity)
            {
                mainActivity.RunOnUiThread(async () =>
                {
                    await LoadImage(imageView, ctl);
                });
            }

            return imageView;
        }

        private async Task<Bitmap> LoadImage(AnnotatedImageView imageView, DynamicAnnotatedImageControl ctl)
        {
            var imageData = await ImageHelpers.GetImage(ctl.ImageSource);
            Bitmap bitmap = null;
            // A null result from GetImage leaves WatermarkBitmap set to null.
            if (imageData != null)
            {
                bitmap = global::Android.Graphics.BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            }

            imageView.WatermarkBitmap = bitmap;
            imageView.Invalidate();
            return bitmap;
        }

        /// <summary>
        /// Declared async void because it is an event handler. It forwards the annotation data and
        /// the image size to Save.
        /// </summary>
        private async void SaveImage(object sender, AnnotatedEventArgs e)
        {
            await Save(e.ImageAnnotations, e.ImageHeight, e.ImageWidth);
        }

        private async Task Save(List<ImageAnnotation> imageAnnotations, int imageHeight, int imageWidth)
        {
            var ctl = Control;
            var vm = ViewModel;
            if (ctl == null || vm == null)
            {
                return;
            }

            var result = await ServiceRegistry.RequestService<INotificationService>()
                .ShowMessage(DynamicControlHelpers.CurrentMessage(AppMessages.ConfirmAnnotatedImageSaveMessage));
            // Any result other than OK leaves the property bag and the page untouched.
            if (result == NotificationResult.OK)
            {
                // Without a metadata property the annotations are not stored, but the page is
                // still submitted and left.
                if (!string.IsNullOrEmpty(ctl.MetadataProperty))
                {
                    var annotations = GetAnnotations(imageAnnotations, imageHeight, imageWidth);
                    vm.PropertyBag.UpdateBag(ctl.MetadataProperty, annotations);
                }

                // The page is marked submitted before MoveBack is awaited.
                vm.CurrentProcess.CurrentPage.Submitted = true;
                await vm.MoveBack();
            }
        }

        private JToken GetAnnotations(List<ImageAnnotation> imageAnnotations, int imageHeight, int imageWidth)
        {
            var annotations = new JArray();
            foreach (var currAnnotation in imageAnnotations)
            {
                var annotationData = new JObject();
                // Coordinates become percentages rounded to two decimals. For example, an X of
                // 150.0 in a 600-wide image gives 25.00. The round trip through a string and
                // float.Parse is what does the rounding.
                var x = ((currAnnotation.Point.X / imageWidth) * 100).ToString("0.00");
                var y = ((currAnnotation.Point.Y / imageHeight) * 100).ToString("0.00");
                JToken selectedPoint = JToken.FromObject(new System.Drawing.PointF(float.Parse(x), float.Parse(y)));
                annotationData["Location"] = selectedPoint;
                // Each annotation adds its own fields next to Location.
                currAnnotation.Serialize(annotationData);
                annotations.Add(annotationData);
            }

            return annotations;
        }
    }
}
