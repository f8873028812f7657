/*
 * Carries the error text of a failed ad load as ExchangeAdError.
 */
using System;

namespace Dsp.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string ExchangeAdError { get; set; }
    }
}
