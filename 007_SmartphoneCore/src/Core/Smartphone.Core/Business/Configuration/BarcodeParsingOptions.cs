/*
 * Holds GS1 barcode parsing settings: an on/off switch, a BarcodeAI string, and RequiredAIs
 * pairing strings with validators, all marked IgnoreField.
 */
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Framework.DbUtility;
using System;

namespace Smartphone.Core.Business.Configuration
{
    public class BarcodeParsingOptions
    {
        [IgnoreField]
        public bool EnableGS1Parsing { get; set; }

        [IgnoreField]
        public string BarcodeAI { get; set; }

        [IgnoreField]
        public Tuple<string, IValidator>[] RequiredAIs { get; set; }
    }
}
