using System;

namespace Smartphone.Core.Business.DynamicForms
{
    /// <summary>
    /// Event arguments for loading.
    /// </summary>
    /// <seealso cref="EventArgs" />
    public class LoadingEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is loading.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is loading; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoading { get; set; }
    }
}
