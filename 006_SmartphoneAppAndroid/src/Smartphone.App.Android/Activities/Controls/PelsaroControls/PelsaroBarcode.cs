/*
 * Builds the view for a barcode form control: a BarcodeControl sized from the screen width, whose
 * barcode text comes from the view model's property bag, keyed by the control's metadata property.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.Views;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.App.Android.Activities.Controls.PelsaroControls;

public class PelsaroBarcode : SimpleControlWrapper<DynamicControl, BarcodeControl>
{
    public PelsaroBarcode(DynamicControl control) : base(control)
    {
    }

    /// <summary>
    /// Width is the screen width in pixels minus ConvertToPixels(10), and height is half of that.
    /// For example, a 1080 px screen where the conversion gives 30 yields a 1050 x 525 view.
    /// </summary>
    protected override BarcodeControl CreateView(global::Android.Content.Context c)
    {
        var padding = c.Resources.DisplayMetrics.WidthPixels - c.ConvertToPixels(10);

        var view = new BarcodeControl(c)
        {
            LayoutParameters = new ViewGroup.LayoutParams(padding, padding / 2),
            ContentDescription = ControlName,
            Tag = ControlName
        };

        // If the property bag has no value under this key, the view is returned with its barcode
        // left unset.
        var propValue = ViewModel.PropertyBag[Control.MetadataProperty];
        if (propValue != null)
        {
            var value = propValue.ToString();
            // Every colon is removed and a fixed prefix is added, so a value of "12:34" becomes
            // "^FNC3B1234".
            view.Barcode = "^FNC3B" + value.Replace(":", "");
        }

        return view;
    }
}
