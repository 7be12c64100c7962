using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.UI.Activities;
using Smartphone.App.Android.UI.Adapters;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;
using Xunit;

namespace Smartphone.App.Tests.Lists
{
    /// <summary>
    /// A list control shows each JSON item with the first of its row templates that the item matches:
    /// the template's rows and cells filled from the item's properties.
    /// </summary>
    public class ListTemplateAdapterTests
    {
        const string Core = "Smartphone.Core.Business.Configuration";

        // A list control as the configuration service sends it: conditions carry their "$type".
        static readonly string OrdersList = @"{
  'ControlName': 'Orders',
  'RowTemplates': [
    { 'Name': 'Urgent', 'AllowDelete': true,
      'Condition': { '$type': 'CORE.Conditions.EqualityCondition, Smartphone.Core', 'PropertyName': 'Priority', 'ComparisonValue': 'High' },
      'Rows': [ { 'Cells': [ { 'ValueProperty': 'Customer', 'PercentageWidth': 70 }, { 'ValueProperty': 'Qty', 'ValueFormat': '{0} pcs', 'PercentageWidth': 30 } ] } ] },
    { 'Name': 'Normal',
      'Rows': [
        { 'Cells': [ { 'ValueProperty': 'Customer', 'PercentageWidth': 100 }, { 'ValueProperty': 'Internal', 'PercentageWidth': 0 } ] },
        { 'Condition': { '$type': 'CORE.Conditions.EqualityCondition, Smartphone.Core', 'ContextSource': 'CurrentToken', 'PropertyName': 'Status', 'ComparisonValue': 'Held' },
          'Cells': [ { 'DefaultValue': 'On hold', 'PercentageWidth': 100 } ] } ] }
  ]
}".Replace('\'', '"').Replace("CORE", Core);

        static readonly List<JObject> Orders = new List<JObject>
        {
            JObject.Parse("{ 'Customer': 'Acme', 'Qty': 12, 'Priority': 'High' }"),
            JObject.Parse("{ 'Customer': 'Globex', 'Status': 'Held', 'Internal': 'x' }"),
            JObject.Parse("{ 'Customer': 'Initech', 'Status': 'Open' }"),
        };

        private readonly MainActivity _activity = AppHost.MainActivity();

        private RecyclerListViewHolder Bind(ListTemplateAdapter adapter, int position)
        {
            var holder = (RecyclerListViewHolder)adapter.OnCreateViewHolder(new LinearLayout(_activity), adapter.GetItemViewType(position));
            adapter.OnBindViewHolder(holder, position);
            return holder;
        }

        private static ListTemplateAdapter Adapter()
        {
            var list = OrdersList.DeserializeJsonString<DynamicListControl>();
            return new ListTemplateAdapter(Orders, () => list, ViewModels.Orders(), null, VectorFontStyle.Solid);
        }

        private static string Text(View cell) => ((TextView)cell).Text;

        [Fact]
        public void CellsShowTheItemsValuesInTheTemplateItMatches()
        {
            var adapter = Adapter();

            var urgent = Bind(adapter, 0);
            var normal = Bind(adapter, 2);

            Assert.NotEqual(adapter.GetItemViewType(0), adapter.GetItemViewType(2));
            Assert.Equal(new[] { "Acme", "12 pcs" }, urgent.CellMap[0].Select(Text));
            Assert.Equal("Initech", Text(normal.CellMap[0][0]));
            // a cell without width is not shown
            Assert.Null(normal.CellMap[0][1]);
            Assert.Equal(1, ((ViewGroup)normal.RowMap[0]).ChildCount);
        }

        [Fact]
        public void RowsAndDeleteButtonFollowTheirConditions()
        {
            var adapter = Adapter();

            var urgent = Bind(adapter, 0);
            var held = Bind(adapter, 1);
            var open = Bind(adapter, 2);

            Assert.Equal(ViewStates.Visible, held.RowMap[1].Visibility);
            Assert.Equal("On hold", Text(held.CellMap[1][0]));
            Assert.Equal(ViewStates.Gone, open.RowMap[1].Visibility);

            // the delete button (its id written in the code) only on the template that allows deleting
            Assert.NotNull(urgent.TopLevel.FindViewById(83783));
            Assert.Null(open.TopLevel.FindViewById(83783));
        }
    }
}
