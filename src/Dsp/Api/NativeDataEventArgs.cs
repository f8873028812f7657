using System;

namespace Dsp.Api
{
    /// <summary>
    /// Dsp native ad event arguments.
    /// </summary>
    public class NativeDataEventArgs : EventArgs
    {
        /// <summary>
        /// Set by whoever raises the event; handlers get null if it was never assigned.
        /// </summary>
        public NativeAdData NativeAdData { get; set; }
    }
}
