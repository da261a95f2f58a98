// Stand-in for the Foundation part of the host UI framework (Cocoa on macOS), which does not exist
// on Linux: only the members that RMPD8 calls. See NSApplication.cs for how the program runs here.
using System;

namespace Foundation
{
	public class NSObject
	{
		public void InvokeOnMainThread(Action action)
		{
			AppKit.NSApplication.Invoke(action);
		}

		public virtual void Dispose()
		{
		}
	}

	public class NSString : NSObject
	{
		readonly string value;

		public NSString(string value)
		{
			this.value = value;
		}

		public static explicit operator string(NSString str) => str?.value;

		public static explicit operator NSString(string str) => str == null ? null : new NSString(str);

		public override string ToString() => value;
	}

	public struct NSRange
	{
		public nint Location;
		public nint Length;

		public NSRange(nint location, nint length)
		{
			Location = location;
			Length = length;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class OutletAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ActionAttribute : Attribute
	{
		public ActionAttribute(string selector)
		{
		}
	}
}
