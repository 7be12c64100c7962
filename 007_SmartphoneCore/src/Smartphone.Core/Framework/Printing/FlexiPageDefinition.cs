using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Framework.Printing
{
    public class FlexiPrintPosition
    {
        public int X { get; set; }

        public int Y { get; set; }
    }

    public class FlexiPrintOperation
    {
        /// <summary>
        /// StartPosition has no default and stays null unless it is set.
        /// </summary>
        public FlexiPrintPosition StartPosition { get; set; }
    }

    /// <summary>
    /// Draw a straight line between 2 differerent positions
    /// </summary>
    public class FlexiPrintLine : FlexiPrintOperation
    {
        public FlexiPrintPosition EndPosition { get; set; }
    }

    public class FlexiPrintPageNumber : FlexiPrintOperation
    {
        public string FormatString { get; set; }
        public bool Center { get; set; }
        public float? FontSize { get; set; }
        public int MaxWidth { get; set; }
    }

    /// <summary>
    /// Draw an image to a box. If EndPosition does not overlap the current start position the image will be clipped to the bounding box. Image can be 
    /// retrieved from a dynamic resource or from a graphics configuration
    /// </summary>
    public class FlexiPrintImage : FlexiPrintOperation
    {
        public FlexiPrintPosition EndPosition { get; set; }

        //Dynamic image retrieval from resource
        public string ResourceName { get; set; }

        //Specific image configuration
        public DynamicImageControl ImageConfig { get; set; }

        public int? MaxHeight { get; set; }

        public int? MaxWidth { get; set; }
    }

    public class FlexiPrintSignature : FlexiPrintOperation
    {
        public string SignatureProperty { get; set; }
    }

    /// <summary>
    /// Inheriting FlexiPrintData means a barcode also carries Generator, FontSize, Center and
    /// MaxWidth.
    /// </summary>
    public class FlexiPrintBarcode : FlexiPrintData
    {
        public string Barcode { get; set; }
        public int? MaxHeight { get; set; }
        public int? PercentageWidth { get; set; }
    }

    public class FlexiPrintData : FlexiPrintOperation
    {
        public IPropertyGenerator Generator { get; set; }

        public float? FontSize { get; set; }

        /// <summary>
        /// Center the text within the box
        /// </summary>
        public bool Center { get; set; }

        public int MaxWidth { get; set; }
    }

    /// <summary>
    /// Repeatedly show the print detail for the next data set item, until the maximum height is reached.
    /// </summary>
    public class FlexiPrintDataSet : FlexiPrintOperation
    {
        public FlexiPrintDataSet()
        {
            // PrintDetails starts empty, so a data set without details can still be iterated
            // without a null check.
            PrintDetails = new List<FlexiPrintData>();
        }

        public string ListProperty { get; set; } // The path to the list of data

        public List<FlexiPrintData> PrintDetails { get; set; } // Instructions as to what should be printed for each item in the dataset

        public int MaxHeight { get; set; } // When the dataset reaches this path, the print operation ends
    }

    public class FlexiPageDefinition
    {
        /// <summary>
        /// Layout and CommonData start empty, so a definition that omits them still enumerates.
        /// DataSet stays null unless it is set.
        /// </summary>
        public FlexiPageDefinition()
        {
            Layout = new List<FlexiPrintOperation>();
            CommonData = new List<FlexiPrintOperation>();
        }

		//Describes what needs to be printed each time we move to a new page
        public List<FlexiPrintOperation> Layout { get; set; }

		//The initial print must happen every time we need to move to a new page
		public List<FlexiPrintOperation> CommonData { get; set; }

        public FlexiPrintDataSet DataSet { get; set; }
    }
}
