/*
 * Event data carrying the new FormState when a form's state changes.
 */
using System;
namespace Smartphone.Core.Business.Configuration
{
    public class FormStateChangeEventArgs : EventArgs
    {
        public FormStateChangeEventArgs(FormState state)
        {
            State = state;
        }

        public FormState State { get; set; }
    }
}
