/*
 * Turns exceptions into short user-facing messages and into full diagnostic dumps. Format and
 * Analyze pass an exception through a list of analyzer callbacks, which the static constructor
 * fills by calling RegisterBasicAnalyzers. Analyze walks that list from the last registered
 * callback to the first and stops at the first one that claims the exception, so anything
 * registered later takes priority over the basic set. PreserveStackTraceBeforeRethrow stores stack
 * traces in each exception's Data dictionary, and FormatExceptionInfo reads them back through
 * GetPreservedStackTrace when writing a dump. SafeFormatExceptionInfo wraps that dump with
 * fallbacks so it can run inside catch-all handlers.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Net;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Rebex.Net;
using Rebex.Mail;
using RalviRio.Common;
using RalviRio.Common.Interfaces;
using SR = RalviRio.Common.SR;

/// <summary>
/// This class takes an exception and generates formatted text that explains the problem.
/// </summary>
internal static class ExceptionFormatter
{
	/// <summary>
	/// An analyzer returns true to claim the exception and stop the chain. It may rewrite text and
	/// possiblyBug through the ref parameters, and a callback that returns false still leaves any
	/// change it made visible to the callbacks that run after it.
	/// </summary>
	public delegate bool AnalyzerCallback( Exception ex, ref string text, ref bool possiblyBug );

	/// <summary>
	/// Appends without checking for duplicates, so a callback registered twice runs twice. Because
	/// Analyze iterates backwards, the newest registration is consulted first.
	/// </summary>
	public static void Register( AnalyzerCallback analyzeMethod )
	{
		analyzeMethods.Add( analyzeMethod );
	}

	public static string Format( Exception ex )
	{
		string text;
		bool possiblyBug;

		// The possiblyBug verdict is computed but dropped here, so callers that need it must call
		// Analyze directly.
		Analyze( ex, out text, out possiblyBug );

		return text;
	}

	public static void Analyze( Exception ex, out string text, out bool possiblyBug )
	{
		// Unwraps only one level of TargetInvocationException, so the analyzers see the exception
		// thrown by the reflected method. If there is no inner exception, the wrapper itself is
		// analyzed.
		if ( ex is  System.Reflection.TargetInvocationException )
		{
			Exception innerEx = ( (  System.Reflection.TargetInvocationException )ex ).InnerException;
			if ( innerEx != null )
			{
				ex = innerEx;
			}
		}

		// This is the fallback result when no analyzer claims the exception: the raw message, with
		// possiblyBug left true.
		text = ex.Message;
		possiblyBug = true; // the more concrete the exception, the less likely its a bug

		// this loop needs to be backwards so that the more specific methods will overwrite the more general methods.
		for ( int i = analyzeMethods.Count - 1; i >= 0; i-- )
		{
			// Example: a custom analyzer registered after RegisterBasicAnalyzers sits at the end
			// of the list, so it runs before every basic analyzer and can override them by
			// returning true.
			AnalyzerCallback analyzeMethod = analyzeMethods[i];
			bool done = analyzeMethod( ex, ref text, ref possiblyBug );

			if ( done )
			{
				break;
			}
		}
	}

	/// <summary>
	/// Only these two types count. Other exception types, including those handled by other
	/// analyzers, return false unless they derive from one of them.
	/// </summary>
	public static bool IsTimeoutException( Exception ex )
	{
		return ex is System.TimeoutException || ex is ServerTimeoutException;
	}

	public static void RethrowIfTimeoutException( Exception ex )
	{
		// Non-timeouts return silently so the caller can rethrow them itself. Every timeout,
		// including an existing ServerTimeoutException, is replaced by a new
		// ServerTimeoutException that carries only the message, so the original stack trace and
		// inner exception are not attached.
		if ( IsTimeoutException( ex ) )
			throw new ServerTimeoutException( ex.Message );
	}

	/// <summary>
	///  configures basic exception analyzers: this method registers methods which 
	///  handle exceptions defined in Types assembly or which are know for system (and 
	///  .NET )exception hierarchies. 
	/// 
	///  This method shall be called to configure a new instance of this class.
	/// </summary>
	public static void RegisterBasicAnalyzers()
	{
		// Registration order is priority order in reverse: the analyzers at the bottom of this
		// list are checked first and those at the top last.
		Register( AnalyzeTypeInitializationException );
		Register( AnalyzeReflectionTypeLoadException );
		Register( AnalyzeApplicationException );
		Register( AnalyzeSocketException );
		Register( AnalyzeTimeoutException );
		Register( AnalyzeXLockTimeoutException );
		Register( AnalyzeTlsException );
		Register( AnalyzeWebException );
		Register( AnalyzeRemoteCertificateValidationException );
		Register( AnalyzeServerException );
		Register( AnalyzeUserErrorException );
		Register( AnalyzeServerAccessDeniedException );
		Register( AnalyzeServerCancelledException );
		Register( AnalyzeServerDisconnectedException );
		Register( AnalyzeServerTimeoutException );
		Register( AnalyzeServerUnavailableException );
		Register( AnalyzeServerLoginFailedException );
		Register( AnalyzeLoginDelayedException );
		Register( AnalyzeInvalidUserAgentException );
		Register( AnalyzeOutlookAddinUpgradeRequiredMfaException );
	}

	#region Analyze Methods

	private static bool AnalyzeTypeInitializationException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is TypeInitializationException )
		{
			TypeInitializationException typEx = (TypeInitializationException)ex;
			if ( typEx.InnerException != null )
			{
				// Formats the inner exception through the full analyzer chain, producing a message
				// of the form "outer message -> inner message". Nested initialization failures
				// recurse once for each level.
				text = ex.Message + " -> " + Format( typEx.InnerException );
			}
			else
			{
				text = ex.Message;
			}
			possiblyBug = true;
			return true;
		}

		return false;
	}

	private static bool AnalyzeReflectionTypeLoadException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is System.Reflection.ReflectionTypeLoadException )
		{
			System.Reflection.ReflectionTypeLoadException typEx = (System.Reflection.ReflectionTypeLoadException)ex;
			if ( ( typEx.LoaderExceptions != null ) && ( typEx.LoaderExceptions.Length >= 1 ) )
			{
				// Only the first loader exception is reported, even if several types failed to
				// load.
				text = ex.Message + " -> " + Format( typEx.LoaderExceptions[0] );
			}
			else
			{
				text = ex.Message;
			}
			possiblyBug = true;
			return true;
		}

		return false;
	}

	private static bool AnalyzeServerTimeoutException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is ServerTimeoutException )
		{
			text = SR.ExTimeout;
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeServerUnavailableException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is ServerUnavailableException )
		{
			text = SR.ExServerUnavailable;
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeXLockTimeoutException( Exception ex, ref string text, ref bool possiblyBug )
	{
		MaintenanceTimeoutException typedEx = ex as MaintenanceTimeoutException;
		if ( typedEx != null )
		{
			// A single exception type can map to either message: the server-unavailable text while
			// a maintenance task is running, and the timeout text otherwise.
			text = typedEx.MaintenanceTaskRunning ? SR.ExServerUnavailable : SR.ExTimeout;
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeTimeoutException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is System.TimeoutException )
		{
			text = SR.ExTimeout;
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeTlsException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is TlsException )
		{
			// Puts the generic trust-failure text first and appends details built from the TLS
			// exception's own message.
			text = SR.ExTlsTrustFailure + " " + SR.ExTlsTrustFailureDetails( ex.Message );
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeWebException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is WebException )
		{
			// Only trust failures are claimed. Every other WebException status returns false, so
			// it falls through to the remaining analyzers and, at worst, the raw message.
			if ( ( (WebException)ex ).Status == WebExceptionStatus.TrustFailure )
			{
				text = SR.ExTlsTrustFailure;
				possiblyBug = false;
				return true;
			}
		}
		return false;
	}

	private static bool AnalyzeRemoteCertificateValidationException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is ValidationException )
		{
			text = ex.Message;
			possiblyBug = false;
			return true;
		}
		return false;
	}

	private static bool AnalyzeServerAccessDeniedException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is ServerAccessDeniedException )
		{
			text = SR.ExAccessDenied;
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeServerLoginFailedException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is ServerLoginFailedException )
		{
			text = SR.ExLoginFailed;
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeLoginDelayedException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is LoginDelayedException )
		{
			// A delayed login deliberately shows the same text as a failed login.
			text = SR.ExLoginFailed;
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeOutlookAddinUpgradeRequiredMfaException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is OutlookAddinUpgradeRequiredMfaException )
		{
			text = SR.OutlookAddinUpgradeRequiredMfa;
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeInvalidUserAgentException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is InvalidUserAgentException )
		{
			text = ex.Message;
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeUserErrorException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is UserErrorException )
		{
			text = ex.Message;
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeServerException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is ServerException )
		{
			text = ex.Message;
			// Unlike the other server exceptions, a plain ServerException keeps possiblyBug true,
			// because its message comes straight from the exception.
			possiblyBug = true;
			return true;
		}

		return false;
	}

	private static bool AnalyzeSocketException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is SocketException )
		{
			text = SR.ExSocketError( ex.Message );
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeApplicationException( Exception ex, ref string text, ref bool possiblyBug )
	{
		// Checked close to last, so any ApplicationException subclass not claimed earlier ends up
		// here with its raw message and possiblyBug false.
		if ( ex is ApplicationException )
		{
			text = ex.Message;
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeServerCancelledException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is ServerCancelledException )
		{
			text = SR.ExCancelled;
			possiblyBug = false;
			return true;
		}

		return false;
	}

	private static bool AnalyzeServerDisconnectedException( Exception ex, ref string text, ref bool possiblyBug )
	{
		if ( ex is ServerDisconnectedException )
		{
			text = SR.ExDisconnected;
			possiblyBug = false;
			return true;
		}

		return false;
	}
	#endregion

	/// <summary>
	/// This method stores any stack trace inside duplicated exceptions.
	/// It should be called before re-throwing an exception.
	/// 
	/// the counter-part retrieval method GetPreservedStackTrace()
	/// can be used to retrieve the potentially lost stack trace information.
	/// </summary>
	public static void PreserveStackTraceBeforeRethrow( Exception ex )
	{
		// Every failure is swallowed so that preserving a stack trace can never interfere with the
		// rethrow that follows.
		try
		{
			if ( ex != null )
			{
				string stackTrace = ex.StackTrace;
				if ( !string.IsNullOrEmpty( stackTrace ) )
				{
					System.Collections.IDictionary exData = ex.Data;

					// The trace is stored only if the key is empty, so the first captured trace
					// survives later rethrows of the same exception object.
					if ( exData != null && exData[PreservedStackTraceDataKey] == null )
					{
						exData[PreservedStackTraceDataKey] = stackTrace;
					}
				}

				if ( ex.InnerException != null )
				{
					// Recurses down the whole inner-exception chain, so each wrapped exception
					// keeps its own trace.
					PreserveStackTraceBeforeRethrow( ex.InnerException );
				}
			}
		}
		catch { }
	}

	/// <summary>
	/// Retrieves a stack trace that might have been stored by PreserveStackTraceBeforeRethrow().
	/// </summary>
	public static string GetPreservedStackTrace( Exception ex )
	{
		try
		{
			// Returns null when the exception has no current stack trace, even if a trace was
			// stored in Data earlier.
			if ( ex != null && !string.IsNullOrEmpty( ex.StackTrace ) )
			{
				System.Collections.IDictionary exData = ex.Data;
				if ( exData != null )
				{
					return exData[PreservedStackTraceDataKey] as string;
				}
			}
		}
		catch { }

		return null;
	}

	/// <summary>
	/// Provides gutter style formatting for exception stack trace
	/// </summary>
	public static void FormatExceptionInfo( TextWriter writer, Exception ex )
	{
		// Writes the type name and message, then the live stack trace, then any preserved trace
		// and server details. It then recurses into the inner exception, so a chain of three
		// exceptions yields three sections separated by "*** Inner Exception ***" headers.
		writer.WriteLine( ex.GetType().FullName + ": " + ( ex.Message ?? string.Empty ) );
		writer.WriteLine( ex.StackTrace );

		string preservedStackTrace = GetPreservedStackTrace( ex );
		if ( preservedStackTrace != null )
		{
			writer.WriteLine();
			writer.WriteLine( "*** Preserved Stack Trace ***" );
			writer.WriteLine( preservedStackTrace );
		}

		if ( ex is ServerException )
		{
			string serverExInfo = ( (ServerException)ex ).ServerExceptionInfo;
			if ( serverExInfo != null )
			{
				writer.WriteLine();
				writer.WriteLine( "*** Server Exception Info ***" );
				writer.WriteLine( serverExInfo );
			}
		}

		if ( ex.InnerException != null )
		{
			writer.WriteLine();
			writer.WriteLine( "*** Inner Exception ***" );
			FormatExceptionInfo( writer, ex.InnerException );
		}
	}

	/// <summary>
	/// Convenience overload that collects the gutter-style output into a string through a
	/// StringWriter.
	/// </summary>
	public static string FormatExceptionInfo( Exception ex )
	{
		StringWriter writer = new StringWriter();
		FormatExceptionInfo( writer, ex );

		return writer.ToString();
	}

	/// <summary>
	/// Provides exception information in all scenarios, also in catch-all 
	/// exception handlers.
	/// </summary>
	/// <param name="ex">Exception object</param>
	/// <param name="retryCounter">Ignore</param>
	/// <returns>Gutter style exception representation</returns>
	public static string SafeFormatExceptionInfo( Exception ex, int retryCounter = 0 )
	{
		try
		{
			// First attempt: the full dump. Any failure, such as a null exception or a property
			// that throws, moves on to the fallbacks below.
			return FormatExceptionInfo( ex );
		}
		catch { }

		// formatting the exception failed, could be because inner exception does not serialize properly
		try
		{
			return ex.ToString();
		}
		catch ( Exception otherEx ) // ok, it doesn't help
		{
			// Each level adds one to the counter. Trace from 0: the ToString calls fail at
			// counters 1, 2 and 3, and each failure recurses on the new exception; the fourth
			// failure reaches 4 and returns null. At most four exceptions are therefore tried.
			retryCounter++;
			if ( retryCounter > 3 )
			{
				return null;
			}

			// serializing any inner exceptions does not help - serialize the exception causing the error
			return SafeFormatExceptionInfo( otherEx, retryCounter );
		}
	}

	#region Data

	/// <summary>
	/// Key under which the preserved stack trace is stored in Exception.Data. Both the store and
	/// the retrieval method must use the same key.
	/// </summary>
	private const string PreservedStackTraceDataKey = "RalviRio.PreservedStackTrace";

	/// <summary>
	/// The order of this list is the priority order that Analyze walks in reverse.
	/// </summary>
	private static List<AnalyzerCallback> analyzeMethods = new List<AnalyzerCallback>();

	// Nothing else registers the basic analyzers, so every user of Format gets them.
	static ExceptionFormatter()
	{
		RegisterBasicAnalyzers();
	}


	#endregion
}
