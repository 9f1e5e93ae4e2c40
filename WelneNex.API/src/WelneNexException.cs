using System;

namespace WelneNex.API
{
	/// <summary>
	/// AuthenticationException descends from an <c>ApplicationException</c>, and is thrown
	/// when the login credentials are not authorized to call these APIs.
	/// </summary>
	public class AuthenticationException : ApplicationException
	{
		/// <summary>
		/// The constructor for an <c>AuthenticationException</c>
		/// </summary>
		/// <param name="sExceptionInfo">
		/// Some information about what happened.
		/// </param>
		protected internal AuthenticationException( string sExceptionInfo )
			: base(sExceptionInfo)
		{
		}
	}


    /// <summary>
    /// WelneNexResponseException descends from an <c>ApplicationException</c>, and is the
    /// general thrown exception for these APIs.
    /// </summary>
	public class WelneNexResponseException : ApplicationException
	{
		/// <summary>
		/// The constructor for a <c>WelneNexResponseException</c>
		/// </summary>
		/// <param name="sExceptionInfo">
		/// Some information about what happened.
		/// </param>
		protected internal WelneNexResponseException( string sExceptionInfo )
			: base(sExceptionInfo)
		{
		}
	}
}
