/*
 * Looks up the IMapping for a source and destination type pair from the injected service provider,
 * so callers need not know which concrete mapper class does the work.
 */
using System;

namespace PoisonIvy.Common.Mapping {
    public class MappingFactory {
        private readonly IServiceProvider _serviceProvider;

        public MappingFactory(IServiceProvider serviceProvider) {
            _serviceProvider = serviceProvider;
        }

        public IMapping<TSource, TDest> GetMapper<TSource, TDest>() {
            return (IMapping<TSource, TDest>) _serviceProvider.GetService(typeof(IMapping<TSource, TDest>));
        }
    }
}
