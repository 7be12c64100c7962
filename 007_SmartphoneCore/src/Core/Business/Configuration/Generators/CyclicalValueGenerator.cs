/*
 * Hands out the configured strings in turn, starting again at the first after the last, and
 * returns null when none are configured.
 */
using Newtonsoft.Json;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Generators
{
    public class CyclicalValueGenerator : ValueGenerator
    {
        static readonly object syncObject = new object();
        private int _index = 0;

        public List<string> Values { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            if (Values == null || Values.Count == 0)
            {
                return null;
            }

            lock (syncObject)
            {
                // Wraps on the call after the last value: with three values, the fourth call reads
                // index 0; the same check covers a list that has shrunk.
                if (_index >= Values.Count)
                {
                    _index = 0;
                }

                return Values[_index++];
            }
        }
    }
}
