/*
 * Shows a full-screen signature pad bound to one property of the form's view model. CreateView
 * restores any saved points from the property bag, writes converted points back on every change,
 * and records which process was current when the view was built. When the signature completes, the
 * custom action named by the control is queued on the thread pool, but only if the view model is
 * still on that recorded process. A watermark is drawn only when the control is a
 * DynamicSignatureControl whose condition, if any, evaluates true.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;

using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Device.Helpers;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    using System.Threading;

    public class PelsaroFullScreenSignature
        : SimpleControlWrapper<DynamicControl, SignatureViewFull>
	{
		/// <summary>
		/// Process id captured in CreateView; SignatureOnCompleted compares it with the view
		/// model's current process to drop completions that arrive after the form has moved to
		/// another process.
		/// </summary>
		private string _currentProcess;
	    private string _customActionName;
		

		public PelsaroFullScreenSignature(DynamicFullScreenSignatureControl control) : base(control)
		{
		    _customActionName = control.CustomActionName;
        }

		protected override SignatureViewFull CreateView(Context c)
		{
			var control = Control;
			var viewModel = ViewModel;

			_currentProcess = viewModel.CurrentProcess?.ProcessId;

            var evalContext = Core.Business.DynamicForms.EvaluationContext.Default();

		    // The casts to DynamicFullScreenSignatureControl throw if Control is any other type;
		    // TextSize falls back to 24 when FontSize is null.
		    var sig = new SignatureViewFull(c)
		    {
		        LayoutParameters = new LinearLayout.LayoutParams(-1, -1),
		        ContentDescription = ControlName,
		        Tag = ControlName,
		        WatermarkBitmap = GetWatermarkBitmap(control as DynamicSignatureControl, viewModel),
		        DisplayText = ((DynamicFullScreenSignatureControl) control).HelperTextGenerator?.GetValue(evalContext) as string,
		        TextSize  = ((DynamicFullScreenSignatureControl) control).FontSize ?? 24,
            };

            // On API 17 and up the layout is replaced by one with 10-unit start and end margins;
            // both versions match the parent in width and height.
            if ((int)Build.VERSION.SdkInt >= 17)
            {
                sig.LayoutParameters = new LinearLayout.LayoutParams(-1, -1)
                {
                    MarginStart = 10,
                    MarginEnd = 10
                };
            }

            sig.SetPadding(0, 0, 0, 0);

			if (control?.MetadataProperty != null)
			{
				// A non-null stored value is restored through its string form, so the pad reopens
				// with the previous signature.
				var curVal = viewModel?.PropertyBag[control.MetadataProperty];
				if (curVal != null) { sig.SetCurrentPoints(curVal.ToString()); }
			}

			sig.PointsUpdated += (sender, args) =>
			{
			    // Control is re-read on each update, so once it is null the change is not written
			    // to the bag.
			    var curr = Control;
			    if (curr != null)
			    {
			        ViewModel?.PropertyBag?.UpdateBag(curr.MetadataProperty, sig.GetConvertedPoints());
			    }
			};

		    sig.Complete += SignatureOnCompleted;

            return sig;
		}

		private void SignatureOnCompleted(object o, EventArgs eventArgs)
		{
			var proc = ViewModel?.CurrentProcess;
		    // Example: the view is built under process "A" and the view model then moves to "B";
		    // the ids differ, so the action is logged and skipped.
		    if (_currentProcess != proc?.ProcessId)
		    {
		        ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Debug,
		            "ignoring Signature complete. current process " +
		            _currentProcess + " is already moved on to " + proc?.ProcessId);
		        return;
		    }

		    // ProcessEvent runs on a pool thread rather than the thread that raised Complete, and
		    // it passes null as its second argument.
		    ThreadPool.QueueUserWorkItem(ob =>
		        ViewModel?.ProcessEvent(new DynamicFormAction(_customActionName) {ActionSource = Core.Business.DynamicForms.ActionSource.PrimaryView},
		            null));
        }

		public override void Update(PropertyBagChangedEventArgs e, Core.Business.DynamicForms.DynamicFormViewModelShared viewModel)
		{
			RunEventHandlerSafely(() =>
			{
				// `as string` yields null for non-string values too, so any null, empty or
				// non-string value clears the pad.
				if (string.IsNullOrEmpty(e.PropertyValue as string))
				{
					MainView.Clear();
				}
			});
		}

		private Bitmap GetWatermarkBitmap(DynamicSignatureControl control, Core.Business.DynamicForms.DynamicFormViewModelShared viewModel)
		{
			Bitmap image = null;

		    // viewModel.PropertyBag is read without a null check, so viewModel must be non-null
		    // here.
		    var evalContext = Core.Business.DynamicForms.EvaluationContext.FromBag(viewModel.PropertyBag);
			if (control?.WatermarkCondition != null)
			{
				if (!control.WatermarkCondition.Evaluate(evalContext))
				{
				    return null;
				}
			}

            // `.Result` blocks the calling thread until the watermark image task finishes.
            var imageBinary = control?.Watermark != null ? control.Watermark.GetImage().Result : null;

			if (imageBinary != null)
			{
				// Android's DecodeByteArray returns null for bytes it cannot decode, and then no
				// watermark is shown.
				image = BitmapFactory.DecodeByteArray(imageBinary, 0, imageBinary.Length);
			}

			return image;
		}
	}
}
