using System;
using System.Diagnostics;
using System.Resources;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Metadata;

namespace LORROTEC.Alchemy.Platform
{
    /// <summary>PoolPerfMon wraps PerformanceCounters published by the Alchemy Pool Driver, so that Alchemy administrators
    /// can use a single method call to initiate monitoring</summary>
    [Serializable]
    [SoapType(XmlNamespace = "http://schemas.microsoft.com/clr/nsassem/LORROTEC.Alchemy.Platform/PoolManager%2C%20Version%3D8.2.500.354%2C%20Culture%3Dneutral%2C%20PublicKeyToken%3Dnull", XmlTypeNamespace = "http://schemas.microsoft.com/clr/nsassem/LORROTEC.Alchemy.Platform/PoolManager%2C%20Version%3D8.2.500.354%2C%20Culture%3Dneutral%2C%20PublicKeyToken%3Dnull")]
    [ComVisible(true)]
    public class PoolPerfMon
    {
        /// <summary>
        /// LocalizationRM is the locale-specific ResourceManager for PoolDriver performance counters.
        /// </summary>
        [SoapField(Embedded = true)]
        public ResourceManager LocalizationRM;

        /// <summary>
        /// RequestsTotal displays the total number of requests serviced by the pool.
        /// </summary>
        [SoapField(Embedded = true)]
        public PerformanceCounter RequestsTotal;

        /// <summary>
        /// RequestsQueued displays how many requests are queued, awaiting processing.
        /// </summary>
        [SoapField(Embedded = true)]
        public PerformanceCounter RequestsQueued;

        /// <summary>
        /// RequestsTimedOut reports the number of requests that timed out and were terminated.
        /// </summary>
        [SoapField(Embedded = true)]
        public PerformanceCounter RequestsTimedOut;

        /// <summary>
        /// RequestAvgResponseTime reports average response time (in seconds and fractions).
        /// </summary>
        [SoapField(Embedded = true)]
        public PerformanceCounter RequestAvgResponseTime;

        /// <summary>
        /// AlchemyInstancesActive reports how many instances of Alchemy are running in memory (active).
        /// </summary>
        [SoapField(Embedded = true)]
        public PerformanceCounter AlchemyInstancesActive;
    }
}
