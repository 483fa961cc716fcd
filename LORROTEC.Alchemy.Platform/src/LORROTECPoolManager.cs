using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Metadata;

namespace LORROTEC.Alchemy.Platform
{
	/// <summary>
	/// PoolManager allows clients to request that a PoolManager process an odbc request
	/// </summary>
	[Serializable]
	[SoapType(XmlNamespace = "http://schemas.microsoft.com/clr/nsassem/LORROTEC.Alchemy.Platform/PoolManager%2C%20Version%3D8.2.500.354%2C%20Culture%3Dneutral%2C%20PublicKeyToken%3Dnull", XmlTypeNamespace = "http://schemas.microsoft.com/clr/nsassem/LORROTEC.Alchemy.Platform/PoolManager%2C%20Version%3D8.2.500.354%2C%20Culture%3Dneutral%2C%20PublicKeyToken%3Dnull")]
	[ComVisible(true)]
	public class LORROTECPoolManager : MarshalByRefObject
	{
		/// <summary>
		/// InitializeLifetimeService allows the remoting system to keep a managed service alive
		/// Never time out... we govern our own services.
		/// </summary>
		/// <returns></returns>
        [SoapMethod(SoapAction = "http://schemas.microsoft.com/clr/nsassem/LORROTEC.Alchemy.Platform.LORROTECPoolManager/PoolManager#InitializeLifetimeService")]
        public override object  InitializeLifetimeService()
        {
            // A null lease tells .NET Remoting to keep this object alive for as long as its
            // AppDomain runs, so clients never lose it to lease expiry.
            return null;
        }


        /// <summary>
        /// ReSetPoolSize permits clients to change running pool sizes.
        /// </summary>
        /// <param name="MinimumPoolSize">Specifies how small the pool may become.</param>
        /// <param name="MaximumPoolSize">Specifies how large the pool may become.</param>
        [SoapMethod(SoapAction = "http://schemas.microsoft.com/clr/nsassem/LORROTEC.Alchemy.Platform.LORROTECPoolManager/PoolManager#ReSetPoolSize")]
        public bool    ReSetPoolSize(  int  MinimumPoolSize,
						            int  MaximumPoolSize  )
        {
			// As shown, this reports false for any pair of sizes, and neither value is checked or
			// stored.
			return false;
        }


		/// <summary>
		/// PING allows clients to determine whether the PoolManager is running
		/// </summary>
		[SoapMethod(SoapAction = "http://schemas.microsoft.com/clr/nsassem/LORROTEC.Alchemy.Platform.LORROTECPoolManager/PoolManager#PING")]
		public string  PING()
		{
			// Callers get null here, so a successful call shows the service answered, not the
			// returned text.
			return null;
		}


		/// <summary>
		/// ProcessString Accepts an XML RequestQuery string from calling clients and processes
		/// </summary>
		/// <param name="XMLRequest">Query string, formatted for XML deserialization, passed by client.</param>
		/// <param name="XMLResponse">Result XML formatted into a string (by serialization).</param>
		[SoapMethod(SoapAction = "http://schemas.microsoft.com/clr/nsassem/LORROTEC.Alchemy.Platform.LORROTECPoolManager/PoolManager#ProcessStringStr")]
		public int     ProcessStringStr( string  XMLRequest,
										 out string XMLResponse )
		{
			// C# requires an out parameter to be assigned on every return path, so the response is
			// set before returning.
			XMLResponse    = null;

			// This body returns 0 for every request, whatever the request string holds.
			return 0;
		}


		/// <summary>
		/// ShutDown allows clients to instruct the PoolManager to stop executing entirely
		/// </summary>
		[SoapMethod(SoapAction = "http://schemas.microsoft.com/clr/nsassem/LORROTEC.Alchemy.Platform.LORROTECPoolManager/PoolManager#ShutDown")]
		public ApplicationException ShutDown()
		{
			// Null means no exception is handed back to the caller.
			return null;
		}

	}
}
