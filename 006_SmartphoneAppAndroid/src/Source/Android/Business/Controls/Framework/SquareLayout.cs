/*
 * LinearLayout that makes itself square after the normal measure pass. With a positive Percentage
 * the side is the measured width; otherwise it is the larger of width and height. When the size
 * had to change, the layout derives a base name from its own tag and may resize the text of a
 * labelled child to suit the new side. An empty layout drops its children.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Widget;
using Smartphone.App.Android.Business.Controls.LayoutControls;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration.Controls;
using System;
using AndroidApp = Android.App.Application;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public class SquareLayout : LinearLayout
    {
        public static string LayoutName = "squareLayout";
        private bool _isEmpty;

        public int Percentage { get; set; }

        public bool IsCustom { get; set; }

        /// <summary>
        /// JNI handle constructor that Xamarin.Android uses when it creates the managed peer for an
        /// existing Java object.
        /// </summary>
        protected SquareLayout(
            IntPtr javaReference,
            JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public SquareLayout(Context context, bool isEmpty = false)
            : base(context)
        {
            // Only this constructor can mark the layout empty; the others leave _isEmpty false.
            this._isEmpty = isEmpty;
        }

        public SquareLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public SquareLayout(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        public SquareLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            int dimension = Percentage > 0 ? this.MeasuredWidth : Math.Max(this.MeasuredWidth, this.MeasuredHeight);

            if (dimension != MeasuredWidth || dimension != MeasuredHeight)
            {
                // The tag must contain the layout name. Removing it gives the base name shared by
                // two children: the label, tagged with the base name plus ButtonLabelName, and the
                // quality label, tagged with the base name alone.
                int index = this.Tag.ToString().IndexOf(LayoutName);
                if (index >= 0)
                {
                    string name = this.Tag.ToString().Remove(index, LayoutName.Length);
                    TextView label = (this.FindViewWithTag(new Java.Lang.String(name + LayoutImageButton.ButtonLabelName)) as TextView);

                    if (Percentage > 0)
                    {
                        TextView qualityLabel = (this.FindViewWithTag(new Java.Lang.String(name)) as TextView);

                        if (qualityLabel != null)
                        {
                            float qualityTextSize = qualityLabel.TextSize;
                            float labelTextSize = 0;

                            if (label != null)
                            {
                                labelTextSize = label.TextSize;

                                if ((int)Build.VERSION.SdkInt > 27)
                                {
                                    // On SDK levels above 27, the button label is set to autosize
                                    // uniformly between 2 and 18 in steps of 1, with unit argument
                                    // 2.
                                    TextViewCompat.SetAutoSizeTextTypeUniformWithConfiguration(label, 2, 18, 1, 2);
                                }
                            }

                            // The text is resized only when both pixel text sizes together are
                            // below the side. Example: a 300 px side at density 2.0 gives 150, and
                            // a 28 px label counts as 14. The font size is then worked out from
                            // 150 minus 14 minus three times ConvertToPixels(2), in bold for
                            // custom layouts, and applied in sp.
                            if (qualityTextSize + labelTextSize < dimension)
                            {
                                float vectorSize = dimension / AndroidApp.Context.Resources.DisplayMetrics.Density;
                                float fontSizeForLabel = (float)labelTextSize / AndroidApp.Context.Resources.DisplayMetrics.Density;

                                vectorSize = FontProvider.GetAdjustedVectorFontSize(
                                    (int)(vectorSize - fontSizeForLabel - AndroidApp.Context.ConvertToPixels(2) * 3),
                                    this.IsCustom ? VectorFontStyle.Bold : VectorFontStyle.Regular);

                                qualityLabel.SetTextSize(ComplexUnitType.Sp, (int)vectorSize);
                            }
                        }
                    }
                }

                if (this._isEmpty)
                {
                    // An empty layout discards its children whenever it resizes, before reporting
                    // the square size.
                    this.RemoveAllViews();
                }

                this.SetMeasuredDimension(dimension, dimension);
            }
        }
    }
}
