/*
 * Drives the built program with no unit to talk to, each test starting its own process through
 * RunningProgram.Panel and ending it on dispose. Inputs are outlet names, optionally followed by
 * text that is typed or dragged before the click. Results are read from a printed screen that maps
 * each outlet name to its described state, including the background colour.
 */
using Xunit;

namespace RMPD8.Tests
{
	// The panel without a unit: the program's start, driven as a person would.
	public class PanelTests
	{
		[Fact]
		public void StartShowsTheScreen()
		{
			using (var panel = RunningProgram.Panel())
			{
				var screen = panel.Screen();
				// The local address must be a dotted quad, and the hardware address must be twelve
				// upper-case hex digits with no separators.
				Assert.Matches(@"^text ""\d+\.\d+\.\d+\.\d+""$", screen["txtMyIP"]);
				Assert.Matches(@"^text ""[0-9A-F]{12}""$", screen["txtMacID"]);
				for (int n = 1; n <= 8; n++)
				{
					Assert.StartsWith("button \"---\"", screen["btn_UnitID" + n]);
					Assert.Equal("text \"Channel_" + n + "\"", screen["txt_Channel_" + n]);
					Assert.Equal("text \"0\" editable", screen["lbl_GainText_" + n]);
					Assert.Equal("text \"--\"", screen["lbl_GCText_" + n]);
				}
			}
		}

		[Fact]
		public void ChannelSwitchesToggle()
		{
			using (var panel = RunningProgram.Panel())
			{
				// The 7 typed into channel 3's gain is expected to appear as its compensation
				// value once compensation is on, and to give way to "--" when it is turned off.
				panel.Send("btn_48V_1", "btn_Pol_2", "lbl_GainText_3 7", "btn_GC_3");
				var screen = panel.Screen();
				Assert.EndsWith("Green", screen["btn_48V_1"]);
				// Polarity shows a hex value because its colour matches no named NSColor, so
				// CGColor.ToString prints #RRGGBB.
				Assert.EndsWith("#FF8000", screen["btn_Pol_2"]);
				Assert.EndsWith("Cyan", screen["btn_GC_3"]);
				Assert.Equal("text \"7\"", screen["lbl_GCText_3"]);

				panel.Send("btn_48V_1", "btn_GC_3");
				screen = panel.Screen();
				Assert.EndsWith("LightGray", screen["btn_48V_1"]);
				Assert.Equal("text \"--\"", screen["lbl_GCText_3"]);
			}
		}

		[Fact]
		public void TypedGainIsRoundedAndClamped()
		{
			using (var panel = RunningProgram.Panel())
			{
				// Worked cases: 12.5 rounds to 13, 75 and 1e3 (1000) clamp to 60, -4 clamps to 0,
				// and an unparsable abc leaves the earlier 20.
				panel.Send("lbl_GainText_1 12.5");
				Assert.StartsWith("slider 13 of 60", panel.Screen()["sld_Gain_1"]);
				panel.Send("lbl_GainText_1 75");
				var screen = panel.Screen();
				Assert.StartsWith("slider 60 of 60", screen["sld_Gain_1"]);
				Assert.StartsWith("text \"60\"", screen["lbl_GainText_1"]);
				panel.Send("lbl_GainText_1 -4");
				Assert.StartsWith("text \"0\"", panel.Screen()["lbl_GainText_1"]);
				panel.Send("lbl_GainText_1 20", "lbl_GainText_1 abc");
				Assert.StartsWith("text \"20\"", panel.Screen()["lbl_GainText_1"]);
				panel.Send("lbl_GainText_1 1e3");
				Assert.StartsWith("text \"60\"", panel.Screen()["lbl_GainText_1"]);
			}
		}

		[Fact]
		public void LineModeCapsGainAtThirty()
		{
			using (var panel = RunningProgram.Panel())
			{
				// Line mode is expected to lower both the maximum and the already set 45 to 30,
				// and to hold a later 40 at 30.
				panel.Send("lbl_GainText_1 45", "btn_Line_1", "lbl_GainText_1 40");
				var screen = panel.Screen();
				Assert.StartsWith("slider 30 of 30", screen["sld_Gain_1"]);
				Assert.StartsWith("text \"30\"", screen["lbl_GainText_1"]);

				panel.Send("btn_Line_1", "lbl_GainText_1 40");
				Assert.StartsWith("slider 40 of 60", panel.Screen()["sld_Gain_1"]);
			}
		}

		[Fact]
		public void OnlyOneChannelIdentifies()
		{
			using (var panel = RunningProgram.Panel())
			{
				panel.Send("btn_ChanId_2", "btn_ChanId_5");
				var screen = panel.Screen();
				for (int n = 1; n <= 8; n++)
					Assert.EndsWith(n == 5 ? "Green" : "#99FFFF", screen["btn_ChanId_" + n]);

				panel.Send("btn_ChanId_5");
				Assert.EndsWith("#99FFFF", panel.Screen()["btn_ChanId_5"]);
			}
		}

		[Fact]
		public void NamesAreTakenOnlyWhileEditing()
		{
			using (var panel = RunningProgram.Panel())
			{
				// With editing off the field is not editable, so the typed name is dropped; with
				// editing on, the space comes back as an underscore.
				panel.Send("txt_Channel_1 Lead Vox");
				Assert.Equal("text \"Channel_1\"", panel.Screen()["txt_Channel_1"]);

				panel.Send("chk_EditEnable", "txt_Channel_1 Lead Vox");
				var screen = panel.Screen();
				Assert.Equal("checkbox \"Edit names\" on", screen["chk_EditEnable"]);
				Assert.Equal("text \"Lead_Vox\" editable", screen["txt_Channel_1"]);

				panel.Send("chk_EditEnable", "txt_Channel_2 Bass");
				Assert.Equal("text \"Channel_2\"", panel.Screen()["txt_Channel_2"]);
			}
		}

		[Fact]
		public void KnobMovesOneStepPerEvent()
		{
			using (var panel = RunningProgram.Panel())
			{
				// A first drag jumps straight to 20, but a second drag on the same slider advances
				// only one step, to 21; the slider moved last shows #99FF99 and the other falls
				// back to LightGray.
				panel.Send("sld_Gain_2 20");
				Assert.Equal("slider 20 of 60 #99FF99", panel.Screen()["sld_Gain_2"]);
				panel.Send("sld_Gain_2 25", "sld_Gain_1 3");
				var screen = panel.Screen();
				Assert.Equal("slider 21 of 60 LightGray", screen["sld_Gain_2"]);
				Assert.StartsWith("text \"21\"", screen["lbl_GainText_2"]);
				Assert.Equal("slider 3 of 60 #99FF99", screen["sld_Gain_1"]);
			}
		}

		[Fact]
		public void UnknownNameIsAnswered()
		{
			using (var panel = RunningProgram.Panel())
			{
				panel.Send("btn_Nothing");
				panel.Expect("^No outlet named btn_Nothing$");
			}
		}
	}
}
