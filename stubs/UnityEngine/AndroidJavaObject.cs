// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: there is no Android (no Java VM) here, so calls do nothing and return defaults (a Java object result is a blank AndroidJavaObject, so chained calls reach their default too).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		/// <summary>Calls a Java method: none runs here, so the result is default(T), or a blank Java object.</summary>
		public T Call<T>(string methodName, params object[] args)
		{
			return Blank<T>(methodName);
		}

		/// <summary>Reads a static Java field: none exists here, so the result is default(T), or a blank Java object.</summary>
		public T GetStatic<T>(string fieldName)
		{
			return Blank<T>(fieldName);
		}

		static T Blank<T>(string name)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(name);
			}
			return default(T);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
