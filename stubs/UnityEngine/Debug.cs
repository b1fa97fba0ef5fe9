// Stand-in for Unity's Debug: log lines to standard output (warnings and errors marked), exceptions with their stack.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object s_lock = new object();

		static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (s_lock)
			{
				Console.Out.WriteLine(prefix + text);
				Console.Out.Flush();
			}
		}

		public static void Log(object message)
		{
			Write(string.Empty, message);
		}

		/// <summary>
		/// This stub ignores the context object, whereas Unity links the console entry to it.
		/// </summary>
		public static void Log(object message, Object context)
		{
			Write(string.Empty, message);
		}

		public static void LogWarning(object message)
		{
			Write("[warning] ", message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write("[warning] ", message);
		}

		public static void LogError(object message)
		{
			Write("[error] ", message);
		}

		public static void LogException(Exception exception)
		{
			Write("[exception] ", exception);
		}
	}
}
