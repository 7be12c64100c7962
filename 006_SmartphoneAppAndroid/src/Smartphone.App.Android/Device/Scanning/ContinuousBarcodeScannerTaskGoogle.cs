/*
 * Starts GoogleVisionScanActivity for continuous barcode scanning and connects its static
 * completion and cancel events to this object. The overlay and barcode types are passed through
 * static fields on the activity, so the most recent caller's values apply to every scan.
 * Cancelling raises OnCanceled and then unsubscribes, and callers can also unsubscribe with
 * UnhookScannerActivity.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Vision.Barcodes;
using Android.Views;
using Smartphone.App.Android.UI.Activities.ScanActivity;

namespace Smartphone.App.Android.Device.Scanning;

public class ContinuousBarcodeScannerTaskGoogle
{
    private readonly Context _context;
    private Func<string, BarcodeFormat, bool> _scanHandler;

    public ContinuousBarcodeScannerTaskGoogle(Context context, View overlay = null)
    {
        _context = context;
        // The overlay is stored statically on the activity when this object is constructed, so
        // creating another task replaces it for all of them.
        GoogleVisionScanActivity.Overlay = overlay;
    }

    public event EventHandler OnCanceled;

    public void ScanContinuously(List<string> customBarcodeTypes, Func<string, BarcodeFormat, bool> scanHandler)
    {
        GoogleVisionScanActivity.CustomBarcodeTypes = customBarcodeTypes;
        _scanHandler = scanHandler;
        // The events are static, so calling this again without unhooking adds a second
        // subscription, and each result is then delivered twice.
        GoogleVisionScanActivity.OnCanceled += Canceled;
        GoogleVisionScanActivity.OnScanCompleted += OnScanCompleted;
        var intent = new Intent(_context, typeof(GoogleVisionScanActivity));
        // NewTask is needed to start an activity from a Context that is not itself an Activity.
        intent.AddFlags(ActivityFlags.NewTask);
        _context.StartActivity(intent);
    }

    private void Canceled()
    {
        if (OnCanceled != null) OnCanceled(this, EventArgs.Empty);
        UnhookScannerActivity();
    }

    private bool OnScanCompleted(string result, BarcodeFormat format)
    {
        // The handler's return value is passed back to the scan activity. When no handler is set,
        // the result is false.
        return _scanHandler?.Invoke(result, format) ?? false;
    }

    public void UnhookScannerActivity()
    {
        GoogleVisionScanActivity.OnCanceled -= Canceled;
        GoogleVisionScanActivity.OnScanCompleted -= OnScanCompleted;
    }
}
