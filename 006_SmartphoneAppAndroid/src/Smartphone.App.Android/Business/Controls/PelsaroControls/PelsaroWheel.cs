/*
 * Lays out numbered wheel buttons in a 5 by 5 grid: as a truck (1–10) when no trailer is shown, or
 * as one of two trailer layouts (11–22 or 23–34) chosen by the wheel count. _wheelArray holds the
 * selection, where slot n equals n while wheel n is selected and 0 otherwise. Each click flips
 * that slot, restyles the button and writes the ascending list of selected numbers to the
 * control's metadata property. Nothing is read from the property bag, so every wheel starts
 * unselected and Update does nothing.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Button = Android.Widget.Button;
using Math = System.Math;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroWheel : SimpleControlWrapper<DynamicWheelCheckControl, GridLayout>
    {
        public GridLayout _wheels;
        private Context _c;
        /// <summary>
        /// Indexed by wheel number; the 35 slots cover the highest number used, which is 34.
        /// </summary>
        private int[] _wheelArray = new int[35];

        public PelsaroWheel(DynamicWheelCheckControl control) : base(control)
        {
        }
        protected override GridLayout CreateView(Context c)
        {
            _c = c;
            var control = Control;

            var width = _c.Resources.DisplayMetrics.WidthPixels - _c.ConvertToPixels(10);
            // The division happens first on integers, so a width of 1060 gives 212 * 3 = 636
            // pixels of height.
            var height = width / 5 * 3;
            _wheels = new GridLayout(_c)
            {
                LayoutParameters = new ViewGroup.LayoutParams(width, height),
                ContentDescription = ControlName,
                Tag = ControlName,
                RowCount = 5,
                ColumnCount = 5
            };
            _wheels.SetPadding(0, 0, 0, 0);

            // With a trailer shown, any wheel count other than 11 or 23 leaves the grid empty.
            if (!control.ShowTrailer)
            {
                InitTruck();
            }
            else if (control.WheelCount == 11)
            {
                InitTrailer1();
            }
            else if (control.WheelCount == 23)
            {
                InitTrailer2();
            }

            return _wheels;
        }
        /// <summary>
        /// Uses columns 0, 3 and 4 only, and row 2 stays empty; columns 3 and 4 each fill rows 4,
        /// 3, 1 and 0 in that order.
        /// </summary>
        void InitTruck()
        {
            //make Truck if ShowTrailer is false
            CreateButton(4, 1, 0, 1, 1);
            
            CreateButton(0, 1, 0, 1, 2);
            CreateButton(4, 1, 3, 1, 3);
            CreateButton(3, 1, 3, 1, 4);
            CreateButton(1, 1, 3, 1, 5);
            CreateButton(0, 1, 3, 1, 6);
            CreateButton(4, 1, 4, 1, 7);
            CreateButton(3, 1, 4, 1, 8);
            CreateButton(1, 1, 4, 1, 9);
            CreateButton(0, 1, 4, 1, 10);
        }
        /// <summary>
        /// Both trailer layouts fill rows 0, 1, 3 and 4 in columns 0, 3 and 4 and differ only in
        /// the numbers they show.
        /// </summary>
        void InitTrailer1()
        {
            CreateButton(0, 1, 0, 1, 11);
            CreateButton(1, 1, 0, 1, 12);
            CreateButton(3, 1, 0, 1, 13);
            CreateButton(4, 1, 0, 1, 14);
            CreateButton(0, 1, 3, 1, 15);
            CreateButton(1, 1, 3, 1, 16);
            CreateButton(3, 1, 3, 1, 17);
            CreateButton(4, 1, 3, 1, 18);
            CreateButton(0, 1, 4, 1, 19);
            CreateButton(1, 1, 4, 1, 20);
            CreateButton(3, 1, 4, 1, 21);
            CreateButton(4, 1, 4, 1, 22);
        }
        void InitTrailer2()
        {
            CreateButton(0, 1, 0, 1, 23);
            CreateButton(1, 1, 0, 1, 24);
            CreateButton(3, 1, 0, 1, 25);
            CreateButton(4, 1, 0, 1, 26);
            CreateButton(0, 1, 3, 1, 27);
            CreateButton(1, 1, 3, 1, 28);
            CreateButton(3, 1, 3, 1, 29);
            CreateButton(4, 1, 3, 1, 30);
            CreateButton(0, 1, 4, 1, 31);
            CreateButton(1, 1, 4, 1, 32);
            CreateButton(3, 1, 4, 1, 33);
            CreateButton(4, 1, 4, 1, 34);
        }
        /// <summary>
        /// rX and cX are the start row and column, rY and cY their spans, passed on as GridLayout
        /// specs; number is both the label and the slot in _wheelArray.
        /// </summary>
        void CreateButton(int rX, int rY, int cX, int cY, int number)
        {
            var wheel = new Button(_c)
            {
                ScaleY = 0.6f
            };
            wheel.SetPadding(0, 0, 0, 0);
            var rowSpec = GridLayout.InvokeSpec(rX, rY);
            var columnSpec = GridLayout.InvokeSpec(cX, cY);
            GridLayout.LayoutParams param = new GridLayout.LayoutParams(rowSpec, columnSpec);
            // number is always at least 1 here, so a slot still at its initial 0 never reads as
            // selected.
            if (_wheelArray[number] == number)
            {
                wheel.SetTextColor(Color.White);
                wheel.SetBackgroundResource(Resource.Drawable.checkbox_android_active);
            }
            else
            {
                wheel.SetTextColor(Color.ParseColor("#005e99"));
                wheel.SetBackgroundResource(Resource.Drawable.checkbox_template_android);
            }
            _wheels.AddView(wheel, param);
            wheel.Text = number.ToString();
            // The handler closes over this call's number and button, so each button toggles only
            // its own slot; cleanup removes it.
            EventHandler onClick = (sender, args) =>
            {
                RunEventHandlerSafely(() =>
                {
                    ClickUpdate(number, wheel);
                });
            };
            wheel.Click += onClick;
            AddCleanup(() => wheel.Click -= onClick);
        }
        void ClickUpdate(int number, Button wheel)
        {
            var control = Control;
            var viewModel = ViewModel;
            // Returns without changing the button or the slot if the control or view model is
            // gone.
            if (control == null || viewModel == null)
            {
                return;
            }
        
            var list = new JArray();
            if (_wheelArray[number] == number)
            {
                wheel.SetTextColor(Color.ParseColor("#003966"));
                wheel.SetBackgroundResource(Resource.Drawable.checkbox_template_android);
                _wheelArray[number] = 0;
            }
            else
            {
                wheel.SetTextColor(Color.White);
                wheel.SetBackgroundResource(Resource.Drawable.checkbox_android_active);
                _wheelArray[number] = number;
            }
            
            
            // Rebuilds the whole list from all slots instead of adding or removing one entry, so
            // the result is in ascending order; selecting 12 and then 3 gives [3, 12].
            for (var i = 0; i < _wheelArray.Length; i++)
            {
                if (_wheelArray[i] != 0)
                {
                    list.Add(i);
                }
            }
            viewModel.PropertyBag.UpdateBag(control.MetadataProperty, list);
        }
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        { 
        }
    }
}
