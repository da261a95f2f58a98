/*
 * Runs RmpUnit with two loopback units beside a panel and checks their exchange from both ends.
 * The panel is driven by outlet lines and the units by front-panel lines on RmpUnit's input.
 * Results come from the panel's screen and log, and from the lines RmpUnit prints as it receives
 * them ("ADDRESS < ..."). Outlet number n is channel n - 1 on the wire, in the form PATH CHANNEL 0
 * VALUE, and the using blocks dispose the panel before the units.
 */
using System.Collections.Generic;
using Xunit;

namespace RMPD8.Tests
{
	// The panel talking to the unit stand-in, both started as a person would.
	public class UnitExchangeTests
	{
		/// <summary>
		/// The first address is also the discovery address that RunningProgram gives both
		/// processes.
		/// </summary>
		const string TwoUnits = "127.0.0.2=Stage_Left 127.0.0.3=Stage_Right";
		const string Gain = "IO:Current/InCh/HAGain";
		const string Line = "IO:Current/InCh/Line";

		// Changes made on the units' front panels, each seen stored before the next.
		static void FrontPanel(RunningProgram units, params string[] changes)
		{
			foreach (string change in changes)
			{
				units.Send(change);
				units.Expect(" front panel " + change.Substring(change.IndexOf(' ') + 1) + "$");
			}
		}

		// Discovers the units and connects to the first, or to both.
		static RunningProgram ConnectedPanel(bool both = false)
		{
			// Connect goes to the first unit, which is selected after discovery; with both, the
			// second tab is then selected and connected, and it stays selected.
			var panel = RunningProgram.Panel();
			panel.Send("btnDiscover", "btnTCPConnect");
			panel.Expect("^Connect successful$");
			if (both)
			{
				panel.Send("btn_UnitID2", "btnTCPConnect");
				panel.Expect("^Connect successful$");
			}
			return panel;
		}

		[Fact]
		public void DiscoverListsTheUnits()
		{
			using (var units = RunningProgram.Units(TwoUnits))
			using (var panel = RunningProgram.Panel())
			{
				panel.Send("btnDiscover");
				panel.Expect("^Response Received");
				var screen = panel.Screen();
				// The tooltip's lines are printed joined by " / ", hence the wildcard before the
				// address.
				Assert.Matches("^button \"Stage_Left\" .*IP Address = 127.0.0.2\"$", screen["btn_UnitID1"]);
				Assert.Matches("^button \"Stage_Right\" .*IP Address = 127.0.0.3\"$", screen["btn_UnitID2"]);
				Assert.StartsWith("button \"---\"", screen["btn_UnitID3"]);
			}
			// With no units, RmpUnit binds discovery but sends no reply, so the panel is expected
			// to log a timeout.
			using (var units = RunningProgram.Units(""))
			using (var panel = RunningProgram.Panel())
			{
				panel.Send("btnDiscover");
				panel.Expect("^Response TimeOut$");
			}
		}

		[Fact]
		public void ConnectReachesTheUnit()
		{
			using (var units = RunningProgram.Units(TwoUnits))
			using (var panel = RunningProgram.Panel())
			{
				panel.Send("btnDiscover", "btn_Recall");
				panel.Expect("^Must Connect before Recall$");
				panel.Send("btnTCPConnect");
				panel.Expect("^Connect successful$");
				Assert.Contains(" Green ", panel.Screen()["btn_UnitID1"]);
				units.Expect("^127.0.0.2 client 127.0.0.1:\\d+ connected$");
			}
		}

		[Fact]
		public void SelectingATabLoadsItsUnit()
		{
			using (var units = RunningProgram.Units(TwoUnits))
			using (var panel = ConnectedPanel())
			{
				// 48V goes to unit 1; the selected, unconnected second tab is then expected
				// Yellow, the connected first tab #466113 and the empty third Gray, and unit 2's
				// 48V shows as off.
				panel.Send("btn_48V_1", "btn_UnitID2");
				var screen = panel.Screen();
				Assert.EndsWith(" Yellow tooltip \"Full Name = Stage_Right / IP Address = 127.0.0.3\"", screen["btn_UnitID2"]);
				Assert.Contains(" #466113 ", screen["btn_UnitID1"]);
				Assert.Contains(" Gray ", screen["btn_UnitID3"]);
				Assert.EndsWith(" LightGray", screen["btn_48V_1"]);

				panel.Send("btn_UnitID1");
				screen = panel.Screen();
				Assert.Contains(" Green ", screen["btn_UnitID1"]);
				Assert.EndsWith(" Green", screen["btn_48V_1"]);
			}
		}

		[Fact]
		public void ChannelControlsReachTheSelectedUnit()
		{
			using (var units = RunningProgram.Units(TwoUnits))
			using (var panel = ConnectedPanel())
			{
				panel.Send("btn_48V_1", "btn_Pad_2", "btn_HPF_3", "btn_Pol_4", "btn_Line_5", "btn_GC_6", "lbl_GainText_7 12",
					"sld_Gain_8 5", "sld_Gain_8 9", "btn_ChanId_1", "btn_ChanId_2", "btnIdentify", "bFPLock",
					"chk_EditEnable", "txt_Channel_1 Lead Vox");
				// Each Expect starts after the previous match, so these sets must arrive in this
				// order, with other lines allowed between them; the slider's two drags, 5 then 9,
				// need only end on 6.
				foreach (string line in new[] { "IO:Current/InCh/48VOn 0 0 1", "IO:Current/InCh/PadOn 1 0 1", "IO:Current/InCh/HPFOn 2 0 1",
					"IO:Current/InCh/PolOn 3 0 1", Line + " 4 0 1", "IO:Current/InCh/GainCmpOn 5 0 1", Gain + " 6 0 12", Gain + " 7 0 6",
					"IO:Event/InCh/Identify 0 0 1", "IO:Event/InCh/Identify 0 0 0", "IO:Event/InCh/Identify 1 0 1",
					"IO:Event/InCh/Identify 1 0 0", "IO:Event/Dev/Identify 0 0 1", "IO:Event/Dev/FPLock 0 0 1",
					"IO:Current/InCh/ChnName 0 0 Lead_Vox" })
					units.Expect("^127.0.0.2 < set " + line + "$");
			}
		}

		[Fact]
		public void RecallShowsTheUnitsValues()
		{
			using (var units = RunningProgram.Units(TwoUnits))
			{
				// Set before the panel connects and read back by Recall: channel 4 has
				// compensation on at 6, and channel 5 is in line mode with gain 20, which is under
				// the cap of 30.
				FrontPanel(units, "127.0.0.2 set " + Gain + " 1 0 40", "127.0.0.2 set IO:Current/InCh/48VOn 2 0 1",
					"127.0.0.2 set IO:Current/InCh/ChnName 0 0 Kick", "127.0.0.2 set IO:Event/Dev/FPLock 0 0 1",
					"127.0.0.2 set IO:Current/InCh/GainCmpOn 3 0 1", "127.0.0.2 set IO:Current/InCh/CmpGain 3 0 6",
					"127.0.0.2 set " + Line + " 4 0 1", "127.0.0.2 set " + Gain + " 4 0 20");
				using (var panel = ConnectedPanel())
				{
					panel.Send("btn_Recall");
					// Recall answers arrive over time, so the screen is polled until the lock and
					// the compensation value appear.
					panel.Shows("bFPLock", " Green$");
					panel.Shows("lbl_GCText_4", "^text \"6\"$");
					var screen = panel.Screen();
					Assert.StartsWith("slider 40 of 60", screen["sld_Gain_2"]);
					Assert.StartsWith("text \"40\"", screen["lbl_GainText_2"]);
					Assert.EndsWith(" Green", screen["btn_48V_3"]);
					Assert.Equal("text \"Kick\"", screen["txt_Channel_1"]);
					Assert.EndsWith(" Cyan", screen["btn_GC_4"]);
					Assert.EndsWith(" Green", screen["btn_Line_5"]);
					Assert.StartsWith("slider 20 of 30", screen["sld_Gain_5"]);
				}
			}
		}

		[Fact]
		public void NotificationsUpdateTheScreen()
		{
			using (var units = RunningProgram.Units(TwoUnits))
			using (var panel = ConnectedPanel())
			{
				// With no sender, RmpUnit notifies every connected client; the name keeps its
				// space because Handle splits into at most five words.
				FrontPanel(units, "127.0.0.2 set " + Gain + " 0 0 45", "127.0.0.2 set IO:Current/InCh/PadOn 0 0 1",
					"127.0.0.2 set IO:Current/InCh/ChnName 0 0 Lead Vox", "127.0.0.2 set IO:Event/Dev/FPLock 0 0 1");
				panel.Shows("bFPLock", " Green$");
				var screen = panel.Screen();
				Assert.StartsWith("slider 45 of 60", screen["sld_Gain_1"]);
				Assert.EndsWith(" Green", screen["btn_Pad_1"]);
				Assert.Equal("text \"Lead_Vox\"", screen["txt_Channel_1"]);

				// Line mode caps the gain; a channel outside 0..7 is passed over.
				FrontPanel(units, "127.0.0.2 set " + Line + " 0 0 1", "127.0.0.2 set IO:Current/InCh/48VOn 9 0 1",
					"127.0.0.2 set IO:Current/InCh/48VOn 1 0 1");
				// Notifications arrive in order, so channel 2's 48V turning green means the
				// line-mode change and the channel 9 change were handled first; the gain of 45 is
				// then held at 30.
				panel.Shows("btn_48V_2", " Green$");
				Assert.StartsWith("slider 30 of 30", panel.Screen()["sld_Gain_1"]);

				// Compensation turned on asks the unit for its value.
				FrontPanel(units, "127.0.0.2 set IO:Current/InCh/CmpGain 2 0 4", "127.0.0.2 set IO:Current/InCh/GainCmpOn 2 0 1");
				// RmpUnit answers this with its stored 4.
				units.Expect("^127.0.0.2 < get IO:Current/InCh/CmpGain 2 0$");
				panel.Shows("lbl_GCText_3", "^text \"4\"$");

				// The unit's echo of the panel's own change is not taken as a change: it would ask
				// for the compensation value (0) in place of the gain shown.
				panel.Send("lbl_GainText_2 12", "btn_GC_2");
				// RmpUnit sends "OK" only to the sender. The HPF reply follows the compensation
				// reply on the same connection, so waiting for it ensures the echo was handled;
				// read as a change, it would show RmpUnit's default 0 for the unset value.
				panel.Expect("^Processing : OK set IO:Current/InCh/GainCmpOn 1 0 1$");
				panel.Send("btn_HPF_2");
				panel.Expect("^Processing : OK set IO:Current/InCh/HPFOn 1 0 1$");
				Assert.Equal("text \"12\"", panel.Screen()["lbl_GCText_2"]);
			}
		}

		[Fact]
		public void TwoUnitsKeepTheirOwnValues()
		{
			using (var units = RunningProgram.Units(TwoUnits))
			using (var panel = ConnectedPanel(both: true))
			{
				// The panel starts on unit 2, so 48V goes to unit 2 and, after the switch, Pad
				// goes to unit 1.
				panel.Send("btn_48V_1", "btn_UnitID1", "btn_Pad_1");
				var screen = panel.Screen();
				Assert.EndsWith(" LightGray", screen["btn_48V_1"]);
				Assert.EndsWith(" Green", screen["btn_Pad_1"]);
				panel.Send("btn_UnitID2");
				screen = panel.Screen();
				Assert.EndsWith(" Green", screen["btn_48V_1"]);
				Assert.EndsWith(" LightGray", screen["btn_Pad_1"]);

				// The two units print from their own threads, in either order.
				string first = units.Expect("^127.0.0.(3 < set IO:Current/InCh/48VOn|2 < set IO:Current/InCh/PadOn) 0 0 1$");
				units.Expect(first.StartsWith("127.0.0.3") ? "^127.0.0.2 < set IO:Current/InCh/PadOn 0 0 1$" : "^127.0.0.3 < set IO:Current/InCh/48VOn 0 0 1$");
				// Saw searches all output, so these show that neither unit received the other's
				// set.
				Assert.False(units.Saw("^127.0.0.2 < set IO:Current/InCh/48VOn"));
				Assert.False(units.Saw("^127.0.0.3 < set IO:Current/InCh/PadOn"));
			}
		}

		[Fact]
		public void LostConnectionIsLogged()
		{
			using (var units = RunningProgram.Units(TwoUnits))
			using (var panel = ConnectedPanel())
			{
				// Killing RmpUnit closes its sockets; the panel is expected to log the loss within
				// 3 seconds.
				units.Kill();
				panel.Expect("^Connection with Server Lost at ", 3);
			}
		}

		[Fact]
		public void SwitchingToALineModeUnitKeepsItsStoredGain()
		{
			using (var units = RunningProgram.Units(TwoUnits))
			{
				// Unit 1 holds a channel 1 gain of 50; unit 2's channel 1 is in line mode with
				// gain 20.
				FrontPanel(units, "127.0.0.2 set " + Gain + " 0 0 50", "127.0.0.3 set " + Line + " 0 0 1", "127.0.0.3 set " + Gain + " 0 0 20");
				using (var panel = ConnectedPanel())
				{
					panel.Send("btn_Recall");
					panel.Shows("sld_Gain_1", "^slider 50 of 60");
					panel.Send("btn_UnitID2", "btnTCPConnect", "btn_Recall");
					panel.Shows("btn_Line_1", " Green$");
					// Switching away and back must show unit 2's stored 20 under its line-mode
					// maximum, not anything carried over from unit 1's 50.
					panel.Send("btn_UnitID1", "btn_UnitID2");
					Assert.StartsWith("slider 20 of 30", panel.Screen()["sld_Gain_1"]);
				}
			}
		}

		[Fact]
		public void NotifiedLineModeShowsTheCappedGainAndKeepsSending()
		{
			using (var units = RunningProgram.Units(TwoUnits))
			using (var panel = ConnectedPanel())
			{
				// Gain 33 followed by line mode is expected to show 30, still editable, and a
				// typed 25 must still reach the unit.
				FrontPanel(units, "127.0.0.2 set " + Gain + " 0 0 33", "127.0.0.2 set " + Line + " 0 0 1");
				panel.Shows("btn_Line_1", " Green$");
				Assert.Equal("text \"30\" editable", panel.Screen()["lbl_GainText_1"]);
				panel.Send("lbl_GainText_1 25");
				units.Expect("^127.0.0.2 < set " + Gain + " 0 0 25$");
			}
		}

		[Fact]
		public void UnitsNotifyingAtOnceKeepTheirOwnValues()
		{
			using (var units = RunningProgram.Units(TwoUnits))
			using (var panel = ConnectedPanel(both: true))
			{
				// Bursts from both units at once, each ending on values that no other line sets.
				for (int last = 51; last <= 55; last += 2)
				{
					var changes = new List<string>();
					for (int i = 0; i <= 400; i++)
					{
						int gain = i < 400 ? i % 50 : last;
						changes.Add("127.0.0.2 set " + Gain + " 0 0 " + gain);
						changes.Add("127.0.0.3 set " + Gain + " 1 0 " + (gain + 1));
					}
					units.Send(changes.ToArray());
					panel.Shows("sld_Gain_2", "^slider " + (last + 1) + " of 60", 30);
					Assert.StartsWith("slider 0 of 60", panel.Screen()["sld_Gain_1"]);
				}
				panel.Send("btn_UnitID1");
				var screen = panel.Screen();
				// Unit 1 kept its final 55 on channel 1, and its channel 2 was never set.
				Assert.StartsWith("slider 55 of 60", screen["sld_Gain_1"]);
				Assert.StartsWith("slider 0 of 60", screen["sld_Gain_2"]);
			}
		}
	}
}
