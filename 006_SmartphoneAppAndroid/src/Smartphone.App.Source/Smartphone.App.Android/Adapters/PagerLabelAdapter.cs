/*
 * Pages through dynamic form labels, one TextView per page, in a ViewPager. The constructor keeps
 * only labels whose formatted text is not empty for the view model it is given. Each page then
 * formats its label again with the property bag of the shared view model from the service
 * registry, or with an empty bag if there is none.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Smartphone.App.Android.Business.Controls.PelsaroControls;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.UI.Adapters
{
    public class PagerLabelAdapter : PagerAdapter
    {
        private readonly List<DynamicLabelControl> _labels;
        private readonly Context _context;

        private DynamicFormViewModelShared ViewModel =>
            ServiceRegistry.RequestService<IDynamicFormViewModelShared>() as DynamicFormViewModelShared;

        public PagerLabelAdapter(Context c, List<DynamicLabelControl> labels, DynamicFormViewModelShared vm)
        {
            // The filter runs only once, so Count is fixed when the adapter is built, and a label
            // that has no text at that moment never becomes a page.
            _labels = labels.Where(l => !string.IsNullOrEmpty(PelsaroLabel.FormatLabelText(l, l.Metadata, vm.PropertyBag))).ToList();

            _context = c;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var label = _labels[position];
            var text = new TextView(_context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(-1, -2),
                TextSize = FontProvider.GetAdjustedFontSize(label.FontSize),
                Text = PelsaroLabel.FormatLabelText(label, label.Metadata, ViewModel?.PropertyBag ?? new Core.Business.Configuration.PropertyBag())
            };

            text.Theme();

            container.AddView(text);

            return text;
        }

        /// <summary>
        /// Returning PositionNone makes the pager discard and rebuild every page after a data
        /// change, so the text is formatted again.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object obj) => PositionNone;

        /// <summary>
        /// Removes the same TextView that InstantiateItem added and returned as the page key.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj) => container.RemoveView((View)obj);

        public override bool IsViewFromObject(View view, Java.Lang.Object obj) => view == obj;

        public override int Count => _labels.Count;
    }
}
