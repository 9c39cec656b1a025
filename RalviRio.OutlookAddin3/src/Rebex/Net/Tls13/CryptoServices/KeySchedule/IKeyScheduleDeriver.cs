/*
 * Provides the low-level key schedule steps: Extract yields a pseudorandom key, while DeriveSecret
 * and ExpandLabel yield secrets from deriver parameters.
 */
using System;
using Rebex.Net.Tls13.PseudoRandomComputation;

namespace Rebex.Net.Tls13.CryptoServices.KeySchedule
{
    internal interface IKeyScheduleDeriver : IDisposable
    {
        Secret DeriveSecret(KeyScheduleDeriverParameters keyScheduleDeriverParameters);

        Secret ExpandLabel(KeyScheduleDeriverParameters keyScheduleDeriverParameters);

        PseudoRandomKey Extract(KeyScheduleExtractParameters keyScheduleExtractParameters);
    }
}
