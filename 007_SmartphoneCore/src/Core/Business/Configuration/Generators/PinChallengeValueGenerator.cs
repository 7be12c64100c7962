/*
 * Returns a random four-digit challenge number drawn from a shared cryptographic generator.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System;
using System.Security.Cryptography;

namespace Smartphone.Core.Business.Configuration.Generators
{
    public class PinChallengeValueGenerator : ValueGenerator
    {
        private static readonly RandomNumberGenerator _rnd = RandomNumberGenerator.Create();

        public override object GetValue(EvaluationContext context)
        {
            var bytes = new byte[4];
            // The generator instance is static, so access to it is serialized.
            lock (_rnd)
            {
                _rnd.GetBytes(bytes);
            }

            // The remainder runs from 0 to 8998, so the result is a number from 1000 to 9998.
            return 1000 + (int)(BitConverter.ToUInt32(bytes, 0) % 8999);
        }
    }
}
