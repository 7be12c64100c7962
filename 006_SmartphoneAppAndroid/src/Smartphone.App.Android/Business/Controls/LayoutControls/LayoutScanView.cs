/*
 * Puts a live camera barcode scanner into a form as a frame that holds a ZXing surface view and an
 * overlay with an optional torch toggle. If the context is an enabled view cache and the control
 * has an id object, the frame and both views are stored under that id. Later CreateView calls
 * reuse them after detaching the frame from its old parent. Each decoded result waits on the
 * application's visible wait event, is logged when it has text, and goes to the view model as a
 * ReportScannedBarcode action. SetScannerState pauses or resumes analysis on the surface view kept
 * in _scanView.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Business.Tasks.Scanning;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget.Scanning;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using System;
using System.Linq;
using ZXing;
using ZXing.Mobile;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
	public class LayoutScanView : SimpleLayoutWrapper<LayoutScanViewDefinition, View>, IScanView
	{
		private ZXingSurfaceView _scanView;
		private SaveableZXingOverlayView _overlayView;
		/// <summary>
		/// Stored in the view cache so a reused frame also restores both field references.
		/// </summary>
		private class CachedViews
		{
			public FrameLayout Layout;
			public ZXingSurfaceView ScanView;
			public SaveableZXingOverlayView OverlayView;
		}

		public LayoutScanView(LayoutScanViewDefinition control, GravityFlags parentGravity, bool grow = false) : base(control, parentGravity, 0, grow) { }

		protected override View CreateView(Context c)
		{
			var definition = Control;
			// The cache is used only when ControlIdObject is set and the context is an IViewCache
			// with Enabled true.
			var viewCache = ControlIdObject != null && c is IViewCache vc && vc.Enabled ? vc : null;
			var cachedViews = viewCache?.Get(ControlIdObject) as CachedViews;
			FrameLayout layout;
			if (cachedViews == null)
			{
				// Create the whole scanning widget
				layout = new FrameLayout(c);

				// determine if we can get the height of preview area
				int height = 0;
				int actionBarHeight = 0;
				TypedValue tv = new TypedValue();
				// The action bar height is taken off the screen height in the percentage and
				// default cases; it stays 0 if the attribute does not resolve.
				if (ApplicationState.Instance.CurrentActivity.Theme.ResolveAttribute(Resource.Attribute.actionBarSize, tv, true))
				{
					actionBarHeight = TypedValue.ComplexToDimensionPixelSize(tv.Data, c.Resources.DisplayMetrics);
				}

				if (definition.FixedHeight > 0)
				{
					// heigth can be define in pixel or in percentage
					height = c.ConvertToPixels(definition.FixedHeight);
				}
				else if (definition.HeightPercentage > 0)
				{
					// For example, 2000 px screen, 160 px action bar and 40 percent give (2000 -
					// 160) * 0.4 = 736 px.
					height = (int)((c.Resources.DisplayMetrics.HeightPixels - actionBarHeight) * (definition.HeightPercentage / 100.0f));
				}
				else
				{
					// Half of the remaining height: 2000 - 160 gives 920 px.
					height = (c.Resources.DisplayMetrics.HeightPixels - actionBarHeight) / 2;
				}

				var options = new MobileBarcodeScanningOptions
				{
					PossibleFormats = ZXingCameraScanner.GetBarcodeFormats(definition.CustomBarcodeTypes)
				};

				layout.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, height);
				_scanView = new ZXingSurfaceView(c, options);
				//set some options and tell the scanner what to do when finished
				_scanView.StartScanning((result) =>
				{
					GetScannedBarcode(result);
				});

				_overlayView = new SaveableZXingOverlayView(c)
				{
					SaveButtonText = "",
					BottomText = "",
					TopText = ""
				};
				// The torch button shows only when a configuration manager is registered and
				// allows the scan torch.
				_overlayView.ShowTorch = ServiceRegistry.RequestService<IConfigurationManager>() != null && ServiceRegistry.RequestService<IConfigurationManager>().AllowScanTorch;
				_overlayView.ToggleTorch += (sender, args) =>
				{
					// The overlay is set to the state the torch is about to take, read before the
					// switch.
					_overlayView.TorchState = !_scanView.IsTorchOn;
					_scanView.Torch(!_scanView.IsTorchOn);
				};

				layout.AddView(_scanView);
				layout.AddView(_overlayView);
			}
			else
			{
				layout = cachedViews.Layout;
				_scanView = cachedViews.ScanView;
				_overlayView = cachedViews.OverlayView;
				// In case this is being recycled from another part of the screen, remove this view from its parent
				(layout.Parent as ViewGroup)?.RemoveView(layout);
			}

			// Only a newly built frame is added; one taken from the cache is already stored.
			if (cachedViews == null && viewCache != null)
			{
				cachedViews = new CachedViews
				{
					Layout = layout,
					ScanView = _scanView,
					OverlayView = _overlayView
				};
				viewCache.Add(ControlIdObject, cachedViews);
			}

			var permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
			// Camera permission is asserted on every CreateView, cache hits included.
			permissionProvider?.AssertPermission(Smartphone.Core.Device.PermissionCode.Camera, true);
			return layout;
		}

		private string GetScannedBarcode(ZXing.Result scanResult)
		{
			// Sit around and wait until we finish any loading before scanning
			ApplicationState.Instance.VisibleWaitEvent.WaitOne();

			// Empty text skips only the log; the action is still raised.
			if (!String.IsNullOrEmpty(scanResult.Text))
			{
				ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(Core.Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Verbose, $"raw barcode - {scanResult.Text}, barcode type - {scanResult.BarcodeFormat}");
			}

			ViewModel.ProcessEvent(new Core.Business.Configuration.Actions.DynamicFormAction
			{
				ActionSource = Core.Business.DynamicForms.ActionSource.InternalControl,
				ActionType = Core.Business.Configuration.Actions.ActionType.ReportScannedBarcode,
				Data = new Core.Device.Scanning.BarcodeData(scanResult.Text)
			});

			// Always null; the StartScanning callback ignores the return value.
			return null;
		}

		/// <summary>
		/// Requires an earlier CreateView, since _scanView is only set there.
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
	}
}
