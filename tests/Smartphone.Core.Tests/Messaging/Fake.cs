using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Smartphone.Core.Tests.Messaging
{
    /// <summary>
    /// A platform service the core asks for (device details, network state, push token...): it answers the members named
    /// (properties by their name) and the default of the member's type for any other.
    /// </summary>
    public class Fake<T> : DispatchProxy
    {
        private Dictionary<string, object> _answers;

        public static T With(params (string Member, object Answer)[] answers)
        {
            var fake = Create<T, Fake<T>>();
            ((Fake<T>)(object)fake)._answers = answers.ToDictionary(a => a.Member, a => a.Answer);
            return fake;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            var name = method.Name.StartsWith("get_") ? method.Name.Substring(4) : method.Name;
            if (_answers.TryGetValue(name, out var answer))
            {
                return answer;
            }
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }
}
