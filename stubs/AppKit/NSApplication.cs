// Stand-in for the host's part of the UI framework (Cocoa on macOS), which does not exist on Linux.
// Main loads Main.storyboard, creates the view controller and its outlets, then runs the main loop:
// each line of standard input clicks an outlet ("NAME", or "NAME TEXT" to type or drag first), an
// empty line prints the screen, and the program ends with standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
	public static class NSApplication
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		static readonly List<KeyValuePair<string, NSView>> outlets = new List<KeyValuePair<string, NSView>>();
		static Thread mainThread;

		/// <summary>
		/// Only records the calling thread as the main thread that Invoke compares against, whereas
		/// Xamarin.Mac's Init sets up the native runtime and must run before any other AppKit call.
		/// </summary>
		public static void Init()
		{
			mainThread = Thread.CurrentThread;
		}

		public static void Main(string[] args)
		{
			XElement scene = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Main.storyboard"))
				.Descendants("viewController").First();
			string customClass = (string)scene.Attribute("customClass");
			Type type = Assembly.GetEntryAssembly().GetTypes()
				.First(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == customClass);
			var controller = (NSViewController)Activator.CreateInstance(type, IntPtr.Zero);
			const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

			Dictionary<string, string> properties = scene.Element("connections").Elements("outlet")
				.ToDictionary(o => (string)o.Attribute("destination"), o => (string)o.Attribute("property"));
			foreach (XElement element in scene.Descendants())
			{
				if (!properties.TryGetValue((string)element.Attribute("id") ?? "", out string property))
					continue;
				NSView view = Create(element);
				type.GetProperty(property, members).SetValue(controller, view);
				outlets.Add(new KeyValuePair<string, NSView>(property, view));
				foreach (XElement action in element.Elements("connections").Elements("action"))
				{
					MethodInfo method = type.GetMethod(((string)action.Attribute("selector")).TrimEnd(':'), members);
					((NSControl)view).Action = sender => method.Invoke(controller, new object[] { sender });
				}
			}

			controller.ViewDidLoad();
			PrintScreen();

			var reader = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					string posted = line;
					queue.Add(() => HandleLine(posted));
				}
				queue.Add(null);
			});
			reader.IsBackground = true;
			reader.Start();

			Action work;
			while ((work = queue.Take()) != null)
				work();
		}

		// Runs at once on the main thread; from any other thread, posts to the main loop and waits.
		internal static void Invoke(Action action)
		{
			if (Thread.CurrentThread == mainThread)
			{
				action();
				return;
			}
			using (var done = new ManualResetEventSlim())
			{
				queue.Add(() =>
				{
					try
					{
						action();
					}
					finally
					{
						done.Set();
					}
				});
				done.Wait();
			}
		}

		static NSView Create(XElement element)
		{
			XElement cell = element.Elements().FirstOrDefault(e => (string)e.Attribute("key") == "cell") ?? new XElement("cell");
			string title = (string)cell.Attribute("title") ?? "";
			switch (element.Name.LocalName)
			{
				case "button":
					return new NSButton
					{
						Title = title,
						IsCheckbox = (string)cell.Attribute("type") == "check",
						State = (string)cell.Attribute("state") == "on" ? NSCellStateValue.On : NSCellStateValue.Off
					};
				case "slider":
					return new NSSlider
					{
						MinValue = (double?)cell.Attribute("minValue") ?? 0,
						MaxValue = (double?)cell.Attribute("maxValue") ?? 1,
						DoubleValue = (double?)cell.Attribute("doubleValue") ?? 0
					};
				case "textField":
					return new NSTextField { StringValue = title, Editable = (string)cell.Attribute("editable") == "YES" };
				case "comboBox":
					return new NSComboBox();
				case "textView":
					return new NSTextView();
				case "imageView":
					return new NSImageView();
				case "box":
					return new NSBox();
			}
			throw new NotSupportedException("No control for storyboard element " + element.Name);
		}

		static void HandleLine(string line)
		{
			if (line.Trim() == "")
			{
				PrintScreen();
				return;
			}
			int space = line.IndexOf(' ');
			string name = space < 0 ? line : line.Substring(0, space);
			NSView view = outlets.FirstOrDefault(o => o.Key == name).Value;
			if (view == null)
			{
				Console.WriteLine("No outlet named " + name);
				return;
			}
			if (view is NSControl control)
			{
				if (space >= 0)
					control.Type(line.Substring(space + 1));
				control.Click();
			}
		}

		static void PrintScreen()
		{
			Console.WriteLine("== screen ==");
			foreach (KeyValuePair<string, NSView> outlet in outlets)
				Console.WriteLine(outlet.Key.PadRight(16) + " " + Describe(outlet.Value));
			Console.WriteLine("== end ==");
		}

		static string Describe(NSView view)
		{
			string text;
			switch (view)
			{
				case NSButton button:
					text = button.IsCheckbox ? "checkbox \"" + button.Title + "\" " + button.State.ToString().ToLower() : "button \"" + button.Title + "\"";
					break;
				case NSSlider slider:
					text = "slider " + slider.IntValue + " of " + slider.MaxValue;
					break;
				case NSComboBox combo:
					text = "combo \"" + combo.StringValue + "\"";
					break;
				case NSTextField field:
					text = "text \"" + field.StringValue + "\"" + (field.Editable ? " editable" : "");
					break;
				case NSTextView log:
					text = "log of " + log.Value.Count(c => c == '\n') + " lines";
					break;
				default:
					text = view is NSBox ? "box" : "image";
					break;
			}
			if (view.Hidden)
				text += " hidden";
			if (view.Layer.BackgroundColor != null)
				text += " " + view.Layer.BackgroundColor;
			if (view.ToolTip != null)
				text += " tooltip \"" + view.ToolTip.Replace(Environment.NewLine, " / ") + "\"";
			return text;
		}
	}
}
