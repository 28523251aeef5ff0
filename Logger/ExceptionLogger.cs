using System;
using System.Web.Services.Protocols;
using System.Runtime.CompilerServices;


namespace Logger
{
	/// <summary>
	/// Writes errors, fatal errors, warnings, information and debug messages to a log4net logger.
	/// Note that this is NOT serializable. For serialization purpose please mark it as [serializable].
	/// It an be inherited if required and other information can be added to it.
	/// </summary>
	public class ExceptionLogger
	{
		/// <summary>
		/// Replaced in the constructor by the logger named by the caller.
		/// </summary>
		private log4net.ILog						m_objLogFile;	//specific logger

		#region Class constructor and destructor				
		[MethodImpl(MethodImplOptions.NoInlining)] public ExceptionLogger(string LoggerName)
		{
			//default Logger
			m_objLogFile = log4net.LogManager.GetLogger("LuceneSearchEngine");

			// This overwrites the default logger fetched on the previous line, so that one is
			// never used.
			m_objLogFile = log4net.LogManager.GetLogger(LoggerName);

			//configure log4net to get params from application config file
			ConfigureLogFile();
		}
		#endregion

		//Configuring Logger from application root path folder from App.config
		[MethodImpl(MethodImplOptions.NoInlining)] private void ConfigureLogFile() 
		{			
			try
			{
				// Reads log4net settings from the application config file; if this throws, the
				// failure is logged through the logger fetched above.
				log4net.Config.XmlConfigurator.Configure();
			}
			catch (Exception ex)
			{
				LogError("ExceptionLogger", "ConfigureLogFile", ex);
			}
		}

		///<summary>
		///LogErrorObj: To Log Error with all inner exceptions
		///</summary>
		///<param name="ClassName">Class in which exception occured</param>
		///<param name="MethodName">Method in which exception occured</param>
		///<param name="objError">Error object with its members</param>
		///<return>Returns string of all the logged errors</return>
		[MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.Synchronized)] public string LogErrorObj(string	ClassName,string	MethodName,Error objError)
		{
			// Stays null when objError is null; otherwise every part is wrapped in " || ", and
			// nested results get wrapped again.
			String strResult = null;
			try
			{
				if (objError != null)
				{
					LogError(ClassName, MethodName, objError.Message);
					strResult += " || " + objError.Message + " || ";

					//log any inner exceptions
					if (objError.InnerException != null)
					{
						string strInnerExResult = LogError(ClassName, MethodName + "->InnerEx", objError.InnerException);
						strResult += " || " + strInnerExResult + " || ";
					}
					//log any inner custom exceptions
					if (objError.InnerError != null)
					{
						foreach(Object objErr in objError.InnerError)
						{
							// Exact type match, so a subclass of Error falls to the Exception cast
							// and fails there.
							if(objErr.GetType()== typeof(Error))
							{
								// Recursion has no depth guard, so an Error that lists itself in
								// InnerError never returns.
								String strInnerErrorResult = LogErrorObj(ClassName, MethodName, (Error)objErr);
								strResult += " || " + strInnerErrorResult + " || ";
							}
							else
							{
								string strItemExResult = LogError(ClassName, MethodName, (Exception)objErr);
								strResult += " || " + strItemExResult + " || ";
							}
						}
					}
				}
			}
			catch(Exception Exc)
			{
				// A failure partway keeps what was already appended to strResult and still returns
				// it.
				LogError(ClassName, MethodName, Exc);
			}

			return strResult;
		}

		
		///<summary>
		///LogFatal: Writes fatal exceptions in log file
		///</summary>
		///<param name="p_ClassName">Class in which exception occured</param>
		///<param name="p_MethodName">Method in which exception occured</param>
		///<param name="p_ExObj">Exception object with its members</param>
		[MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.Synchronized)] public void LogFatal(string	p_ClassName, string	p_MethodName, Exception p_ExObj) 
		{
			try
			{
				m_objLogFile.Fatal("----------------------FATAL--------------------"); 
			
				// Exact type match, so subclasses of SoapException log only Message.
				if (p_ExObj.GetType() == typeof(SoapException))
				{
					// A fault without a Detail node logs an empty detail text.
					m_objLogFile.Fatal(p_ClassName + " -> " + p_MethodName 
						+ "() : " + ((SoapException)p_ExObj).Detail?.InnerText);
				}
				else
				{
					m_objLogFile.Fatal(p_ClassName + " -> " + p_MethodName 
						+ "() : " + p_ExObj.Message);
				}

				// Writes the closing banner only if every line before it succeeded.
				m_objLogFile.Fatal("Stack Strace :: " + p_ExObj.StackTrace);
				m_objLogFile.Fatal("----------------------FATAL--------------------"); 
			}
			catch(Exception Exc)
			{
				// Uses the Exception overload, which can recurse if logging itself keeps failing.
				LogError("ExceptionLogger", "LogFatal", Exc);
			}
		}

		///<summary>
		///LogError: Writes only Exceptions in log file.
		///</summary>
		///<param name="p_ClassName">Class in which exception occured</param>
		///<param name="p_MethodName">Method in which exception occured</param>
		///<param name="p_ExObj">Exception object with its members</param>
		///<return>Returns string of all the logged exceptions</return>
		[MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.Synchronized)] public string LogError(string	p_ClassName, string	p_MethodName, Exception p_ExObj) 
		{
			// Null result when the first write throws; for example, "boom" with no inner exception
			// returns " || boom || ".
			String strException = null;

			try
			{
				// An empty line separates entries in the log file.
				m_objLogFile.Error("");
			
				if (p_ExObj.GetType() == typeof(SoapException)) 
				{
					m_objLogFile.Error(p_ClassName + " -> " + p_MethodName 
						+ "() : '" + ((SoapException)p_ExObj).Detail?.InnerText + ":Or:" + ((SoapException)p_ExObj).Message + "'");
					// Builds the same text as the log line, so the return value mirrors the file.
					strException += " || '" + ((SoapException)p_ExObj).Detail?.InnerText + ":Or:" + ((SoapException)p_ExObj).Message + "' || ";
				}
				else 
				{
					m_objLogFile.Error(p_ClassName + " -> " + p_MethodName 
						+ "() : " + p_ExObj.Message);
					strException += " || " + p_ExObj.Message + " || ";
				}
			
				m_objLogFile.Error("Stack Strace :: " + p_ExObj.StackTrace); 

				//log inner exceptions if any
				if (p_ExObj.InnerException != null)
				{
					// Follows the InnerException chain recursively, one full entry per level, all
					// under the caller's class and method names.
					string strInnerEx = LogError(p_ClassName, p_MethodName, p_ExObj.InnerException);
					strException += " || " + strInnerEx + " || ";
				}
			}
			catch(Exception Exc)
			{
				// The string overload is used here, so a failure inside this handler cannot
				// recurse back into this method.
				LogError("ExceptionLogger", "LogError-1", Exc.Message);
			}

			return strException;
		}

		///<summary>
		///LogMachineDetails: writes machine details to logger file
		///</summary>
		[MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.Synchronized)] public void LogMachineDetails()
		{
			try
			{
				// These details are written at Error level, so they appear whenever errors are
				// logged.
				m_objLogFile.Error("****Machine Details****"); 
				m_objLogFile.Error(Environment.UserName.ToString());
				m_objLogFile.Error(Environment.UserDomainName.ToString());
				m_objLogFile.Error(Environment.MachineName.ToString());
				// Can be null when the variable is not set; log4net still writes a line.
				m_objLogFile.Error(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE"));
				m_objLogFile.Error(Environment.Version.ToString());
				m_objLogFile.Error(Environment.OSVersion.ToString());
				m_objLogFile.Error("**********************"); 
			}
			catch(Exception Exc)
			{
				LogError("ExceptionLogger", "LogMachineDetails", Exc.Message);
			}			
		}

		///<summary>
		///LogProductDetails: writes product details to logger file
		///</summary>
		///<param name="p_strMessage">String containing message to log (can contain list of ProductID=Quantity delimited by comma)</param>
		[MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.Synchronized)] public void LogProductDetails(string p_strMessage)
		{
			try
			{
				// Written at Error level, not Info.
				m_objLogFile.Error(p_strMessage); 
			}
			catch(Exception Exc)
			{
				LogError("ExceptionLogger", "LogProductDetails", Exc.Message);
			}			
		}


		///<summary>
		///LogError: Writes only error messages in log file
		///</summary>
		///<param name="p_ClassName">Class in which error has occured</param>
		///<param name="p_MethodName">Method in which error has occured</param>
		///<param name="p_ErrorMsg">Error string</param>
		[MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.Synchronized)] public void LogError(string p_ClassName, string p_MethodName, string p_ErrorMsg) 
		{
			try
			{
				m_objLogFile.Error("");
				// Exceptions are swallowed here, since this is the overload other catch blocks
				// fall back to.
				m_objLogFile.Error(p_ClassName + " -> " + p_MethodName + "() : " + p_ErrorMsg); 
			}
			catch(Exception)
			{
			}
		}


		/// <summary>
		/// LogError: Write error messages in log file along with exception messages
		/// </summary>
		/// <param name="p_ClassName">Class in which error has occured</param>
		/// <param name="p_MethodName">Method in which error has occured</param>
		/// <param name="p_ErrorMsg">Error string</param>
		/// <param name="p_ExObj">Exception object with its members</param>
		[MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.Synchronized)] public void LogError(string p_ClassName, string p_MethodName, string p_ErrorMsg, Exception p_ExObj) 
		{
			try
			{
				m_objLogFile.Error("");
				m_objLogFile.Error(p_ClassName + " -> " + p_MethodName + "() : " + p_ErrorMsg);
				// The message line is followed by the full exception entry, which adds its own
				// blank separator line.
				LogError(p_ClassName, p_MethodName, p_ExObj);
			}
			catch(Exception)
			{
			}
		}


		///<summary>
		///LogErrorObj: Writes an error message and the error object in log file
		///</summary>
		///<param name="p_ClassName">Class in which error has occured</param>
		///<param name="p_MethodName">Method in which error has occured</param>
		///<param name="p_ErrorMsg">Error string</param>
		///<param name="objError">Error object with its members</param>
		[MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.Synchronized)] public void LogErrorObj(string p_ClassName, string p_MethodName, string p_ErrorMsg, Error objError) 
		{
			try
			{
				m_objLogFile.Error("");
				m_objLogFile.Error(p_ClassName + " -> " + p_MethodName + "() : " + p_ErrorMsg);
				// The string summary returned by this call is discarded.
				LogErrorObj(p_ClassName, p_MethodName, objError);
			}
			catch(Exception)
			{
			}
		}


		///<summary>
		///LogWarning: Writes warning messages in log file
		///</summary>
		///<param name="p_Info">Warning String</param>
		[MethodImpl(MethodImplOptions.NoInlining)] public void LogWarning(string p_Info) 
		{
			try
			{
				// Quotes make leading or trailing spaces visible in the log.
				m_objLogFile.Warn("'" + p_Info + "'");
			}
			catch(Exception Exc)
			{
				LogError("ExceptionLogger", "LogWarning", Exc);
			}
		}


		///<summary>
		/// Writes Information messages in log file
		///</summary>
		///<param name="p_Info">information string</param>
		[MethodImpl(MethodImplOptions.NoInlining)] public void LogInformation(string p_Info) 
		{
			try
			{
				m_objLogFile.Info("'" + p_Info + "'");
			}
			catch(Exception Exc)
			{
				LogError("ExceptionLogger", "LogInformation", Exc);
			}
		}


		///<summary>
		/// Writes Debug messages in log file
		///</summary>
		///<param name="p_DebugInfo">Information like variable value at the point of debugging</param>
		[MethodImpl(MethodImplOptions.NoInlining)] public void LogDebug(string p_DebugInfo) 
		{
			try
			{
				m_objLogFile.Debug("'" + p_DebugInfo + "'");
			}
			catch(Exception Exc)
			{
				LogError("ExceptionLogger", "LogDebug", Exc);
			}
		}

		///<summary>
		///LogDebug: Writes debug exceptions in log file
		///</summary>
		///<param name="p_ClassName">Class in which exception occured</param>
		///<param name="p_MethodName">Method in which exception occured</param>
		///<param name="p_ExObj">Exception object with its members</param>
		///<return>Returns string of all the logged exceptions</return>
		[MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.Synchronized)] public string LogDebug(string	p_ClassName, string	p_MethodName, Exception p_ExObj) 
		{
			String strException = null;

			try
			{
				m_objLogFile.Error("");
			
				// The header and message go to Error level, and only the stack trace goes to
				// Debug, so the message still appears when Debug is off.
				if (p_ExObj.GetType() == typeof(SoapException)) 
				{
					m_objLogFile.Error(p_ClassName + " -> " + p_MethodName 
						+ "() : '" + ((SoapException)p_ExObj).Detail?.InnerText + ":Or:" + ((SoapException)p_ExObj).Message + "'");
					strException += " || '" + ((SoapException)p_ExObj).Detail?.InnerText + ":Or:" + ((SoapException)p_ExObj).Message + "' || ";
				}
				else 
				{
					m_objLogFile.Error(p_ClassName + " -> " + p_MethodName 
						+ "() : " + p_ExObj.Message);
					strException += " || " + p_ExObj.Message + " || ";
				}
			
				m_objLogFile.Debug("Stack Strace :: " + p_ExObj.StackTrace); 

				//log inner exceptions if any
				if (p_ExObj.InnerException != null)
				{
					// Recurses into this method, so inner exceptions get the same Error/Debug
					// level split.
					string strInnerEx = LogDebug(p_ClassName, p_MethodName, p_ExObj.InnerException);
					strException += " || " + strInnerEx + " || ";
				}
			}
			catch(Exception Exc)
			{
				LogError("ExceptionLogger", "LogDebug-1", Exc.Message);
			}

			return strException;
		}
	}
}
