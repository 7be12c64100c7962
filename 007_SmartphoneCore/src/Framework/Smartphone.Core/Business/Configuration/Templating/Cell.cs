using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Smartphone.Core.Business.Configuration.Templating
{
    public class Cell
    {
        /// <summary>
        /// Creates a new instance of the Cell class.
        /// </summary>
        public Cell()
        {
            // The lists start empty rather than null. CellType, IsVector, GetImageName and GetText
            // enumerate them without null checks, so assigning null to any of them makes those
            // members throw.
            FontSize = 14;
            BackColorConditions = new List<Tuple<ICondition, string>>();
            ForeColorConditions = new List<Tuple<ICondition, string>>();
            Images = new List<Tuple<ICondition, string>>();
            Alignment = CellTextAlignment.Left;
            VectorImages = new List<Tuple<ICondition, string>>();
        }


        /// <summary>
        /// Gets or sets the name of the cell.
        /// </summary>
        public string CellName
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the type of cell we're dealing with.
        /// </summary>
        [JsonIgnore]
        public CellType CellType
        {
            get
            {
                // LoadImageFromValueProperty makes this an image cell even with no Images.
                // Otherwise, any entry in Images is enough.
                if (LoadImageFromValueProperty)
                {
                    return CellType.Image;
                }
                if (Images.Any())
                {
                    return CellType.Image;
                }
                return CellType.Text;
            }
        }


        /// <summary>
        /// Gets or sets the percentage width of the cell.
        /// </summary>
        public int PercentageWidth
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the name of the value property that's to be used in the display for this cell.
        /// </summary>
        public string ValueProperty
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets a list of value properties that are to be used (without any separators) in the display for this cell.
        /// </summary>
        public List<string> ValueProperties
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the format of the value for this cell.
        /// </summary>
        public string ValueFormat
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the 'fore' colour for this cell.
        /// </summary>
        public string ForeColor
        {
            get;
            set;
        }


        public List<Tuple<ICondition, string>> ForeColorConditions
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the 'back' colour for this cell.
        /// </summary>
        public string BackColor
        {
            get;
            set;
        }

        public List<Tuple<ICondition, string>> BackColorConditions
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the 'back' colour for this cell when the cell is in a row that's selected.
        /// </summary>
        public string SelectedBackColor
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the default value for this cell.
        /// </summary>
        public string DefaultValue
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the font size to use when drawing the text on the screen.
        /// </summary>
        /// <remarks>
        /// For iPad & iPhone 6, for example, a font size of 17 is usually a good choice. For other phones, 
        /// you may need to adjust this.
        /// </remarks>
        public float FontSize
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets whether images should be loaded from the value property of the cell.
        /// </summary>
        /// <remarks>
        /// If this value is set to true, the ValueFormat property should be set to the name of the MIME type
        /// for the image, i.e. image/jpeg, image/pgp. The ValueProperty specifies the property from which 
        /// the image data is to be sourced.
        /// </remarks>
        public bool LoadImageFromValueProperty
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the percentage by which images should be scale for display.
        /// </summary>
        /// <remarks>
        /// This value defaults to 0, which indicates that the image isn't to be scaled.
        /// </remarks>
        public int ImagePercentageScale
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the condition-image tuple pairs used when displaying these cells.
        /// </summary>
        public List<Tuple<ICondition, string>> Images
        {
            get;
            set;
        }


        /// <summary>
        /// Get or sets whether source images for the cell should be loaded from isolated storage.
        /// </summary>
        public bool SourceImageFromIsolatedStorage
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the alignment for the text to be displayed in the cell.
        /// </summary>
        public CellTextAlignment Alignment
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets whether or not the cell should use a light font.
        /// </summary>
        /// <remarks>
        /// When using a comfortable theme, the reported colours may become too dark if using black as the 
        /// font colour. In this situation, if your app uses dark fonts, setting this property to 'false' 
        /// will trigger the application to either reverse the font colour for light app font colours or,
        /// for dark font colours, lighten the color to make it easier to read against high contrast 
        /// backgrounds.
        /// </remarks>
        public bool UseLightFont
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets whether links in the content of this cell should be automatically detected and turned to hyperlinks.
        /// </summary>
        public bool DetectLinks
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the vector text to display.
        /// </summary>
        public string VectorText { get; set; }


        /// <summary>
        /// Gets the vector images that can be displayed in this cell.
        /// </summary>
        public List<Tuple<ICondition, string>> VectorImages { get; set; }


        /// <summary>
        /// Gets or sets the font style to use when displaying the vector text.
        /// </summary>
        public VectorFontStyle? VectorStyle { get; set; }


        /// <summary>
        /// Gets whether or not this cell is a vector text cell.
        /// </summary>
        [JsonIgnore]
        public bool IsVector
        {
            get
            {
                // VectorImages must not be null here.
                return !string.IsNullOrEmpty(VectorText) || VectorImages.Any();
            }
        }


        /// <summary>
        /// Gets the image name to use when display an image cell.
        /// </summary>
        /// <param name="item">The item from which the image should be sourced.</param>
        public string GetImageName(IConditionValueSelector item)
        {
            // The first image whose condition holds wins, and a null condition always matches. If
            // nothing matches, the result is null.
            var ec = EvaluationContext.FromSelector(item);
            foreach (var cond in Images)
            {
                if (cond.Item1 != null)
                {
                    if (!ec.Evaluate(cond.Item1))
                    {
                        continue;
                    }
                }

                return cond.Item2;
            }

            return null;
        }


        /// <summary>
        /// Gets the text to display for this cell.
        /// </summary>
        /// <param name="item">The item associated to this cell.</param>
        /// <returns>Text representing the cell.</returns>
        public string GetText(JToken item)
        {
            // Sources are tried in a fixed order: VectorText, then the first matching vector
            // image, then ValueProperties, then ValueProperty, then DefaultValue, then an empty
            // string.
            if (!string.IsNullOrEmpty(VectorText))
            {
                return VectorText;
            }

            if (VectorImages.Any())
            {
                // If no vector image matches, the lookup falls through to the value properties.
                var ec = EvaluationContext.FromItem(item);
                foreach (var cond in VectorImages)
                {
                    if (cond.Item1 != null)
                    {
                        if (!ec.Evaluate(cond.Item1))
                        {
                            continue;
                        }
                    }

                    return cond.Item2;
                }
            }

            // Values are joined with single spaces. A missing property appends nothing but still
            // adds its space. For example, "A", a missing value and "B" give "A  B", with two
            // spaces.
            if (ValueProperties != null && ValueProperties.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (var valueProperty in ValueProperties)
                {
                    sb.Append(item.Value<string>(valueProperty));
                    sb.Append(" ");
                }
                // Only trailing spaces are trimmed. Leading or inner gaps from missing values
                // remain.
                return sb.ToString().TrimEnd(' ');
            }
            if (!string.IsNullOrEmpty(ValueProperty))
            {
                if (!string.IsNullOrEmpty(ValueFormat))
                {
                    // ValueFormat is a composite format string with the value as {0}. For example,
                    // "Qty: {0}" with "5" gives "Qty: 5".
                    return string.Format(ValueFormat, item.Value<string>(ValueProperty));
                }
                // Without a format, a missing property gives an empty string rather than null.
                var value = item.Value<object>(ValueProperty);
                if (value == null)
                {
                    return string.Empty;
                }
                return value.ToString();
            }
            // DefaultValue applies only when no value property is configured, not when a
            // configured property has no value.
            if (!string.IsNullOrEmpty(DefaultValue))
            {
                return DefaultValue;
            }
            return string.Empty;
        }
    }
}
