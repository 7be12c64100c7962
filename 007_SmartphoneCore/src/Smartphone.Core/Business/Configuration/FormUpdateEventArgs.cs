/*
 * Two event-data types: one carries FormUpdate flags describing what changed on a form, and the
 * other names the control to focus.
 */
using System;
namespace Smartphone.Core.Business.Configuration
{
    public class FormUpdateEventArgs : EventArgs
    {
        public FormUpdateEventArgs(FormUpdate flags)
        {
            FormUpdateFlags = flags;
        }

        public FormUpdate FormUpdateFlags { get; set; }
    }

    public class FocusEventArgs : EventArgs
    {
        public string ControlName { get; set; }
        public FocusEventArgs(string name = null)
        {
            ControlName = name;
        }
    }
}
