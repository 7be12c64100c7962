/*
 * Binds a SeekBar to an integer in the view model's property bag. The bar's maximum comes from the
 * control, and its thumb, background and progress drawables are built with theme colors. Moving
 * the bar writes the progress to the bag. Update moves the bar when the bag value changes and
 * parses as an integer.
 */
using System;

using Android.Content;
using Android.Widget;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Color = Android.Graphics.Color;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroSlider : SimpleControlWrapper<DynamicSliderControl, SeekBar>
    {
        public PelsaroSlider(DynamicSliderControl control) : base(control)
        { }

        protected override SeekBar CreateView(Context c)
        {
            var control = Control;
            var sb = new SeekBar(c)
            {
                Max = control.Maximum,
                ContentDescription = ControlName,
            };

            // The thumb drawable is chosen per state: a negated attribute matches when that state
            // is off, so the inactive image is used while the bar is disabled. The default image
            // gets the theme highlight, which the background below does not.
            var thumb = new DrawableBuilder(c)
                .Map(Resource.Drawable.bb_seekbar_thumb_inactive, -global::Android.Resource.Attribute.StateEnabled)
                .Map(Resource.Drawable.bb_seekbar_thumb_active, global::Android.Resource.Attribute.StatePressed)
                .Map(Resource.Drawable.bb_seekbar_thumb_pressed, global::Android.Resource.Attribute.StateSelected)
                .Default(Resource.Drawable.bb_seekbar_thumb_default, ThemeProvider.Highlight)
                .Build();

            sb.SetThumb(thumb);

            sb.Background = new DrawableBuilder(c)
                .Default(Resource.Drawable.bb_seekbar_background, null)
                .Build();

            sb.ProgressDrawable = new DrawableBuilder(c)
                .Default(Resource.Drawable.bb_seekbar_progress, ThemeProvider.Highlight)
                .Build();

            // SeekBar raises ProgressChanged for programmatic changes as well as user drags, so a
            // progress set in Update is also written back to the bag.
            void ProgressChangedListener(object sender, SeekBar.ProgressChangedEventArgs e)
            {
                ViewModel.PropertyBag.UpdateBag(ControlName, Control.MetadataProperty, e.Progress);
            }

            sb.ProgressChanged += ProgressChangedListener;
            AddCleanup(() => sb.ProgressChanged -= ProgressChangedListener);

            return sb;
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                // A value such as "42" moves the bar to 42, while "4.5" fails to parse and leaves
                // it unchanged. SeekBar limits the progress to the range 0 to Max.
                if (int.TryParse(e.PropertyValue.ToString(), out var intValue))
                {
                    MainView.Progress = intValue;   
                }
            });
        }
    }
}
