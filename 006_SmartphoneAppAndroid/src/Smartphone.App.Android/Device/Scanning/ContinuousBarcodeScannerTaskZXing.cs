/*
 * Starts ZxingActivity in continuous mode and passes results to a caller-supplied handler through
 * the activity's static handler hooks. The overlay, options and continuous flag are stored in
 * static fields before the activity starts, so they apply to the next scan session. Cancellation
 * can be requested with Cancel, and when it arrives, OnCanceled is raised and the hooks are
 * removed.
 */
using System;
using Android.Content;
using Android.Views;
using ZXing;
using ZXing.Mobile;

namespace Smartphone.App.Android.Device.Scanning;

public class ContinuousBarcodeScannerTaskZXing
{
    private readonly Context _context;
    private Action<Result> _scanHandler;

    public ContinuousBarcodeScannerTaskZXing(Context context)
    {
        _context = context;
    }
    public View CustomOverlay { get; set; }

    public bool IsTorchOn { get; set; }

    public event EventHandler OnCanceled;

    public void ScanContinuously(MobileBarcodeScanningOptions options, Action<Result> scanHandler)
    {
        _scanHandler = scanHandler;
        var scanner = new Intent(_context, typeof(ZxingActivity));
        scanner.AddFlags(ActivityFlags.NewTask);
        // When no CustomOverlay is set, a default ZxingOverlayView is supplied, but
        // UseCustomOverlayView stays false.
        ZxingActivity.UseCustomOverlayView = CustomOverlay != null;
        ZxingActivity.CustomOverlayView = CustomOverlay ?? new ZxingOverlayView(_context);
        ZxingActivity.ScanningOptions = options;
        ZxingActivity.ScanContinuously = true;
        // These are static hooks, so they stay attached after the scan ends unless Canceled runs
        // or UnhookScannerActivity is called.
        ZxingActivity.CanceledHandler += Canceled;
        ZxingActivity.ScanCompletedHandler += OnScanCompleted;
        _context.StartActivity(scanner);
    }

    private void Canceled()
    {
        if (OnCanceled != null) OnCanceled(this, EventArgs.Empty);
        UnhookScannerActivity();
    }

    private void OnScanCompleted(Result result)
    {
        if (_scanHandler != null) _scanHandler(result);
    }

    public void Cancel()
    {
        // Only asks the activity to cancel. OnCanceled and the unhooking follow later, if the
        // activity calls the canceled handler.
        ZxingActivity.RequestCancel();
    }

    public void UnhookScannerActivity()
    {
        ZxingActivity.CanceledHandler -= Canceled;
        ZxingActivity.ScanCompletedHandler -= OnScanCompleted;
    }

    public void ToggleTorch()
    {
        // IsTorchOn is a local record of requests and is not read back from the camera, so it can
        // drift if the torch state changes elsewhere.
        IsTorchOn = !IsTorchOn;
        ZxingActivity.RequestTorch(IsTorchOn);
    }
}
