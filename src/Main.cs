/*
 * Entry point: sets up AppKit, then runs its main loop with the command-line arguments.
 */
using AppKit;

namespace RMPD8
{
	static class MainClass
	{
		static void Main(string[] args)
		{
			NSApplication.Init();
			NSApplication.Main(args);
		}
	}
}
