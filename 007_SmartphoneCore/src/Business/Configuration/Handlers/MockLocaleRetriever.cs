/*
 * Test retriever whose locale starts as the wildcard "*" and can be changed with SetLocale.
 */
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    public class MockStringLocaleRetriever : ILocaleRetriever
    {
        private string _localeId = "*";
        public void SetLocale(string value)
        {
            _localeId = value;
        }

        public string LocaleId => _localeId;
    }
}
