/*
 * Forwards reported exceptions and their key-value data to App Center as handled errors through
 * Crashes.TrackError, and always answers true for AutoEnrich.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;

namespace Smartphone.Core.Framework.Logging
{
    public class AppCenterExceptionHandler : IExceptionHandler
    {
        public void Report(Exception e, IDictionary<string, string> data)
        {
            Crashes.TrackError(e, data);
        }

        public bool AutoEnrich
        {
            get { return true; }
        }
    }
}
