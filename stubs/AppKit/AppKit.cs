// Stand-in for the AppKit controls of the host UI framework (Cocoa on macOS), which does not exist
// on Linux: controls kept in memory, with only the members that RMPD8 calls. NSApplication.cs
// creates them from the storyboard and drives them from standard input.
using System;
using System.Collections.Generic;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSBezelStyle
	{
		Rounded,
		SmallSquare
	}

	public enum NSTextAlignment
	{
		Left,
		Center
	}

	public enum NSCellStateValue
	{
		Off,
		On
	}

	public class NSColor : NSObject
	{
		NSColor(int red, int green, int blue, int alpha, string name)
		{
			CGColor = new CGColor(red, green, blue, alpha, name);
		}

		public CGColor CGColor { get; }

		public static NSColor LightGray => new NSColor(170, 170, 170, 255, "LightGray");
		public static NSColor Gray => new NSColor(128, 128, 128, 255, "Gray");
		public static NSColor Green => new NSColor(0, 255, 0, 255, "Green");
		public static NSColor Cyan => new NSColor(0, 255, 255, 255, "Cyan");
		public static NSColor Yellow => new NSColor(255, 255, 0, 255, "Yellow");
		public static NSColor Clear => new NSColor(0, 0, 0, 0, "Clear");
		public static NSColor ControlBackground => new NSColor(255, 255, 255, 255, "ControlBackground");
		public static NSColor ControlText => new NSColor(0, 0, 0, 255, "ControlText");
		public static NSColor SystemGreenColor => new NSColor(50, 200, 80, 255, "SystemGreen");

		public static NSColor FromRgb(int red, int green, int blue) => new NSColor(red, green, blue, 255, null);
	}

	public class NSView : NSObject
	{
		public bool WantsLayer { get; set; }
		public CALayer Layer { get; set; } = new CALayer();
		public bool Hidden { get; set; }
		public string ToolTip { get; set; }
		public bool AcceptsTouchEvents { get; set; }
	}

	public class NSControl : NSView
	{
		internal Action<NSObject> Action;

		public event EventHandler Activated;

		public nint Tag { get; set; }
		public virtual string StringValue { get; set; } = "";
		public NSTextAlignment Alignment { get; set; }

		public virtual int IntValue
		{
			get { int.TryParse(StringValue, out int value); return value; }
			set { StringValue = value.ToString(); }
		}

		// What typing into the control or dragging it does before the click.
		internal virtual void Type(string text)
		{
			StringValue = text;
		}

		internal virtual void Click()
		{
			Activated?.Invoke(this, EventArgs.Empty);
			Action?.Invoke(this);
		}
	}

	public class NSButton : NSControl
	{
		internal bool IsCheckbox;

		public string Title { get; set; } = "";
		public NSBezelStyle BezelStyle { get; set; }
		public bool Bordered { get; set; } = true;
		public NSCellStateValue State { get; set; }

		internal override void Click()
		{
			if (IsCheckbox)
				State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
			base.Click();
		}
	}

	public class NSSlider : NSControl
	{
		internal double MinValue;
		internal double DoubleValue;

		public double MaxValue { get; set; } = 1;
		public nint TickMarksCount { get; set; }

		public override int IntValue
		{
			get { return (int)DoubleValue; }
			set { DoubleValue = value; }
		}

		public override string StringValue
		{
			get { return DoubleValue.ToString(); }
			set { double.TryParse(value, out DoubleValue); }
		}

		// A drag stays within the range; the program itself may set any value.
		internal override void Type(string text)
		{
			if (double.TryParse(text, out double value))
				DoubleValue = Math.Max(MinValue, Math.Min(MaxValue, value));
		}
	}

	public class NSTextField : NSControl
	{
		public bool Editable { get; set; }
		public bool Bordered { get; set; } = true;

		internal override void Type(string text)
		{
			if (Editable)
				StringValue = text;
		}
	}

	public class NSComboBox : NSTextField
	{
		readonly List<NSObject> items = new List<NSObject>();

		public nint Count => items.Count;
		public NSObject[] Values => items.ToArray();

		public void Add(NSObject value)
		{
			items.Add(value);
		}

		public void RemoveAll()
		{
			items.Clear();
		}

		public void SelectItem(nint index)
		{
			if (index >= 0 && index < items.Count)
				StringValue = items[(int)index].ToString();
		}
	}

	public class NSTextView : NSView
	{
		string value = "";

		// The log view: what is added is written to standard output as it comes.
		public string Value
		{
			get { return value; }
			set
			{
				string text = value ?? "";
				Console.Write(text.StartsWith(this.value, StringComparison.Ordinal) ? text.Substring(this.value.Length) : text);
				this.value = text;
			}
		}

		/// <summary>
		/// Does nothing in this stub, while AppKit's NSTextView scrolls so that the given range of
		/// text becomes visible.
		/// </summary>
		public void ScrollRangeToVisible(NSRange range)
		{
		}
	}

	public class NSImageView : NSControl
	{
	}

	public class NSBox : NSView
	{
	}

	public class NSViewController : NSObject
	{
		/// <summary>
		/// The handle is ignored in this stub; in Xamarin.Mac this constructor binds the managed
		/// controller to its existing native object.
		/// </summary>
		public NSViewController(IntPtr handle)
		{
		}

		public virtual void ViewDidLoad()
		{
		}

		public virtual NSObject RepresentedObject { get; set; }
	}
}
