/*
 * Binds a signature drawing view to a property in the form's property bag. CreateView loads the
 * stored points string into the view and picks a watermark from the first entry whose condition
 * holds and whose image loads. Converted points are written back to the bag each time the view
 * reports a change. Update only clears the drawing when the new value is not a non-empty string;
 * it never redraws other points.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using System;

using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.Core.Device.Helpers;


namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
	public class LayoutSignature : SimpleLayoutWrapper<LayoutSignatureDefinition, SignatureView>
	{
		public LayoutSignature(LayoutSignatureDefinition control, GravityFlags parentGravity, int spacing) : base(control, parentGravity, spacing)
		{
		}

		protected override SignatureView CreateView(Context c)
		{
			var definition = Control;
			var viewModel = ViewModel;
			SignatureView sig = new SignatureView(c);
			sig.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			sig.ContentDescription = ControlName;
			sig.Tag = ControlName;
			sig.WatermarkBitmap = GetWatermarkBitmap(definition, viewModel);
			// From API 17 the layout parameters are replaced with ones that add 10 start and end
			// margins, since MarginStart and MarginEnd need that level.
			if ((int)Build.VERSION.SdkInt >= 17)
			{
				sig.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
				{
					MarginStart = 10,
					MarginEnd = 10,
				};
			}

			sig.SetPadding(0, 0, 0, 0);
			var actualValue = viewModel.PropertyBag[definition.MetadataProperty];
			// The bag value must be non-null here, as ToString is called on it directly.
			sig.SetCurrentPoints(actualValue.ToString());
			sig.PointsUpdated += Sig_PointsUpdated;
			AddCleanup(() => sig.PointsUpdated -= Sig_PointsUpdated);
			return sig;

			void Sig_PointsUpdated(object sender, EventArgs args)
			{
				RunEventHandlerSafely(() =>
				{
					ViewModel.PropertyBag.UpdateBag(Control.MetadataProperty, sig.GetConvertedPoints());
				});
			}
		}

		public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
		{
			RunEventHandlerSafely(() =>
			{
				// A value that is not a string also becomes null through as, so it clears the
				// drawing too.
				if (string.IsNullOrEmpty(e.PropertyValue as string))
				{
					MainView.Clear();
				}
			});
		}

		private Bitmap GetWatermarkBitmap(LayoutSignatureDefinition control, DynamicFormViewModelShared viewModel)
		{
			Bitmap retValue = null;
			var bag = EvaluationContext.FromBag(viewModel.PropertyBag);
			foreach (var item in control.Watermarks)
			{
				// An entry with no condition always matches; one whose condition is false is
				// skipped.
				if (item.Item1 != null && !item.Item1.Evaluate(bag))
				{
					continue;
				}

				var image = item.Item2;
				if (image != null)
				{
					var menuImageProc = ImageHelpers.GetImage(image);
					// Result blocks until the image has loaded.
					var menuImage = menuImageProc.Result;
					if (menuImage != null)
					{
						// The first entry that decodes wins; if none does, the result is null and
						// no watermark is set.
						retValue = BitmapFactory.DecodeByteArray(menuImage, 0, menuImage.Length);
						break;
					}
				}
			}

			return retValue;
		}
	}
}
