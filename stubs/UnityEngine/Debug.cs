// Stand-in for the engine's Debug log: writes to the console and to Host.log.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string line)
		{
			Console.WriteLine(line);
			Host.log.Add(line);
		}

		public static void Log(object message)
		{
			Write(message == null ? "Null" : message.ToString());
		}

		/// <summary>
		/// Context is ignored; the engine uses it to link the message to an object in the editor.
		/// </summary>
		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Write("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Host.log.Add("Exception: " + exception.GetType().Name + ": " + exception.Message);
			Console.WriteLine("Exception: " + exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}
	}
}
