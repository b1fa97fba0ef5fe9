// Stand-in for Unity's PlayerPrefsException: thrown when the preferences cannot be saved.
using System;

namespace UnityEngine
{
	public sealed class PlayerPrefsException : Exception
	{
		public PlayerPrefsException(string error) : base(error)
		{
		}
	}
}
