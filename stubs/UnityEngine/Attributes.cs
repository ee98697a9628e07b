// Stand-in for the Unity engine's script attributes and exceptions.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string name) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	// A non-public field that Instantiate copies like a public one.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}
}
