/*
 * Builds a wrapping FlexboxLayout of image buttons from the definition's inner controls, skipping
 * any inner control that is not an image button definition. Each button gets a LayoutImageButton
 * wrapper: its initial visibility is evaluated from the property bag, the wrapper is registered in
 * Controls under the control's id, and then its view is created. If creation returns no view, a
 * weighted Space fills that position instead. Refresh finds a wrapper by id and reloads its button
 * from the given definition.
 */
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Flexbox;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public class LayoutButtonGrid : HostLayoutWrapper<LayoutButtonGridDefinition, FlexboxLayout>, IRefreshControlHost
    {
        public LayoutButtonGrid(LayoutButtonGridDefinition controlHost, GravityFlags parentGravity, int spacing) : 
            base(controlHost, parentGravity, spacing, ViewStates.Gone, ViewStates.Invisible)
        {
        }

        protected override FlexboxLayout CreateView(Context context)
        {
            var control = Control;

            // Takes a snapshot of the inner controls so the loop can index them.
            var buttons = control.InnerControls.ToArray();
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            var inner = new FlexboxLayout(context)
            {
                LayoutParameters = layoutParams
            };
            // Wrapping lets buttons flow onto further rows when one row is full, instead of
            // overflowing horizontally.
            inner.FlexWrap = FlexWrap.Wrap;
            var viewModel = ViewModel;
            
            var hSpacing = context.ConvertToPixels(10);

            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] is LayoutImageButtonDefinition ctrl)
                {
                    // A Spacing of 0 is replaced by 5, so buttons keep a gap; the grid's
                    // FixedWidth is passed to every button.
                    var itemLayout = new LayoutImageButton(ctrl, GravityFlags.Center, Spacing == 0 ? 5 : Spacing, fixedWidth: control.FixedWidth);
                    
                    if (ctrl.VisibilityCondition != null)
                    {
                        var visible = ctrl.VisibilityCondition.Evaluate(EvaluationContext.FromBag(viewModel.PropertyBag));
                        // Buttons without a condition keep their default visibility; a false
                        // condition gives Gone, so the button takes no room in the flex rows.
                        itemLayout.SetControlVisbilityState(viewModel.PropertyBag, visible ? ViewStates.Visible : ViewStates.Gone);
                    }

                    // The wrapper is registered by id before its view exists; Refresh depends on
                    // this id to find it later.
                    Controls.Add(IValueControlsRoot.GetId(ctrl), itemLayout);

                    var view = itemLayout.Create(context);
                    if (view != null)
                    {
                        view.ContentDescription = itemLayout.ControlName;
                        inner.AddView(view);
                    }
                    else
                    {
                        var info = new Space(context);
                        // Zero width with weight 1 makes the placeholder take leftover space, with
                        // the 10-unit pixel margin on each side.
                        var spaceParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1)
                        {
                            LeftMargin = hSpacing,
                            RightMargin = hSpacing
                        };
                        info.LayoutParameters = spaceParams;
                        inner.AddView(info);
                    }
                }
            }

            return inner;
        }
        
        public void Refresh(IValueControl c, Smartphone.Core.Business.DynamicForms.DynamicFormViewModelShared model)
        {
            // The lookup uses the definition's id, so a control not registered by CreateView
            // leaves wrapper null and the method returns.
            Controls.TryGetValue(IValueControlsRoot.GetId(c as LayoutControlDefinition), out var wrapper);

            // Only wrappers of type LayoutTextViewButton are reloaded; any other wrapper type
            // makes Refresh do nothing.
            if (wrapper is not LayoutTextViewButton view) return;

            if (c is LayoutImageButtonDefinition ctrl)
            {
                ctrl.VisibilityCondition?.Evaluate(EvaluationContext.FromBag(model.PropertyBag));
                view.ReloadButton(ctrl);
            }
        }
    }
}
