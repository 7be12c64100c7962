/*
 * Stacks the controls produced by ControlFactory for each inner control in a vertical
 * LinearLayout, registering every wrapper in Controls. The panel wraps its content in height
 * unless a child matches its parent in height, in which case the panel fills its parent too.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.App.Android.Business.Controls.Framework;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
	public class PelsaroStackpanel : HostControlWrapper<DynamicStackPanel, LinearLayout>
	{
		public PelsaroStackpanel(DynamicStackPanel controlHost) : base(controlHost, ViewStates.Gone, ViewStates.Gone)
		{
		}

		protected override LinearLayout CreateView(Context context)
		{
			var control = Control;
			var viewModel = ViewModel;

			var viewGroup = new LinearLayout(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(-1, -2),
				Tag = control.ControlName,
				Orientation = global::Android.Widget.Orientation.Vertical
			};


			// track whether or not we need a high layout

			var hasHighInitialLayout = false;

			foreach (var ivc in control.InnerControls)
			{
				foreach (var controlWrapper in ControlFactory.Create(context, ivc as DynamicControl, viewModel))
				{
					// A fresh object is used as each key, so keys never collide and every wrapper
					// is kept.
					Controls.Add(new object(), controlWrapper);
					var view = controlWrapper.Create(context);
					viewGroup.AddView(view);
					// Example: children with heights wrap_content and match_parent set the flag,
					// so the panel is switched to match_parent as well.
					hasHighInitialLayout |= view.LayoutParameters.Height == ViewGroup.LayoutParams.MatchParent;
				}
			}

			if (hasHighInitialLayout)
			{
				viewGroup.LayoutParameters = new LinearLayout.LayoutParams(-1, -1);
			}

			return viewGroup;
		}
	}
}
