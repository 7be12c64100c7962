/*
 * Builds Android views for configured dynamic form controls and lays them out. Create maps each
 * control type to one wrapper, except button grids. A grid expands into several button strips,
 * which CreateGridButtons splits after checking visibility conditions against the view model's
 * property bag. CreateRow places positioned views side by side in weighted columns, while
 * CreateButton and the two CreateLabledGroup overloads produce themed buttons and
 * label-plus-component groups. SetLastInputAction runs over the finished controls so that the
 * final text field's keyboard offers Done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using Serilog;
using Smartphone.App.Android.Activities.Controls.PelsaroControls;
using Smartphone.App.Android.Business.Controls.PelsaroControls;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.Business.Controls
{
    public static class ControlFactory
    {
        /// <summary>
        /// Runs lazily as an iterator, so no wrapper is built until the result is enumerated. A
        /// control type not listed in the switch yields nothing, most cases yield exactly one
        /// wrapper, and the context argument is not read here.
        /// </summary>
        public static IEnumerable<IControlWrapper> Create(Context c, DynamicControl control, DynamicFormViewModelShared fm)
        {
            switch (control.ControlType)
            {
                case DynamicControlType.Button:
                    yield return new PelsaroButton((control as DynamicButtonControl)!);
                    break;

                case DynamicControlType.ButtonStrip:
                    yield return new PelsaroButtonStrip(control as DynamicButtonStripControl);
                    break;

                case DynamicControlType.ToggleButton:
                    yield return new PelsaroToggle(control);
                    break;

                case DynamicControlType.DateToggle:
                    yield return new PelsaroDateToggle(control as DynamicDateToggleControl);
                    break;

                case DynamicControlType.Date:
                    yield return new PelsaroDate(control as DynamicDateControl);
                    break;

                case DynamicControlType.Heading:
                    yield return new PelsaroHeading(control as DynamicHeadingControl);
                    break;

                case DynamicControlType.Hyperlink:
                    yield return new PelsaroHyperlink(control as DynamicHyperlinkControl);
                    break;

                case DynamicControlType.IconLabel:
                    yield return new PelsaroIconLabel(control as DynamicIconLabelControl);
                    break;

                case DynamicControlType.Image:
                    yield return new PelsaroImage(control as DynamicImageControl);
                    break;

                case DynamicControlType.Label:
                    yield return new PelsaroLabel(control as DynamicLabelControl);
                    break;

                case DynamicControlType.LabelCarousel:
                    yield return new PelsaroLabelCarousel(control as DynamicLabelCarouselControl);
                    break;

                case DynamicControlType.List:
                    yield return new PelsaroList(control as DynamicListControl);
                    break;

                case DynamicControlType.Logbook:
                    yield return new PelsaroLogBook(control);
                    break;

                case DynamicControlType.PagedChecklist:
                    yield return new PelsaroPagedChecklist(control as DynamicPagedChecklistControl);
                    break;

                case DynamicControlType.Picker:
                    yield return new PelsaroSpinner(control as DynamicPickerControl);
                    break;

                case DynamicControlType.Signature:
                    yield return new PelsaroSignature(control);
                    break;

                case DynamicControlType.FullScreenSignature:
                    yield return new PelsaroFullScreenSignature(control as DynamicFullScreenSignatureControl);
                    break;

                case DynamicControlType.Slider:
                    yield return new PelsaroSlider(control as DynamicSliderControl);
                    break;

                // Text, Note and TextBoxWithButton share the same editable text wrapper, and
                // ReadOnly below reuses it with editing turned off.
                case DynamicControlType.Text:
                    yield return new PelsaroEditText(control);
                    break;

                case DynamicControlType.Note:
                    yield return new PelsaroEditText(control);
                    break;

                case DynamicControlType.TextBoxWithButton:
                    yield return new PelsaroEditText(control);
                    break;

                case DynamicControlType.ConditionalButton:
                    // a strip of its own shows the option whose condition holds, and swaps it when the condition changes
                    yield return new PelsaroButtonStrip(new DynamicButtonStripControl
                    {
                        ControlName = control.ControlName,
                        PanelLocation = control.PanelLocation,
                        InnerControls = { control }
                    });
                    break;

                case DynamicControlType.ReadOnly:
                    yield return new PelsaroEditText(control, readOnly: true);
                    break;

                case DynamicControlType.Time:
                    yield return new PelsaroTime(control as DynamicTimeControl);
                    break;

                case DynamicControlType.WheelCheck:
                    yield return new PelsaroWheel(control as DynamicWheelCheckControl);
                    break;

                case DynamicControlType.Barcode:
                    yield return new PelsaroBarcode(control);
                    break;

                case DynamicControlType.StackPanel:
                    yield return new PelsaroStackpanel(control as DynamicStackPanel);
                    break;

                case DynamicControlType.ButtonGrid:
                    // A grid is flattened into one strip per row of buttons. Each strip is yielded
                    // as a separate wrapper, so the caller places them like ordinary controls.
                    var stripButtons = CreateGridButtons(control, null, fm).ToList();
                    foreach (var stripButton in stripButtons)
                    {
                        yield return stripButton;
                    }

                    break;

                case DynamicControlType.AnnotatedImage:
                    yield return new PelsaroAnnotatedImage(control as DynamicAnnotatedImageControl);
                    break;

                case DynamicControlType.RadioGroup:
                    yield return new PelsaroRadioButtons(control as DynamicRadioButtonsControl);
                    break;

                case DynamicControlType.ScanView:
                    yield return new PelsaroScanView(control as DynamicScanViewControl);
                    break;
            }
        }

        /// <summary>
        /// Lays out positioned views as one horizontal row whose children are columns ordered by
        /// ColumnIndex.
        /// </summary>
        public static View CreateRow(Context c, IEnumerable<ViewPosition> controls)
        {
            // Views that share a ColumnIndex end up in the same column. For example, indexes 2, 0,
            // 2 produce column 0 with one view, followed by column 2 with two views.
            var rows = controls.GroupBy(ctl => ctl.ColumnIndex)
                .OrderBy(g => g.Key)
                .ToArray();
            var l = new LinearLayout(c) { Orientation = Orientation.Horizontal };
            l.LayoutParameters =
                new LinearLayout.LayoutParams((int)ViewGroup.LayoutParams.MatchParent, (int)ViewGroup.LayoutParams.WrapContent);
            foreach (var r in rows)
            {
                var first = r.First();
                var row = first.View;
                // A single view is used directly, while two or more are stacked in a vertical
                // layout that takes the column's place.
                if (r.Count() > 1)
                {
                    var column = new LinearLayout(c) { Orientation = Orientation.Vertical };
                    foreach (var v in r)
                    {
                        column.AddView(v.View);
                    }

                    row = column;
                }
                // If any view in the column asks to fill its parent's height, the whole column
                // does; otherwise the column wraps its content.
                var anyExpand = r.Any(g => g.View.LayoutParameters?.Height == (int)ViewGroup.LayoutParams.MatchParent);
                // Zero width plus a weight makes ColumnWidth a share of the row rather than a
                // pixel size, and the value comes from the first view in the column. Widths 1 and
                // 2 give one third and two thirds of the row.
                row.LayoutParameters = new LinearLayout.LayoutParams(
                    0,
                    anyExpand ? (int)ViewGroup.LayoutParams.MatchParent : (int)ViewGroup.LayoutParams.WrapContent,
                    first.ColumnWidth);
                l.AddView(row);
            }

            return l;
        }

        /// <summary>
        /// Buttons wrap their text width, fill the parent's height and carry weight 1, so sibling
        /// buttons in a horizontal layout split the spare width evenly.
        /// </summary>
        public static Button CreateButton(Context c, string text)
        {
            var bt = new Button(c) { Text = text };
            bt.Theme(FontProvider.MediumTypeface);
            bt.LayoutParameters = new LinearLayout.LayoutParams(
                ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.MatchParent,
                1);
            return bt;
        }

        /// <summary>
        /// Puts a themed label before a component. With a null or empty label the component is
        /// returned as it is, with no wrapping layout.
        /// </summary>
        public static View CreateLabledGroup(
            Context c,
            string label,
            View otherComponent,
            Orientation orientation = Orientation.Vertical,
            bool stretchLabel = false)
        {
            if (string.IsNullOrEmpty(label))
            {
                return otherComponent;
            }

            var group = new LinearLayout(c) { Orientation = orientation };
            var l = new TextView(c)
            {
                Text = label,
                TextAlignment = TextAlignment.ViewStart,
                TextSize = FontProvider.GetAdjustedFontSize(FontSizeHelper.GetDefaultFontSize(), false),
                TextDirection = TextDirection.Locale
            };
            // Ten is converted to pixels for the top, right and bottom padding, and the left
            // padding stays zero.
            var labelPadding = c.ConvertToPixels(10f);
            l.SetPadding(0, labelPadding, labelPadding, labelPadding);
            // Zero width with weight 1 lets the label take the free space along a horizontal
            // group, pushing the component to the far end.
            if (stretchLabel)
            {
                l.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);
            }

            // Stacked labels get the label typeface and upper-case text, while side-by-side labels
            // keep their case and use the standard typeface in bold.
            if (orientation == Orientation.Vertical)
            {
                l.Theme(FontProvider.LabelTypeface);
                l.Text = l.Text!.ToUpper();
            }
            else
            {
                l.Theme();
                l.SetTypeface(FontProvider.StandardTypeface, TypefaceStyle.Bold);
            }

            group.AddView(l);
            group.AddView(otherComponent);

            return group;
        }

        /// <summary>
        /// Unlike the overload above, this one always returns a new layout, even for an empty
        /// label. It can also place a validation indicator first and put the label after the
        /// component.
        /// </summary>
        public static View CreateLabledGroup(
            Context c,
            string label,
            View otherComponent,
            ImageView? validationIndicator = null,
            Orientation orientation = Orientation.Vertical,
            bool stretchLabel = false,
            bool labelFirst = true)
        {
            var group = new LinearLayout(c) { Orientation = orientation };

            // When an indicator is given, it always comes first, ahead of both the label and the
            // component.
            if (validationIndicator != null)
            {
                group.AddView(validationIndicator);
            }

            if (string.IsNullOrEmpty(label))
            {
                group.AddView(otherComponent);
                return group;
            }

            var l = new TextView(c)
            {
                Text = label,
                TextAlignment = TextAlignment.ViewStart,
                TextSize = FontProvider.GetAdjustedFontSize(FontSizeHelper.GetDefaultFontSize(), false),
                TextDirection = TextDirection.Locale
            };
            var labelPadding = c.ConvertToPixels(10f);
            l.SetPadding(0, labelPadding, labelPadding, labelPadding);
            if (stretchLabel)
            {
                l.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);
            }

            if (orientation == Orientation.Vertical)
            {
                l.Theme(FontProvider.LabelTypeface);
                l.Text = l.Text!.ToUpper();
            }
            else
            {
                l.Theme();
                l.SetTypeface(FontProvider.StandardTypeface, TypefaceStyle.Bold);
            }

            // labelFirst only decides the order of label and component; the indicator stays in
            // front either way.
            group.AddView(labelFirst ? l : otherComponent);
            group.AddView(labelFirst ? otherComponent : l);

            return group;
        }

        /// <summary>
        /// Splits a grid's buttons into strips of Width buttons each, skipping buttons whose
        /// visibility condition evaluates false against the current property bag. With Width 3 and
        /// seven visible buttons this gives strips of 3, 3 and 1, and the last is padded to 3 with
        /// two blank buttons. The md argument is not read.
        /// </summary>
        private static IEnumerable<IControlWrapper>? CreateGridButtons(
            DynamicControl control,
            PropertyMetadata? md,
            DynamicFormViewModelShared viewModel)
        {
            // Any control that is not a button grid yields null instead of a list.
            var btns = control as DynamicButtonGridControl;
            if (btns == null)
            {
                return null;
            }

            // The post-increment gives the strips a running suffix, so a grid named G produces G0,
            // G1 and so on in order.
            var count = 0;
            var b = new DynamicButtonStripControl
            {
                AlwaysShowText = btns.AlwaysShowText,
                TextBelow = btns.TextBelow,
                PanelLocation = btns.PanelLocation,
                ControlName = $"{btns.ControlName}{count++}"
            };
            var bs = new List<IControlWrapper>();
            var context = EvaluationContext.FromBag(viewModel.PropertyBag);
            foreach (var ctl in btns.InnerControls)
            {
                // A button with no visibility condition always counts as visible. Hidden buttons
                // take no slot, so later buttons move up to fill the strip.
                if (ctl.VisibilityCondition == null || ctl.VisibilityCondition.Evaluate(context))
                {
                    b.InnerControls.Add(ctl);
                }

                // Once a strip holds Width buttons it is wrapped, and a fresh strip with the same
                // display settings is started.
                if (b.InnerControls.Count == btns.Width)
                {
                    bs.Add(new PelsaroButtonStrip(b));
                    b = new DynamicButtonStripControl
                    {
                        AlwaysShowText = btns.AlwaysShowText,
                        TextBelow = btns.TextBelow,
                        PanelLocation = btns.PanelLocation,
                        ControlName = $"{btns.ControlName}{count++}"
                    };
                }
            }

            // A partly filled last strip is topped up with blank buttons so that it holds Width
            // entries, and an empty last strip is dropped.
            if (b.InnerControls.Any())
            {
                while (b.InnerControls.Count < btns.Width)
                {
                    b.InnerControls.Add(new DynamicButtonControl());
                }

                bs.Add(new PelsaroButtonStrip(b));
            }

            return bs;
        }

        /// <summary>
        /// Finds the last editable text wrapper among the controls. Only if its keyboard action is
        /// exactly no-extract-UI plus Next does it switch to Done, so the final field offers Done
        /// instead of Next. Any other option set, or no text field at all, leaves things unchanged.
        /// </summary>
        public static void SetLastInputAction(IEnumerable<IWrapper> controls)
        {
            var last = controls.LastOrDefault(c => c is PelsaroEditText);
            if (last is PelsaroEditText et
                && et.ImeOptions == (global::Android.Views.InputMethods.ImeAction.ImeFlagNoExtractUi | global::Android.Views.InputMethods.ImeAction.Next))
            {
                et.ImeOptions = global::Android.Views.InputMethods.ImeAction.ImeFlagNoExtractUi | global::Android.Views.InputMethods.ImeAction.Done;
            }
        }

        /// <summary>
        /// Pairs a view with its column index and column weight for CreateRow.
        /// </summary>
        public class ViewPosition
        {
            public View? View { get; set; }

            public int ColumnIndex { get; set; }

            public int ColumnWidth { get; set; }
        }
    }
}
