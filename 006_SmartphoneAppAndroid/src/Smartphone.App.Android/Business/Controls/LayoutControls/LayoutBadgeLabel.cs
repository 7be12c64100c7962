/*
 * Shows a circular badge: a SquareLayout with an oval GradientDrawable background that holds one
 * centred TextView. The background, border and text colours are bindings evaluated against the
 * view model's property bag. When the context is an enabled IViewCache and the control has an id,
 * a layout and label built earlier are reused: they are detached from their old parent and only
 * the text and text colour are refreshed. Otherwise a new pair is built and stored in the cache.
 * Update re-resolves text and colour on property-bag changes, and Refresh re-evaluates only the
 * text colour.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public class LayoutBadgeLabel : SimpleLayoutWrapper<LayoutBadgeLabelDefinition, View>, ILayoutRefreshable
    {
        private Handler _handler;
        /// <summary>
        /// Label shared by CreateView, UpdateTextAndColors, Update and Refresh; it is assigned on a
        /// cache hit or a fresh build, so Update checks for null and Refresh uses a
        /// null-conditional call.
        /// </summary>
        private TextView _labelMain;

        public LayoutBadgeLabel(LayoutBadgeLabelDefinition control, GravityFlags parentGravity, int spacing) : base(control, parentGravity, spacing)
        {
        }

        protected override View CreateView(Context c)
        {
            _handler = new Handler();
            var control = Control;
            var model = ViewModel;

            // Try to reuse cached view if available
            var viewCache = c as IViewCache;
            var controlId = ControlIdObject;
            // Caching needs a context that implements IViewCache, has it enabled, and a non-null
            // control id; otherwise viewCache is nulled, so both the lookup and the later Add are
            // skipped.
            if (!(viewCache?.Enabled ?? false) || controlId == null)
                viewCache = null;
            
            if (viewCache != null)
            {
                // Any cache entry that is not a CachedViews casts to null and falls through to
                // building a fresh view.
                var cached = viewCache.Get(controlId) as CachedViews;
                if (cached != null)
                {
                    var cachedLayout = cached.Layout;
                    _labelMain = cached.LabelMain;
                    
                    // Remove from old parent if it exists
                    if (cachedLayout.Parent is ViewGroup oldParent)
                    {
                        // An Android view can have only one parent, so the reused layout must be
                        // detached before the caller adds it to a new container, or adding it
                        // throws.
                        oldParent.RemoveView(cachedLayout);
                    }
                    
                    // A reused layout keeps the background drawable from its first build; only
                    // text and text colour are recomputed, so background and border bindings are
                    // not re-evaluated here.
                    UpdateTextAndColors();
                    return cachedLayout;
                }
            }

            // No cached view available - create new one
            var layout = new SquareLayout(c)
            {
                Orientation = Orientation.Horizontal,
                Tag = control?.ControlName
            };

            // Apply layout parameters
            var layoutParams = LayoutControlHelper.GetLayoutParams(control.Constraints, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // Spacing goes through ConvertToPixels and is applied only as top and left margins; a
            // Spacing of 0 or less leaves no margin.
            if (Spacing > 0)
                layoutParams.SetMargins(c.ConvertToPixels(Spacing), c.ConvertToPixels(Spacing), 0, 0);

            layout.LayoutParameters = layoutParams;
            layout.SetGravity(GravityFlags.Center);

            // Create label
            if (control != null)
            {
                _labelMain = new TextView(c)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent),
                    Tag = control.ControlName,
                    ContentDescription = control.ControlName
                };
                // A null FontSize falls back to 0 before adjustment, and the size is set in scaled
                // pixels, so it follows the system font scale.
                _labelMain.SetTextSize(global::Android.Util.ComplexUnitType.Sp, FontProvider.GetAdjustedFontSize(control.FontSize ?? 0));

                var drawable = new GradientDrawable();
                // The oval drawable is set on the outer layout rather than the label, so the whole
                // square layout forms the badge circle behind the text.
                drawable.SetShape(ShapeType.Oval);

                var evaluationContext = EvaluationContext.FromBag(model.PropertyBag);
                string? backgroundColorHex = control.GetBackgroundColor(evaluationContext);
                // An empty or null colour result leaves the drawable's default fill.
                if (!string.IsNullOrEmpty(backgroundColorHex))
                {
                    drawable.SetColor(Color.ParseColor(backgroundColorHex));
                }

                string? borderColorHex = control.GetBorderColor(evaluationContext);
                // A border is drawn only when a colour exists and BorderWidth is positive; the
                // width goes to SetStroke unconverted, so it is in pixels.
                if (!string.IsNullOrEmpty(borderColorHex) && control.BorderWidth > 0)
                {
                    drawable.SetStroke(control.BorderWidth, Color.ParseColor(borderColorHex));
                }

                layout.Background = drawable;

                Typeface typeface;
                // Bold and Medium map to their own typefaces; any other weight uses the standard
                // one.
                switch (control.Weight)
                {
                    case LayoutFontWeight.Bold:
                        typeface = FontProvider.BoldTypeface;
                        break;
                    case LayoutFontWeight.Medium:
                        typeface = FontProvider.MediumTypeface;
                        break;
                    default:
                        typeface = FontProvider.StandardTypeface;
                        break;
                }

                _labelMain.Theme(typeface:typeface);
                _labelMain.Gravity = GravityFlags.Center;

                layout.AddView(_labelMain);
                // Uses the same routine as the cache-hit path, so a fresh and a reused badge show
                // the same text and colour.
                UpdateTextAndColors();
            }
                
            // Cache the new views
            if (viewCache != null)
            {
                // The stored pair holds whatever _labelMain currently is, so a later cache hit
                // restores that label reference along with the layout.
                viewCache.Add(controlId, new CachedViews { Layout = layout, LabelMain = _labelMain });
            }

            return layout;
        }
        
        /// <summary>
        /// Pairs the outer layout with its label so a cache hit can restore _labelMain without
        /// searching the view tree.
        /// </summary>
        private class CachedViews
        {
            public SquareLayout Layout;
            public TextView LabelMain;
        }

        /// <summary>
        /// Runs on fresh builds and cache hits; it needs _labelMain to be set whenever Control is
        /// non-null.
        /// </summary>
        private void UpdateTextAndColors()
        {
            var control = Control;
            var model = ViewModel;

            if (control != null)
            {
                var evaluationContext = EvaluationContext.FromBag(model.PropertyBag);
                string? textColorHex = control.GetForeColor(evaluationContext);
                Color? textColor = null;
                // The text colour changes only when the binding yields a value; otherwise the
                // label keeps its current colour.
                if (!string.IsNullOrEmpty(textColorHex))
                {
                    textColor = Color.ParseColor(textColorHex);
                    _labelMain.SetTextColor(textColor.Value);
                }

                PropertyMetadata? metadata = control.Metadata;

                // Bound text is tried in order: the bag value formatted by metadata, the bag
                // value's raw ToString, then HostObject's value. For example, a bag value of 3
                // with metadata gives FormatValue(3), and without metadata gives "3". If none
                // exists, the text is left as it was.
                if (!string.IsNullOrEmpty(control.MetadataProperty))
                {
                    // Try to get the text from property bag first
                    if (model.PropertyBag?[control.MetadataProperty] is { } value && metadata != null)
                    {
                        _labelMain.Text = metadata.FormatValue(value);
                    }
                    else if (model.PropertyBag?[control.MetadataProperty] is not null)
                    {
                        _labelMain.Text = model.PropertyBag[control.MetadataProperty].ToString();
                    }
                    else if (HostObject?[control.MetadataProperty] is not null)
                    {
                        _labelMain.Text = HostObject[control.MetadataProperty].ToString();
                    }
                }
                else
                {
                    // With no bound property, the definition's static Text is shown.
                    _labelMain.Text = control.Text;
                }
            }
        }

        /// <summary>
        /// Returns early if the event, control, model or label is missing. Text is cleared before
        /// resolving, so when nothing resolves (including when no property is bound) the label ends
        /// up empty rather than keeping its old text.
        /// </summary>
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModelDoNotCapture)
        {
            RunEventHandlerSafely(() =>
            {
                var control = Control;
                var model = ViewModel;

                if (e == null || control == null || model == null || _labelMain == null) return;

                // Update text when property changes
                var metadata = control.Metadata;
                _labelMain.Text = string.Empty; // Reset text

                if (!string.IsNullOrEmpty(control.MetadataProperty))
                {
                    var formatted = false;

                    // First try to get value from property bag if event has a value
                    if (e.PropertyValue != null && metadata != null)
                    {
                        // Get the property value from the bag which should be the updated value
                        var propValue = model.PropertyBag?[control.MetadataProperty];
                        if (propValue != null)
                        {
                            _labelMain.Text = metadata.FormatValue(propValue);
                            formatted = true;
                        }
                    }
                    
                    // Fall back to property bag value directly if we can't use the event
                    if (!formatted)
                    {
                        if (model.PropertyBag?[control.MetadataProperty] is { } bagValue)
                        {
                            _labelMain.Text = bagValue.ToString();
                        }
                        else if (HostObject?[control.MetadataProperty] is not null)
                        {
                            _labelMain.Text = HostObject[control.MetadataProperty].ToString();
                        }
                    }
                }

                // Update text color if binding exists
                var evaluationContext = EvaluationContext.FromBag(model.PropertyBag);
                // Text colour is re-evaluated on every property change because its binding may
                // depend on any property in the bag.
                string? textColorHex = control.GetForeColor(evaluationContext);
                if (!string.IsNullOrEmpty(textColorHex))
                {
                    Color textColor = Color.ParseColor(textColorHex);
                    _labelMain.SetTextColor(textColor);
                }
            });
        }
        
        /// <summary>
        /// Re-evaluates only the text colour; the background and border drawable stay as first
        /// built.
        /// </summary>
        public void Refresh()
        {
            RunEventHandlerSafely(() =>
            {
                var control = Control;
                var model = ViewModel;
                
                // Re-evaluate color bindings for light/dark mode
                if (control != null)
                {
                    var evaluationContext = EvaluationContext.FromBag(model.PropertyBag);
                    string? textColorHex = control.GetForeColor(evaluationContext);
                    if (!string.IsNullOrEmpty(textColorHex))
                    {
                        Color textColor = Color.ParseColor(textColorHex);
                        _labelMain?.SetTextColor(textColor);
                    }
                }
            });
        }
    }
}
