/*
 * Builds a radio group from an options array in the property bag and keeps the selected value in
 * sync in both directions. A click writes the chosen value to the bag and raises a
 * SelectControlItem action. Update checks the button whose value matches a new bag value. When the
 * context is an enabled IViewCache, the built group is stored under the control id and reused on
 * later CreateView calls instead of being rebuilt.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Util;
using System;
using System.Linq;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    /// <summary>
    /// Generic radio button control that applies the standard font and styling.
    /// </summary>
    public class PelsaroRadioButtons : SimpleControlWrapper<DynamicRadioButtonsControl, RadioGroup>
    {
        private JArray _options;
        private RadioGroup _buttonGroup;
        /// <summary>
        /// CreateView captures these two fields so that ButtonOnClick and Update use them without
        /// looking them up again.
        /// </summary>
        private DynamicRadioButtonsControl _control;
        private DynamicFormViewModelShared _viewModel;

        public PelsaroRadioButtons(DynamicRadioButtonsControl control)
            : base(control)
        {
        }

        protected override RadioGroup CreateView(Context c)
        {
            if (Control == null)
            {
                return null;
            }

            _control = Control;
            _viewModel = ViewModel;
            var controlId = ControlIdObject;

            // Caching applies only when there is a control id and the context is an IViewCache
            // with Enabled set to true.
            var viewCache = controlId != null && (c as IViewCache)?.Enabled == true
                ? (IViewCache)c
                : null;
            var cachedViews = viewCache?.Get(controlId) as CachedViews;
            if (cachedViews == null)
            {
                _options = _viewModel.PropertyBag.GetProperty(_control.DataSourceProperty) as JArray;
                // No options means no view: null is returned and nothing is cached.
                if (_options == null || !_options.Any())
                {
                    return null;
                }

                _buttonGroup = new RadioGroup(c);

                foreach (var option in _options)
                {
                    var value = option.Value<string>(_control.ValueProperty);
                    var description = option.Value<string>(_control.DescriptionProperty);

                    // Options missing either the value field or the description field are skipped.
                    if (value != null && description != null)
                    {
                        var button = new RadioButton(c);
                        // Hint holds the option value that ButtonOnClick and Update read; Text
                        // shows the description.
                        button.Hint = value;
                        button.Text = description;
                        button.SetTypeface(FontProvider.StandardTypeface, TypefaceStyle.Normal);
                        button.TextSize = FontProvider.GetAdjustedFontSize(_control.FontSize);

                        button.Click += ButtonOnClick;

                        _buttonGroup.AddView(button);
                    }
                }
            }
            else
            {
                _buttonGroup = cachedViews.RadioButtonGroup;

                (_buttonGroup.Parent as ViewGroup)?.RemoveView(_buttonGroup);
            }

            // Only a newly built group is added to the cache.
            if (cachedViews == null && viewCache != null)
            {
                cachedViews = new CachedViews()
                {
                    RadioButtonGroup = _buttonGroup
                };

                viewCache.Add(controlId, cachedViews);
            }

            return _buttonGroup;
        }

        private void ButtonOnClick(object sender, EventArgs e)
        {
            var button = sender as RadioButton;
            if (button != null)
            {
                var value = button.Hint;
                // The value written to the bag is the button's Hint, stored under the control name
                // and the metadata property.
                _viewModel.PropertyBag.UpdateBag(_control.ControlName, _control.MetadataProperty, value);
                _viewModel.ProcessEvent(new DynamicFormAction()
                {
                    ActionSource = ActionSource.Control,
                    ActionType = ActionType.SelectControlItem,
                    Identifier = _control.ControlName
                });
            }
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModelDoNotCapture)
        {
            RunEventHandlerSafely(() =>
            {
                // A null value keeps the current selection.
                if (e.PropertyValue == null)
                {
                    return;
                }

                for (int i = 0; i < _buttonGroup.ChildCount; i++)
                {
                    var button = (RadioButton)_buttonGroup.GetChildAt(i);
                    // Values are compared as strings, so a bag value of 3 matches a button whose
                    // Hint is "3". The first match wins.
                    if (button?.Hint == e.PropertyValue.ToString())
                    {
                        _buttonGroup.Check(button.Id);
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Holder stored in the view cache under the control id.
        /// </summary>
        private class CachedViews
        {
            public RadioGroup RadioButtonGroup;
        }
    }
}
