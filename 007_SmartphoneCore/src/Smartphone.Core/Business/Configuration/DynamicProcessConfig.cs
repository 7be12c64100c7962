/*
 * Top-level configuration that ties together processes, pages, navigation settings and reusable
 * form handlers. Single handlers and whole handler chains are each looked up by a string key.
 */
using System;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration
{
    public class DynamicProcessConfig
    {
        /// <summary>
        /// Every collection and the navigation object start empty rather than null, while
        /// ProcessConfigId and LastModified stay null until set.
        /// </summary>
        public DynamicProcessConfig()
        {
            Pages = new List<DynamicPage>();
            Processes = new List<DynamicProcess>();
            Navigation = new ProcessConfigNavigation();
            SharedFormHandlers = new Dictionary<string, IDynamicFormActionHandler>();
            SharedFormHandlerChains = new Dictionary<string, List<IDynamicFormActionHandler>>();
        }

        public string ProcessConfigId { get; set; }
        public List<DynamicProcess> Processes { get; set; }
        public List<DynamicPage> Pages { get; set; }
        public Dictionary<string, IDynamicFormActionHandler> SharedFormHandlers { get; set; }
        public Dictionary<string, List<IDynamicFormActionHandler>> SharedFormHandlerChains { get; set; }
        public ProcessConfigNavigation Navigation { get; set; }
        public bool InitialForm { get; set; }
        public DateTimeOffset? LastModified { get; set; }
    }
}
