/*
 * Wrapper contract that adds the dynamic control type being wrapped to the IWrapper members.
 */
using Android.Content;
using Android.Views;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public interface IControlWrapper : IWrapper
    {
        DynamicControlType ControlType { get; }
    }
}
