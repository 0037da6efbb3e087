/*
 * Wraps UnityEngine.Debug logging and simple assertions in static methods marked Conditional.
 * Calls to them, including evaluation of their arguments, are removed at compile time unless DEBUG
 * (logs and warnings) or ASSERT (asserts) is defined. The Warning variants log only when their
 * condition is false, and the Assert variants throw UnityException instead of logging.
 */
using UnityEngine;
using System.Diagnostics;
public class Common{
	[Conditional("DEBUG")]
	public static void Log (object message){
		UnityEngine.Debug.Log(message);
	}
	
	[Conditional("DEBUG")]
	public static void Log(string format, params object[] args){
		// string.Format runs inside the method, so a format string that refers to more arguments
		// than are passed throws FormatException, and only in DEBUG builds.
		UnityEngine.Debug.Log(string.Format(format, args));
	}

	[Conditional("DEBUG")]
	public static void LogWarning(object message, Object context){
		UnityEngine.Debug.LogWarning(message, context);
	}
	
	[Conditional("DEBUG")]
	public static void LogWarning(Object context, string format, params object[] args){
		UnityEngine.Debug.LogWarning(string.Format(format, args), context);
	}
	
	[Conditional("DEBUG")]
	public static void Warning(bool condition, object message){
		if (!condition) UnityEngine.Debug.LogWarning(message);
	}
	
	[Conditional("DEBUG")]
	public static void Warning(bool condition, object message, Object context){
		if (!condition) UnityEngine.Debug.LogWarning(message, context);
	}
	
	[Conditional("DEBUG")]
	public static void Warning(bool condition, Object context, string format, params object[] args){
		if (!condition) UnityEngine.Debug.LogWarning(string.Format(format, args), context);
	}
	
	[Conditional("ASSERT")]
	public static void Assert(bool condition){
		if (!condition) throw new UnityException();
	}
	
	[Conditional("ASSERT")]
	public static void Assert(bool condition, string message){
		if (!condition) throw new UnityException(message);
	}

	[Conditional("ASSERT")]
	public static void Assert(bool condition, string format, params object[] args){
		if (!condition) throw new UnityException(string.Format(format, args));
	}
}
