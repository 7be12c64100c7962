/*
 * Extension that returns a control's localized validation error text, chosen by LocaleHelper from
 * the validator's messages. It falls back to fixed English text when the control has no metadata
 * or its validator is not an IMessageValidator.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json;

using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.Core.Business;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Validators;

namespace Smartphone.App.Android.Business.Controls
{
    public static class ErrorHelpers
    {
        public static string GetErrorMessage(this IErrorHighlighting control)
        {
            IMessageValidator val = control.Metadata?.Validator as IMessageValidator;
            if (val != null)
            {
                return LocaleHelper.GetMessage(val.ErrorMessages).Message;
            }

            return "Invalid data entered";
        }
    }

}
