/*
 * Converts a list cell definition to a flat JSON object for editing list row templates, and reads
 * such an object back into a cell. The row index is written out but is not read back.
 */
using System;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Templating;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    public static class CellConverters
    {
        public static JObject ToCellJson(this Cell c, int rowIndex)
        {
            // A cell with no ValueProperty gets a placeholder name built from the row index, e.g.
            // row 3 gives "PadRow3", so every entry has a PropertyName.
            return new JObject
                       {
                           { "PropertyName", string.IsNullOrEmpty(c.ValueProperty) ? string.Format("PadRow{0}", rowIndex) : c.ValueProperty },
                           { "Width", c.PercentageWidth },
                           { "RowIndex", rowIndex },
                           { "ForeColor", c.ForeColor },
                           { "DefaultValue", c.DefaultValue },
                           { "ValueFormat", c.ValueFormat },                           
                       };
        }

        public static Cell ToCellObject(this JToken config)
        {
            var c = new Cell();

            var propertyName = config.Value<string>("PropertyName");
            // Any name starting with "PadRow" becomes an empty ValueProperty again, which undoes
            // the placeholder that ToCellJson writes.
            c.ValueProperty = propertyName.StartsWith("PadRow") ? string.Empty : propertyName;
            c.PercentageWidth = config.Value<int>("Width");
            c.ForeColor = config.Value<string>("ForeColor");
            c.DefaultValue = config.Value<string>("DefaultValue");
            c.ValueFormat = config.Value<string>("ValueFormat");
            return c;
        }
    }
}
