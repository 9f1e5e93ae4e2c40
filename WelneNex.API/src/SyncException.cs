using System;

namespace WelneNex.API {

	/// <summary>
	/// This class represents failures that occur on the API client related to synchronization.
	/// </summary>
	/// 
	public class SyncException : ApplicationException
	{
		/// <summary>
		/// Constructor that allows the caller to specify the exception info.
		/// param@ exceptionInfo Exception information string.
		/// </summary>
		///
		protected internal SyncException(string exceptionInfo) : base(exceptionInfo) {}
	}
}
