/*
 * Builds the Android view for a label definition and keeps its text and colour in step with the
 * form's property bag. CreateView produces a bare TextView, a TextView inside a horizontal
 * LinearLayout, or a RelativeLayout holding the TextView plus a status indicator. When the context
 * is an enabled IViewCache and the control has an id, the views are stored under that id and
 * reused by later CreateView calls. Text comes from the metadata property, looked up first in the
 * property bag and then in the host object, or otherwise from the definition's static text.
 * CreateView must run before Update, because it creates the handler that Update posts through.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using View = Android.Views.View;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public class LayoutLabel : SimpleLayoutWrapper<LayoutLabelDefinition, View>, ILayoutRefreshable, IFontControl
    {
        /// <summary>
        /// Stored in the view cache under the control id, so a later CreateView for the same id
        /// reattaches these views instead of building new ones.
        /// </summary>
        private class CachedViews
        {
            public LinearLayout Layout;
            public TextView LabelHeader;
            public TextView LabelMain;
        }

        /// <summary>
        /// Created in CreateView with the default constructor, so posted work runs on the looper of
        /// the thread that built the view.
        /// </summary>
        private global::Android.OS.Handler _handler;
        private Orientation _parentOrientation;
        public TextView LabelMain => _labelMain;

        /// <summary>
        /// Captured from the definition when the view is created, not when the value changes.
        /// </summary>
        private string _metaDataProperty;
        public string MetaDataProperty => _metaDataProperty;

        public View LabelView => MainView;

        /// <summary>
        /// When true, no click handler is attached to the label.
        /// </summary>
        private bool _ignoreTapAction;
        private TextView _labelMain;

        /// <summary>
        /// The parent orientation is kept only to decide later whether the label needs a wrapping
        /// LinearLayout.
        /// </summary>
        public LayoutLabel(LayoutLabelDefinition control, GravityFlags parentGravity, Orientation parentOrientation, int spacing, bool grow, bool ignoreAction = false) : base(control, parentGravity, spacing, grow)
        {
            _parentOrientation = parentOrientation;
            _ignoreTapAction = ignoreAction;
        }

        protected override View CreateView(Context c)
        {
            _handler = new global::Android.OS.Handler();
            var ctl = Control;
            var vm = ViewModel;
            _metaDataProperty = ctl.MetadataProperty;
            var controlId = ControlIdObject;

            // A cache is used only when the control id is non-null and the context is an
            // IViewCache with Enabled true; otherwise every call builds fresh views.
            var cache = controlId != null ? (c as IViewCache)?.Enabled == true ? c as IViewCache : null : null;
            LinearLayout layout = null;
            CachedViews cachedViews = cache?.Get(controlId) as CachedViews;
            if (cachedViews == null)
            {
                if (ctl != null)
                {
                    _labelMain = new TextView(c)
                    {
                        Tag = (Java.Lang.String)ctl.ControlName,
                        ContentDescription = ctl.ControlName,
                        TextDirection = TextDirection.Locale
                    };
                    // A missing FontSize becomes 0 before adjustment. The vector-font adjustment
                    // is used whenever a VectorFontStyle is set.
                    _labelMain.SetTextSize(ComplexUnitType.Sp, ctl.VectorFontStyle == null ? FontProvider.GetAdjustedFontSize(ctl.FontSize.GetValueOrDefault()) : FontProvider.GetAdjustedVectorFontSize(ctl.FontSize.GetValueOrDefault(), ctl.VectorFontStyle.GetValueOrDefault()));
                    SetLabelStyle(vm, ctl);
                    // Must come after the TextView is created, because it sets the TextView's
                    // gravity and layout parameters.
                    AdjustAlignment(c, ctl, ctl.VectorFontStyle != null);

                    // Wraps the label when it grows inside a vertical parent, or on API level 23
                    // (M) and below when it grows and is centre-aligned. Example: Grow true,
                    // horizontal parent, API 26, centre alignment gives no wrapper.
                    if ((Grow && _parentOrientation == Orientation.Vertical) || ((int) Build.VERSION.SdkInt <= (int) BuildVersionCodes.M && Grow && ctl.Alignment == LayoutAlignment.Center))
                    {
                        layout = new LinearLayout(c)
                        {
                            LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                            Orientation = Orientation.Horizontal,

                            Tag = (Java.Lang.String)(ctl.ControlName + "CtlGrowOuter"),
                            TransitionName = (ctl.ControlName + "CtlGrowOuter")
                        };
                    }
                    // A tap raises HandleMetadataClick with the control name only while a process
                    // is running and the label shows text, so taps on empty labels do nothing.
                    if (!_ignoreTapAction)
                    {
                        _labelMain.Click += (sender, args) =>
                        {
                            if (vm?.CurrentProcess != null && !string.IsNullOrEmpty(_labelMain.Text))
                            {
                                vm.ProcessEvent(new DynamicFormAction(ActionType.HandleMetadataClick)
                                {
                                    ActionSource = ActionSource.User,
                                    Identifier = ctl.ControlName
                                });
                            }
                        };
                    }
                }
            }
            else
            {
                // Cached views may still sit in a previous parent. An Android view can have only
                // one parent, so they are detached here before being added again below.
                layout = cachedViews.Layout;
                _labelMain = cachedViews.LabelMain;
                if (layout != null)
                {
                    (layout.Parent as ViewGroup)?.RemoveView(layout);
                    (_labelMain.Parent as ViewGroup)?.RemoveView(_labelMain);
                }
                else
                {
                    (_labelMain.Parent as ViewGroup)?.RemoveView(_labelMain);
                }
            }
            // Style is applied again on both the new and the cached path, so colours reflect the
            // current property bag even for reused views.
            if (ctl != null)
            {
                SetLabelStyle(vm, ctl);
                var metadata = ctl.Metadata;
                // Resolution order: the metadata-formatted bag value, then the raw bag value's
                // ToString, then the host object's value. If none exists, the text is left
                // unchanged, so a reused view keeps its old text.
                if (!string.IsNullOrEmpty(ctl.MetadataProperty))
                {
                    var value = metadata != null ? vm.PropertyBag?[ctl.MetadataProperty] : null;
                    if (value != null)
                    {
                        _labelMain.Text = metadata.FormatValue(value);
                    }
                    else if (vm.PropertyBag?[ctl.MetadataProperty] != null)
                    {
                        _labelMain.Text = vm.PropertyBag[ctl.MetadataProperty].ToString();
                    }
                    else if (HostObject?[ctl.MetadataProperty] != null)
                    {
                        _labelMain.Text = HostObject[ctl.MetadataProperty].ToString();
                    }
                }
                else
                {
                    _labelMain.Text = ctl.Text;
                }
            }

            // Only freshly built views are cached. The layout entry may be null, and the indicator
            // wrapper below is not cached, so it is rebuilt on every call.
            if (cachedViews == null && cache != null)
            {
                cachedViews = new CachedViews()
                {
                    Layout = layout,
                    LabelMain = _labelMain
                };
                cache.Add(controlId, cachedViews);
            }

            // With indicator colours, the label goes straight into a new RelativeLayout next to a
            // status view. The indicator's colour is evaluated from the current property bag.
            if (ctl.IndicatorColors != null)
            {
                var indicator = UIHelper.CreateStatusView(c, Color.ParseColor(ctl.GetIndicatorColor(vm?.PropertyBag)), null);
                var indicatorLayoutParams = (RelativeLayout.LayoutParams)indicator.LayoutParameters;
                // Insets and top alignment are applied only when the status view already carries
                // RelativeLayout parameters.
                if (indicatorLayoutParams != null)
                {
                    indicatorLayoutParams.LeftMargin = ctl.IndicatorInsetX;
                    indicatorLayoutParams.TopMargin = ctl.IndicatorInsetY;
                    indicatorLayoutParams.AddRule(LayoutRules.AlignParentTop);
                }
                indicator.LayoutParameters = indicatorLayoutParams;

                var relativeLayout = new RelativeLayout(c);
                var layoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
                relativeLayout.LayoutParameters = layoutParams;
                relativeLayout.Alpha = 1.0f;

                relativeLayout.AddView(_labelMain);
                relativeLayout.AddView(indicator);
                return relativeLayout;
            }

            if (layout != null)
            {
                layout.AddView(_labelMain);
                return layout;
            }

            return _labelMain;
        }

        /// <summary>
        /// The work is delayed by 100 ms on the handler's thread and wrapped by
        /// RunEventHandlerSafely.
        /// </summary>
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModelDoNotCapture)
        {
        // make sure we update the control after the UI is complete. Some change requests might happen too fast and not update the UI
            _handler.PostDelayed(() =>
            {
                RunEventHandlerSafely(() =>
                {


                    var control = Control;
                    var vm = ViewModel;
                    // Nothing happens if the event, definition or view model is missing, or if
                    // CreateView has not produced the label yet.
                    if (e == null || control == null || vm == null || _labelMain == null)
                    {
                        return;
                    }

                    var metadata = control.Metadata;
                    // The text is cleared first, so if no source below yields a value the label
                    // shows nothing.
                    _labelMain.Text = string.Empty;
                    if (!string.IsNullOrEmpty(control.MetadataProperty))
                    {
                        // The formatted path is taken only when the change event carries a
                        // non-null value. Otherwise the raw bag value's ToString is used.
                        var value = e.PropertyValue != null && metadata != null ? vm.PropertyBag?[control.MetadataProperty] : null;
                        if (value != null)
                        {
                            _labelMain.Text = metadata.FormatValue(value);
                        }
                        else if (vm.PropertyBag?[control.MetadataProperty] != null)
                        {
                            _labelMain.Text = vm.PropertyBag[control.MetadataProperty].ToString();
                        }
                        else if (HostObject?[control.MetadataProperty] != null)
                        {
                            _labelMain.Text = HostObject[control.MetadataProperty].ToString();
                        }
                    }
                    // Only the foreground colour is re-evaluated here, and the context is built
                    // from the bag alone, without pushing the host object.
                    var context = EvaluationContext.FromBag(vm.PropertyBag);
                    var foreColor = control.GetForeColor(context);
                    if (!string.IsNullOrEmpty(foreColor))
                    {
                        var color = Color.ParseColor(foreColor);
                        _labelMain.SetTextColor(color);
                    }
                });
            }, 100);
        }

        /// <summary>
        /// Layout parameters are chosen in this order: explicit constraints, then fill both
        /// dimensions in a centred parent, then width 0 with weight 1 when growing (sharing the
        /// leftover space in a LinearLayout), then wrap content. The same gravity is set on both
        /// the text and the parameters.
        /// </summary>
        private void AdjustAlignment(Context c, LayoutLabelDefinition ctl, bool isVector)
        {
            var alignment = LayoutControlHelper.GetAlignment(ctl.Alignment, ParentGravity, isVector);
            LinearLayout.LayoutParams lp;

            if (ctl.Constraints != null)
            {
                lp = LayoutControlHelper.GetLayoutParams(ctl.Constraints, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            }
            else if (ParentGravity == GravityFlags.Center)
            {
                lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            }
            else if (Grow)
            {
                lp = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);
            }
            else
            {
                lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            }

            lp.Gravity = alignment;
            if (Spacing > 0)
            {
                // A positive Spacing becomes a left margin, converted to pixels. A value of zero
                // or below leaves no margin.
                lp.SetMargins(c.ConvertToPixels(Spacing), 0, 0, 0);
            }

            _labelMain.Gravity = alignment;
            _labelMain.LayoutParameters = lp;
        }

        /// <summary>
        /// The host object is pushed as the current item, so colour and weight expressions can
        /// refer to it, and it is popped at the end so the context is left balanced.
        /// </summary>
        private void SetLabelStyle(DynamicFormViewModelShared vm,  LayoutLabelDefinition ctl)
        {
            var context = EvaluationContext.FromBag(vm.PropertyBag);
            if (HostObject != null) { context.PushCurrentItem(HostObject); }

            if (ctl.VectorFontStyle == null)
            {
                var weight = ctl.GetFontWeight(context);
                _labelMain.Theme(FontProvider.GetFontWeightForLayout(weight));
            }
            else
            {
                _labelMain.Theme(FontProvider.GetTypeface(ctl), null, null, null);
            }

            var foreColor = ctl.GetForeColor(context);
            // Colour is applied only when the expression yields a non-empty string.
            // Color.ParseColor throws on a string it cannot parse.
            if (!string.IsNullOrEmpty(foreColor))
            {
                var color = Color.ParseColor(foreColor);
                _labelMain.SetTextColor(color);
            }

            if (HostObject != null) { context.PopCurrentItem(); }
        }

        #region ILayoutRefreshable

        /// <summary>
        /// Acts only for DynamicLabelControl instances. The colour is evaluated from this label's
        /// own definition against the given model's bag, and the label stays untouched until
        /// CreateView has run.
        /// </summary>
        public void Refresh(DynamicControl c, DynamicFormViewModelShared model)
        {
            RunEventHandlerSafely(() =>
            {
                if (c is DynamicLabelControl)
                {
                    var context = EvaluationContext.FromBag(model.PropertyBag);
                    var foreColor = Control.GetForeColor(context);
                    if (!string.IsNullOrEmpty(foreColor))
                    {
                        var color = Color.ParseColor(foreColor);
                        _labelMain?.SetTextColor(color);
                    }
                }
            });
        }

        public void Refresh()
        {
        }

        public VectorFontStyle? VectorFontStyle { get; set; }
        public int? FontSize { get; set; }
        public LayoutFontWeight Weight { get; set; }
        #endregion // ILayoutRefreshable
    }
}
