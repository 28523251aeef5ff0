using System;
using System.Collections;

namespace Logger
{
	/// <summary>
	/// This is a sample error class. This class can be further enhanced to suit your needs,
	/// however this is enough for general usage. The class has been left without comments intentionally.
	/// Also note that this is NOT serializable. For serialization purpose please mark it as [serializable].
	/// </summary>
	public class Error 
	{
		#region member variables and constructors
		public string Message;								//Custom Message for error
		public Exception InnerException;					//Standard .NET Exception
		/// <summary>
		/// Items may be Error objects, logged recursively, or anything else, which is cast to
		/// Exception and throws if it is not one.
		/// </summary>
		public ArrayList InnerError;
		/// <summary>
		/// Not read by ExceptionLogger.
		/// </summary>
		public bool isMultiple;

		public Error (){	}
		#endregion
	}
}
