// Stand-in for CoreGraphics' and CoreAnimation's colour and layer, part of the host UI framework
// (Cocoa on macOS) that does not exist on Linux: only the members that RMPD8 calls.
using System;

namespace CoreGraphics
{
	// Equal by components: RMPD8 reads its on/off states back from colours with ==.
	public class CGColor : IEquatable<CGColor>
	{
		readonly int red, green, blue, alpha;
		readonly string name;

		internal CGColor(int red, int green, int blue, int alpha, string name)
		{
			this.red = red;
			this.green = green;
			this.blue = blue;
			this.alpha = alpha;
			this.name = name;
		}

		public bool Equals(CGColor other) => !(other is null) && red == other.red && green == other.green && blue == other.blue && alpha == other.alpha;

		public override bool Equals(object obj) => Equals(obj as CGColor);

		public override int GetHashCode() => (((alpha * 256 + red) * 256) + green) * 256 + blue;

		public static bool operator ==(CGColor a, CGColor b) => a is null ? b is null : a.Equals(b);

		public static bool operator !=(CGColor a, CGColor b) => !(a == b);

		// Catalogue colours show their name, others their hex value.
		public override string ToString() => name ?? string.Format("#{0:X2}{1:X2}{2:X2}", red, green, blue);
	}
}

namespace CoreAnimation
{
	public class CALayer
	{
		public CoreGraphics.CGColor BackgroundColor { get; set; }
	}
}
