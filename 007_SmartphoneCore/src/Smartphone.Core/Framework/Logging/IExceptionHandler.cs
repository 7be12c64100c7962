/*
 * Reports exceptions with string key/value data. AutoEnrich is a read-only flag.
 */
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Framework.Logging
{
    public interface IExceptionHandler
    {
        void Report(Exception e, IDictionary<string, string> data);
        bool AutoEnrich { get; }
    }
}
