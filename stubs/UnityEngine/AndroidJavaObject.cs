// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: there is no Android (no Java VM) here, so calls do nothing and return defaults.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		/// <summary>Calls a Java method: none runs here, so the result is default(T).</summary>
		public T Call<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		/// <summary>Reads a static Java field: none exists here, so the result is default(T).</summary>
		public T GetStatic<T>(string fieldName)
		{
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
