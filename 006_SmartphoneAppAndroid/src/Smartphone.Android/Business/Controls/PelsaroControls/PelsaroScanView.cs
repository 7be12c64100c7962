/*
 * Embeds a ZXing camera view with an overlay in a FrameLayout sized from the control's fixed
 * height, its percentage of the screen, or half the screen. When the context offers an enabled
 * IViewCache, the layout, scanner and overlay are stored under the control id and reused on later
 * creations, so the camera surface is not rebuilt. Each decoded barcode waits on the application's
 * VisibleWaitEvent and is then sent to the view model as an OnScan action. SetScannerState pauses
 * or resumes analysis on the scanner that CreateView set up.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using ZXing;
using ZXing.Common;
using ZXing.Mobile;
using Android.Util;
using System;
using Smartphone.Core.Business;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Business.Tasks.Scanning;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget.Scanning;

using AlertDialog = Android.App.AlertDialog;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
	public class PelsaroScanView : SimpleControlWrapper<DynamicScanViewControl, FrameLayout>, IScanView
	{
	    private ZXingSurfaceView _scanView;
	    private SaveableZXingOverlayView _overlayView;

		public PelsaroScanView(DynamicScanViewControl control) : base(control)
		{
		}

	    protected override FrameLayout CreateView(Context c)
		{
	        var control = Control;

	        FrameLayout layout;
            var id = ControlIdObject;
	        // The cache is used only when there is a control id and the context is an IViewCache
	        // with caching enabled; otherwise the views are rebuilt on every call.
	        var cache = id != null && c is IViewCache viewCache && viewCache.Enabled ? viewCache : null;
	        var cachedView = cache?.Get(id) as CachedViews;

			if (cachedView == null)
	        {
			    layout = new FrameLayout(c);

                var height = 0;
                var tabHeight = 0;
                var tv = new TypedValue();

                // tabHeight is the action bar height in pixels, or 0 if the theme does not resolve
                // it.
                if (ApplicationState.Instance.CurrentActivity.Theme.ResolveAttribute(Resource.Attribute.actionBarSize, tv,
                    true))
                {
                    tabHeight = TypedValue.ComplexToDimensionPixelSize(tv.Data, c.Resources.DisplayMetrics);
                }

                // FixedHeight takes priority over HeightPercentage, and both must be positive to
                // apply.
                if (control.FixedHeight > 0)
			    {
			        height = c.ConvertToPixels(control.FixedHeight);
			    }
                else if (control.HeightPercentage > 0)
				{
					// Example: a 1920 px screen with a 168 px action bar at 40 percent gives (1920
					// - 168) * 0.4 = 700.8, truncated to 700.
					height = (int)((c.Resources.DisplayMetrics.HeightPixels - tabHeight) * (control.HeightPercentage / 100f));
				}
				else
				{
				    // Default height is half the screen height below the action bar.
				    height = (c.Resources.DisplayMetrics.HeightPixels - tabHeight) / 2;
				}

                var opts = new MobileBarcodeScanningOptions
                {
                    PossibleFormats = ZXingCameraScanner.GetBarcodeFormats(control.CustomBarcodeTypes)
                };

                layout.LayoutParameters = new FrameLayout.LayoutParams(-1, height);

			    _scanView = new ZXingSurfaceView(c, opts);
				// Scanning starts as soon as the view is built, and every result goes to
				// GetScannedBarcode.
				_scanView.StartScanning(r => GetScannedBarcode(r));

				_overlayView = new SaveableZXingOverlayView(c)
				{
					SaveButtonText = "",
					BottomText = "",
					TopText = ""
				};
				// The torch button appears only when a configuration manager is registered and it
				// allows the scan torch.
				_overlayView.ShowTorch = ServiceRegistry.RequestService<IConfigurationManager>() != null &&
				                         ServiceRegistry.RequestService<IConfigurationManager>().AllowScanTorch;
                _overlayView.ToggleTorch += (sender, args) =>
				{
			        // The overlay gets the new torch state before the torch itself is switched, so
			        // the overlay and camera stay in step.
			        _overlayView.TorchState = !_scanView.IsTorchOn;
					_scanView.Torch(!_scanView.IsTorchOn);
                };

                layout.AddView(_scanView);
                layout.AddView(_overlayView);
            }
			else
			{
				// A reused layout is detached from its old parent first, because an Android view
				// can have only one parent.
				layout = cachedView.Layout;
			    _scanView = cachedView.ScanView;
			    _overlayView = cachedView.OverlayView;
			    (layout.Parent as ViewGroup)?.RemoveView(layout);
			}

            // Only freshly built views are cached, so one entry per control id is added.
            if (cachedView == null && cache != null)
			{
				cachedView = new CachedViews
				{
					Layout = layout,
					ScanView = _scanView,
					OverlayView = _overlayView
				};
				cache.Add(id, cachedView);
			}

			var permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
			// The scan permission is checked on every creation, including when cached views are
			// reused.
			permissionProvider?.AssertPermission(Core.Device.PermissionCode.ScanPermission, true);

			return layout;
		}

        private string GetScannedBarcode(ZXing.Result scanResult)
		{
			// Blocks the scanner's callback thread until VisibleWaitEvent is signalled.
			ApplicationState.Instance.VisibleWaitEvent.WaitOne();
			if (!string.IsNullOrEmpty(scanResult.Text))
			{
				var logger = ServiceRegistry.RequestService<ILoggingHandler>();
				logger?.LogMessage(LoggingLevel.Debug, $"raw barcode - {scanResult.Text}, barcode type - {scanResult.BarcodeFormat}");
			}

			// The OnScan action is raised even when the text is empty; only the logging is skipped
			// in that case.
			ViewModel.ProcessEvent(new Core.Business.Configuration.Actions.DynamicFormAction
			{
				ActionSource = Core.Business.DynamicForms.ActionSource.PrimaryView,
				ActionType = Core.Business.Configuration.Actions.ActionType.OnScan,
				Data = new BarcodeData(scanResult.Text)
			}, null);

			return null;
		}

	    /// <summary>
	    /// _scanView is assigned in CreateView, so this must be called after the view has been
	    /// created.
	    /// </summary>
	    public void SetScannerState(bool enabled)
	    {
	        if (enabled)
	        {
	            _scanView.ResumeAnalysis();
	        }
	        else
	        {
	            _scanView.PauseAnalysis();
	        }
	    }

	    /// <summary>
	    /// Keeps the layout together with its scanner and overlay, so a cache hit can restore all
	    /// three fields.
	    /// </summary>
	    private class CachedViews
        {
            public FrameLayout Layout;
            public ZXingSurfaceView ScanView;
            public SaveableZXingOverlayView OverlayView;
        }
    }
}
