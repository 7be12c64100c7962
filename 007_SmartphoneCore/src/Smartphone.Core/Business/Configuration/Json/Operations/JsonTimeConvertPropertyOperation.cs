/*
 * Turns the date stored in a named property of the token into a string. TimeHelper converts it
 * using the IsLocal flag, and TimeFormat is applied when one is set. A missing, null or empty
 * value gives an empty string.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Json.Operations
{
    public class JsonTimeConvertPropertyOperation : IJsonPropertyOperation
    {
        public string TimeProperty
        {
            get;
            set;
        }

        public string TimeFormat
        {
            get;
            set;
        }

        public string SubToken
        {
            get;
            set;
        }

        public bool IsLocal
        {
            get;
            set;
        }

        public object GetProperty(JToken obj, EvaluationContext context)
        {
            var timeToken = obj[this.TimeProperty];
            if (timeToken is JValue && (timeToken as JValue).Value != null && !string.IsNullOrEmpty((timeToken as JValue).Value.ToString()))
            {
                // An empty or null TimeFormat falls back to the converted value's default
                // ToString().
                if (!string.IsNullOrEmpty(this.TimeFormat))
                {
                    return(TimeHelper.GetConvertedDateTime(timeToken, this.IsLocal)).ToString(this.TimeFormat);
                }
                else
                {
                    return(TimeHelper.GetConvertedDateTime(timeToken, this.IsLocal)).ToString();
                }
            }

            return string.Empty;
        }
    }
}
