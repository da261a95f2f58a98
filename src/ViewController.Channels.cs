/*
 * Keeps a cache of eight input channels' settings for each of up to eight remote units. User
 * changes go out as text set commands over the selected unit's TCP stream. OK get replies and
 * NOTIFY set pushes come back into the cache and, for the unit on screen, into the controls.
 * Button handlers use a button's layer colour as its on/off state, send the new value, then store
 * it at [UnitId, channel]. Received bytes arrive on a socket callback thread and are cut into
 * lines per unit; each control change is marshalled to the main thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

using AppKit;
using Foundation;
using CoreGraphics;
using System.Net.NetworkInformation;
using System.Threading;

namespace RMPD8
{
	public partial class ViewController : NSViewController
	{
        #region tx/rx Strings
        /// <summary>
        /// Line terminator appended to every outgoing command; ViewDidLoad sets it to a single LF,
        /// and chEnding is the matching char the parser expects at the end of a received line.
        /// </summary>
        string strEnding;
        char chEnding;

		/// <summary>
		/// Signalled by ConnectCallback once the socket is connected and receiving;
		/// btnTCPConnect_Click resets it before connecting and waits on it for up to two seconds.
		/// </summary>
		private static ManualResetEvent connectDone = new ManualResetEvent(false);
		private static ManualResetEvent sendDone = new ManualResetEvent(false);
		private static ManualResetEvent receiveDone = new ManualResetEvent(false);

        private static string response = string.Empty;
		/// <summary>
		/// Per-unit receive buffer holding the text after the last LF, so a line split across two
		/// reads is completed by the next one; a null entry concatenates as empty.
		/// </summary>
		private static string[] ReceivedString = new string[8];

        /// <summary>
        /// Stream for each unit slot, indexed like UnitId; ConnectCallback fills it, and every
        /// command writer and ParameterRecall use the entry of the selected unit.
        /// </summary>
        private NetworkStream[] stm = new NetworkStream[8];


        #region RMP32
        /// <summary>
        /// Parameter paths sent as the third word of each command and matched against words[2] of
        /// received lines by exact string equality, so any change here must match both directions.
        /// </summary>
        string str48Von = "IO:Current/InCh/48VOn";
        string strGain = "IO:Current/InCh/HAGain";
        string strHPF = "IO:Current/InCh/HPFOn";
        string strPAD = "IO:Current/InCh/PadOn";
        string strPOL = "IO:Current/InCh/PolOn";
        string strGainComp = "IO:Current/InCh/GainCmpOn";
        string strGainCompValue = "IO:Current/InCh/CmpGain";
        string strChannelIdentify = "IO:Event/InCh/Identify";
        string strLine = "IO:Current/InCh/Line";
        string strFPLock = "IO:Event/Dev/FPLock";
        string strChannelName = "IO:Current/InCh/ChnName";

		#endregion RMP32

		/// <summary>
		/// Tokens the parser checks in words[0] and words[1]: a line is handled only for OK
		/// followed by get, or NOTIFY followed by set.
		/// </summary>
		string strOK = "OK";
		string strNOTIFY = "NOTIFY";
		string strSet = "set";
		string strGet = "get";
		string strCRLF = "\r\n\n\n";
		string strLF = "\n";
		string strCR = "\r";
		char chLF = '\n';

        /// <summary>
        /// Indices into ParameterNames, passed to SendToRMP as its Param argument; index 0 is never
        /// assigned, and cName = 10 is the largest, so ParameterNames needs 11 slots.
        /// </summary>
        int cGAIN = 1;
        int cHPF = 2;
        int c48VON = 3;
        int cPad = 4;
        int cPol = 5;
        int cGC = 6;
        int cGCValue = 7;
        int cIdentify = 8;
        int cLine = 9;
        int cName = 10;

        #endregion Strings

        #region INT parameters
        /// <summary>
        /// Cached settings per [unit, channel], both 0..7. The int arrays hold 0 for off and 1 for
        /// on, ChannelGain holds the gain value, and ChannelGCValue holds the text shown for gain
        /// compensation, "--" when it is off.
        /// </summary>
        private int[,] ChannelGain = new int[8,8]; // Fader gain
        private int[,] ChannelPad = new int[8, 8];   // 1
        private int[,] ChannelPol = new int[8, 8];   // 1
        private int[,] ChannelLine = new int[8, 8];   // 1
        private int[,] Channel48Von = new int[8, 8];  // 1
        private int[,] ChannelHPF = new int[8, 8];    // 1
        private int[,] ChannelGC = new int[8, 8];     // 1
        private string[,] ChannelGCValue = new string[8, 8];     // 1

        /// <summary>
        /// Per-unit front panel lock (0 or 1) and identify state: -1 for none, 0..7 for the
        /// identified channel, or 256 when the whole unit is identifying.
        /// </summary>
        private int[] UnitFPLock = new int[8];
        private int[] UnitIdentify = new int[8];

        /// <summary>
        /// Channel names per [unit, channel]; spaces are stored as underscores so a name stays one
        /// word of a space-separated command.
        /// </summary>
        private string[,] ChannelNames = new string[8, 8];

        /// <summary>
        /// Discovered IP per unit slot, or "---" while the slot is empty; connecting and recall
        /// skip slots holding "---".
        /// </summary>
        string[] UnitIP = new string[8];
		#endregion INT parameters


		public ViewController (IntPtr handle) : base (handle)
		{


		}



	
		/// <summary>
		/// Order matters here: the control arrays and ParameterNames must exist before BuildUI
		/// fills and wires them, and txtMyIP and txtMacID are filled for discovery to read later.
		/// InitUnitArrays runs last because it paints bUnitID[0], which BuildUI assigns.
		/// </summary>
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

            strEnding = strLF;
            chEnding = chLF;
            // These arrays have 16 slots, but BuildUI fills and every loop uses only the first
            // eight.
            lChannel = new NSTextField[16];
            lGain = new NSSlider[16];
            b48V = new NSButton[16];
            bHPF = new NSButton[16];
            bPad = new NSButton[16];
            bPol = new NSButton[16];
            bGC = new NSButton[16];
            lGainText = new NSTextField[16];
            lGCText = new NSTextField[16];
            bLine = new NSButton[16];
            bUnitID = new NSButton[8];
            bChanId = new NSButton[8];

            ParameterNames = new string[11];
            ParameterNames[c48VON] = str48Von;
            ParameterNames[cGAIN] = strGain;
            ParameterNames[cHPF] = strHPF;
            ParameterNames[cPad] = strPAD;
            ParameterNames[cPol] = strPOL;
            ParameterNames[cGC] = strGainComp;
            ParameterNames[cGCValue] = strGainCompValue;
            ParameterNames[cIdentify] = strChannelIdentify;
            ParameterNames[cLine] = strLine;
            ParameterNames[cName] = strChannelName;

            GetMyIP();
			FetchMacId();

            cboRemoteIP.RemoveAll();
            cboRemoteIP.Add(new NSString("0.0.0.0")); // placeholder entry
            cboRemoteIP.SelectItem(0);

            BuildUI();
            InitUnitArrays();
        }


		/// <summary>
		/// Runs when a gain slider is activated. The first activation only highlights the slider
		/// and stores its position in Tag; while it is already highlighted, a later activation goes
		/// through knob_ValueChanged, which sends the gain. All other sliders lose their highlight,
		/// so only one slider is armed at a time.
		/// </summary>
		private void knob_Clicked(object Sender, EventArgs e)
		{
			// Finds the channel by comparing the sender with each slider, because a slider's Tag
			// holds its last value, not its index.
			int num = 0;
			for (num = 0; num < 8; num++)
			{
				if (Sender == lGain[num])
					break;
			}
			for (int i = 0; i < 8; i++)
			{
				if (i != num)
				{
					lGain[i].Layer.BackgroundColor = NSColor.LightGray.CGColor;
				}
			}
			if (lGain[num].Layer.BackgroundColor == LightGreen)
				knob_ValueChanged(Sender, e);
			lGain[num].Layer.BackgroundColor = LightGreen;
			// Tag becomes the reference from which knob_ValueChanged limits the next move to one
			// step.
			lGain[num].Tag = lGain[num].IntValue;

		}
		



		/// <summary>
		/// Limits each change to one step from the previous value in Tag, updates the gain label,
		/// and unless DontUpdate is set caches and sends the gain for the selected unit. Example:
		/// Tag 10 and the slider dragged to 15 gives 11. DontUpdate is cleared on every call, so
		/// one set flag suppresses exactly one send.
		/// </summary>
		private void knob_ValueChanged(object Sender, EventArgs e)
		{
			int num;
			NSSlider kb = (NSSlider)Sender;
			for (num = 0; num < 8; num++)
			{
				if (Sender == lGain[num])
					break;
			}
			// Callers that jump to a value, such as txtGain_KeyDown and the parser, set Tag to the
			// same value first, so this clamp leaves the value alone.
			if (Math.Abs((int)kb.Tag - kb.IntValue) > 1)
			{
				if (kb.IntValue > (int)kb.Tag)
					kb.IntValue = (int)kb.Tag + 1;
				else
					kb.IntValue = (int)kb.Tag - 1;
			}
            kb.Tag = kb.IntValue;
            lGainText[num].StringValue = kb.IntValue.ToString();


            if (!DontUpdate)
            {
                ChannelGain[UnitId, num] = kb.IntValue;
                SendToRMP(cGAIN, num, kb.IntValue);
            }
            DontUpdate = false;
		}




		/// <summary>
		/// Toggles the pad for the channel in the button's Tag. Grey means off, so a grey button
		/// turns green and sends 1, and any other colour turns grey and sends 0. The value is
		/// cached for the selected unit even when SendToRMP sends nothing because the unit is not
		/// connected.
		/// </summary>
		private void btnPadon_Click(object sender, EventArgs e)
		{
            NSButton b = (NSButton)sender;

			int ParmVal = 0;
            int num = (int)b.Tag;
            if (bPad[num].Layer.BackgroundColor == NSColor.LightGray.CGColor)
			{
                bPad[num].Layer.BackgroundColor = NSColor.Green.CGColor;
				ParmVal = 1;
			}
			else
			{
                bPad[num].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                ParmVal = 0;
			}
			SendToRMP(cPad, num, ParmVal);
            ChannelPad[UnitId, num] = ParmVal;
		}

		/// <summary>
		/// Same toggle as btnPadon_Click, for the 48VOn parameter.
		/// </summary>
		private void btn48Von_Click(object sender, EventArgs e)
		{
            NSButton b = (NSButton)sender;

            int ParmVal;
            int num = (int)b.Tag;
			if (b48V[num].Layer.BackgroundColor == NSColor.LightGray.CGColor)
			{
                b48V[num].Layer.BackgroundColor = NSColor.Green.CGColor;
				ParmVal = 1;
			}
			else
			{
                b48V[num].Layer.BackgroundColor = NSColor.LightGray.CGColor;
				ParmVal = 0;
			}
			SendToRMP(c48VON, num, ParmVal);
            Channel48Von[UnitId, num] = ParmVal;
		}


		/// <summary>
		/// Same toggle as btnPadon_Click, for the HPFOn parameter.
		/// </summary>
		private void btnHPF_Click(object sender, EventArgs e)
		{
            NSButton b = (NSButton)sender;

            int  num = (int)b.Tag;
			int  ParmVal = 0;
			if (bHPF[num].Layer.BackgroundColor == NSColor.LightGray.CGColor)
			{
                bHPF[num].Layer.BackgroundColor = NSColor.Green.CGColor;
				ParmVal = 1;
			}
			else
			{
                bHPF[num].Layer.BackgroundColor = NSColor.LightGray.CGColor;
				ParmVal = 0;
			}
			SendToRMP(cHPF, num, ParmVal);
            ChannelHPF[UnitId,num] = ParmVal;
		}

		/// <summary>
		/// Same toggle, with Orange as the on colour; only the grey test decides the next state, so
		/// any other colour counts as on.
		/// </summary>
		private void btnPol_Click(object sender, EventArgs e)
		{
            NSButton b = (NSButton)sender;

            int  num = (int)b.Tag;
			int  ParmVal = 0;
			if (bPol[num].Layer.BackgroundColor == NSColor.LightGray.CGColor)
			{
                bPol[num].Layer.BackgroundColor = Orange;
				ParmVal = 1;
			}
			else
			{
                bPol[num].Layer.BackgroundColor = NSColor.LightGray.CGColor;
				ParmVal = 0;
			}
			SendToRMP(cPol, num, ParmVal);
            ChannelPol[UnitId, num] = ParmVal;
		}

		/// <summary>
		/// Toggles gain compensation, with Cyan as on. Turning it on copies the current gain label
		/// into the compensation label, and turning it off shows "--"; that label text, not a value
		/// from the device, is what gets cached in ChannelGCValue.
		/// </summary>
		private void btnGC_Click(object sender, EventArgs e)
		{
            NSButton b = (NSButton)sender;

            int num = (int)b.Tag;
			int  ParmVal = 0;
			if (bGC[num].Layer.BackgroundColor == NSColor.LightGray.CGColor)
			{
                bGC[num].Layer.BackgroundColor = NSColor.Cyan.CGColor;
                lGCText[num].StringValue = lGainText[num].StringValue;
				ParmVal = 1;
			}
			else
			{
                bGC[num].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                lGCText[num].StringValue = "--";
				ParmVal = 0;
			}
			SendToRMP(cGC, num, ParmVal);
            ChannelGC[UnitId, num] = ParmVal;
            ChannelGCValue[UnitId, num] = lGCText[num].StringValue;

			
		}

		/// <summary>
		/// Toggles line mode, which changes the slider range: 0..30 with 4 tick marks when on,
		/// 0..60 with 7 when off. The line value is sent first, then knob_ValueChanged refreshes
		/// the label and, unless DontUpdate was set, resends the current gain.
		/// </summary>
		private void btnLine_Click(object sender, EventArgs e)
		{

            NSButton b = (NSButton)sender;

            int num = (int)b.Tag;
			int  ParmVal = 0;
			if (bLine[num].Layer.BackgroundColor == NSColor.LightGray.CGColor)
			{
                bLine[num].Layer.BackgroundColor = NSColor.Green.CGColor;
                lGain[num].MaxValue = 30;
                lGain[num].TickMarksCount = 4; 
                // A gain above 30 is clamped with DontUpdate set, so the following
                // knob_ValueChanged shows 30 without sending it. Example: gain 45 with line turned
                // on: the slider and label show 30 and no gain command is sent.
                if (lGain[num].IntValue > 30)
				{
		            DontUpdate = true;
                    lGain[num].Tag = 30;
                    lGain[num].IntValue = 30;
                }
				ParmVal = 1;
			}
			else
			{
                bLine[num].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                lGain[num].MaxValue = 60;
                lGain[num].TickMarksCount = 7; 
				ParmVal = 0;
			}
			SendToRMP(cLine, num, ParmVal);
            knob_ValueChanged(lGain[num], e);
            ChannelLine[UnitId, num] = ParmVal;
		}

		/// <summary>
		/// Applies a gain typed into a channel's label. The limit is 30 while the line button is
		/// green, else 60. Empty or non-numeric text falls back to the slider's value, and the
		/// result is clamped to 0..MaxVal. Tag and the slider get the same value, so
		/// knob_ValueChanged accepts the jump and sends it. Example: line on and "45" typed gives
		/// 30; "-5" gives 0.
		/// </summary>
		private void txtGain_KeyDown(object sender, EventArgs e)
		{
            NSTextField objSender = (NSTextField)sender;
            int num = (int)objSender.Tag;
            int MaxVal = 60;
            if (bLine[num].Layer.BackgroundColor == NSColor.Green.CGColor)
                MaxVal = 30;
            if (objSender.StringValue == "")
                objSender.StringValue = lGain[num].IntValue.ToString();
            // Only the next statement depends on this test; the rounding and clamping below run
            // for every input.
            if (!IsNumeric(objSender.StringValue))
                objSender.StringValue = lGain[num].IntValue.ToString();
                // Input that is not a plain integer (decimal, exponent, digit grouping) is capped
                // at MaxVal and rounded half up, e.g. "12.5" becomes 13.
                if (!int.TryParse(objSender.StringValue, out _))
                {
                    int nn = (int) (0.5 + Math.Min(Convert.ToDouble(objSender.StringValue), MaxVal));
                    objSender.StringValue = nn.ToString();
                }
                if (Convert.ToInt32(objSender.StringValue) > MaxVal)
                    objSender.StringValue = MaxVal.ToString();
                if (Convert.ToInt32(objSender.StringValue) < 0)
                    objSender.StringValue = "0";
                objSender.StringValue = string.Format("{0:0}", Convert.ToInt32(objSender.StringValue));
            objSender.Layer.BackgroundColor = NSColor.ControlText.CGColor;


            lGain[num].Tag = Convert.ToInt32(objSender.StringValue);
            // Clears every slider's highlight, so the next slider click only re-arms a slider
            // before it sends anything.
            for (int i = 0; i < 8; i++)
            {
                lGain[i].Layer.BackgroundColor = NSColor.LightGray.CGColor;
            }
            lGain[num].IntValue = Convert.ToInt32(objSender.StringValue);
            knob_ValueChanged(lGain[num], e);

               
                       
		}

        /// <summary>
        /// Returns true for boxed Int16, Int32 and Int64, and for anything whose text Double.Parse
        /// accepts in the current culture, so decimals, exponents and group separators count as
        /// numeric. Null and DateTime give false.
        /// </summary>
        public static bool IsNumeric(object Expression)
        {
            if (Expression == null || Expression is DateTime)
                return false;
            if (Expression is Int16 || Expression is Int32 || Expression is Int64)
                return true;
            try
            {
                if (Expression is string)
                    Double.Parse(Expression as string);
                else
                    Double.Parse(Expression.ToString());
                return true;
            }
            catch { } // just dismiss errors but return false
            return false;
        }

        /// <summary>
        /// Requests every cached parameter of the selected unit. It sends eight get commands per
        /// path in a fixed order: HAGain, 48VOn, HPFOn, PadOn, PolOn, GainCmpOn, CmpGain, Line and
        /// ChnName, then the panel lock. Replies arrive later through ReceiveCallback and
        /// ParseReceivedLine, which fill the cache and controls. A failed write is logged and the
        /// remaining commands are still attempted.
        /// </summary>
        private void ParameterRecall()
        {
            // Slots without a discovered unit are skipped silently.
            if (UnitIP[UnitId] == "---")
                return;

            // Recall checks only that a stream exists, not ConnectedState as SendToRMP does.
            if(stm[UnitId] == null)
			{
				AddText("Must Connect before Recall");
				return;
			}

            string str = "";
            for (int nn = 0; nn < 8; nn++)
            {
                // Example: channel 3 gives "get IO:Current/InCh/HAGain 3 0" followed by the LF
                // ending.
                str = "get " + ParameterNames[cGAIN] + " " + nn.ToString() + " 0" + strEnding;

                byte[] tx = new ASCIIEncoding().GetBytes(str);
                try
                {
                    stm[UnitId].Write(tx, 0, tx.Length);
                }
                catch
                {
                    AddText("Stream Write Failed!");
                }
            }

            for (int nn = 0; nn < 8; nn++)
            {
                str = "get " + ParameterNames[c48VON] + " " + nn.ToString() + " 0" + strEnding;

                byte[] tx = new ASCIIEncoding().GetBytes(str);
                try
                {
                    stm[UnitId].Write(tx, 0, tx.Length);
                }
                catch
                {
                    AddText("Stream Write Failed!");
                }
            }

            for (int nn = 0; nn < 8; nn++)
            {
                str = "get " + ParameterNames[cHPF] + " " + nn.ToString() + " 0" + strEnding;

                byte[] tx = new ASCIIEncoding().GetBytes(str);
                try
                {
                    stm[UnitId].Write(tx, 0, tx.Length);
                }
                catch (Exception ex)
                {
                    AddText("Stream Write Failed!" + ex.StackTrace);
                }
            }

            for (int nn = 0; nn < 8; nn++)
            {
                str = "get " + ParameterNames[cPad] + " " + nn.ToString() + " 0" + strEnding;

                byte[] tx = new ASCIIEncoding().GetBytes(str);
                try
                {
                    stm[UnitId].Write(tx, 0, tx.Length);
                }
                catch (Exception ex)
                {
                    AddText("Stream Write Failed!" + ex.StackTrace);
                }
            }

            for (int nn = 0; nn < 8; nn++)
            {
                str = "get " + ParameterNames[cPol] + " " + nn.ToString() + " 0" + strEnding;

                byte[] tx = new ASCIIEncoding().GetBytes(str);
                try
                {
                    stm[UnitId].Write(tx, 0, tx.Length);
                }
                catch (Exception ex)
                {
                    AddText("Stream Write Failed!" + ex.StackTrace);
                }
            }

            for (int nn = 0; nn < 8; nn++)
            {
                str = "get " + ParameterNames[cGC] + " " + nn.ToString() + " 0" + strEnding;

                byte[] tx = new ASCIIEncoding().GetBytes(str);
                try
                {
                    stm[UnitId].Write(tx, 0, tx.Length);
                }
                catch (Exception ex)
                {
                    AddText("Stream Write Failed!" + ex.StackTrace);
                }
            }

            for (int nn = 0; nn < 8; nn++)
            {
                // Compensation values are requested only for channels whose GC button is not grey
                // on screen. The parser also requests a value whenever a GainCmpOn reply turns
                // compensation on.
                if (bGC[nn].Layer.BackgroundColor != NSColor.LightGray.CGColor)
                {
                    str = "get " + ParameterNames[cGCValue] + " " + nn.ToString() + " 0" + strEnding;

                    byte[] tx = new ASCIIEncoding().GetBytes(str);
                    try
                    {
                        stm[UnitId].Write(tx, 0, tx.Length);
                    }
                    catch (Exception ex)
                    {
                        AddText("Stream Write Failed!" + ex.StackTrace);
                    }
                }
            }

            for (int nn = 0; nn < 8; nn++)
            {
                str = "get " + ParameterNames[cLine] + " " + nn.ToString() + " 0" + strEnding;

                byte[] tx = new ASCIIEncoding().GetBytes(str);
                try
                {
                    stm[UnitId].Write(tx, 0, tx.Length);
                }
                catch (Exception ex)
                {
                    AddText("Stream Write Failed!" + ex.StackTrace);
                }
            }

            for (int nn = 0; nn < 8; nn++)
            {
                str = "get " + ParameterNames[cName] + " " + nn.ToString() + " 0" + strEnding;

                byte[] tx = new ASCIIEncoding().GetBytes(str);
                try
                {
                    stm[UnitId].Write(tx, 0, tx.Length);
                }
                catch (Exception ex)
                {
                    AddText("Stream Write Failed!" + ex.StackTrace);
                }
            }

            // The panel lock is one value per unit, so it is requested once with channel 0.
            str = "get " + strFPLock + " 0 0" + strEnding;
            byte[] txLock = new ASCIIEncoding().GetBytes(str);
            try
            {
                stm[UnitId].Write(txLock, 0, txLock.Length);
            }
            catch (Exception ex)
            {
                AddText("Stream Write Failed!" + ex.StackTrace);
            }



		}

		private void bRecall_Click(object sender, EventArgs e)
		{
            ParameterRecall();
		}

		/// <summary>
		/// Identifies at most one channel per unit. A running whole-unit identify is switched off
		/// first. Every other channel that is green is sent identify 0 and turns light blue. Then
		/// the clicked channel toggles, and UnitIdentify records its index or -1.
		/// </summary>
		private void btnChanId_Click(object sender, EventArgs e)
		{
            NSButton objSender = (NSButton)sender;

			int num = (int)objSender.Tag;
			int ParmVal = 0;
            // btnIdentify_Clicked treats any colour other than ControlBackground as on, so calling
            // it here resets the button and sends the unit-wide identify 0.
            if (btnIdentify.Layer.BackgroundColor == NSColor.SystemGreenColor.CGColor)
			{
				btnIdentify_Clicked((NSObject)sender);
			}
			
			for (int i = 0; i < 8; i++)
			{
				if (i != num)
				{
					if (bChanId[i].Layer.BackgroundColor == NSColor.Green.CGColor)
						SendToRMP(cIdentify, i, 0);
					bChanId[i].Layer.BackgroundColor = LtBlue;
				}
			}
			if (bChanId[num].Layer.BackgroundColor == LtBlue)
			{
				bChanId[num].Layer.BackgroundColor = NSColor.Green.CGColor;
				ParmVal = 1;
				UnitIdentify[UnitId] = num;
			}
			else
			{
				bChanId[num].Layer.BackgroundColor = LtBlue;
				ParmVal = 0;
                UnitIdentify[UnitId] = -1;
            }
            SendToRMP(cIdentify,num, ParmVal);



		}

		/// <summary>
		/// Commits an edited channel name, only while chk_EditEnable has made the field editable.
		/// Empty text restores the cached name, and spaces become underscores so the name is one
		/// word in the command. Example: "Mic 2" becomes "Mic_2" on screen, in the cache and in the
		/// sent command.
		/// </summary>
		private void lChannel_Click(object sender, EventArgs e)
		{
            NSTextField objSender = (NSTextField)sender;

			if (objSender.Editable == true)
			{
				int num = (int)objSender.Tag;
				string txt = objSender.StringValue;
				if (txt == "")
					txt = ChannelNames[UnitId,num];
				string txt1 = txt.Replace(" ", "_");
                objSender.StringValue = txt1;
				ChannelNames[UnitId,num] = txt1;

                SendToRMP(cName, num, txt1);

            }
		}



        /// <summary>
        /// Runs on a socket callback thread for each completed receive. A read of 0 bytes means the
        /// peer closed, and the method returns without starting another receive, so that unit is no
        /// longer read. Otherwise it decodes only the bytes read as ASCII, passes them to
        /// ParseReceivedLine, clears the buffer and starts the next receive. Socket and disposal
        /// errors are logged and also end the receive chain for that unit.
        /// </summary>
        private void ReceiveCallback(IAsyncResult AR)
        {
            try
            {
                StateObject so = (StateObject)AR.AsyncState;
                Socket s = so.workSocket;

                int read = s.EndReceive(AR);
                if (read == 0)
                    return;
                receiveDone.Set();
                string Input = System.Text.Encoding.ASCII.GetString(so.buffer);
                Input = Input.Substring(0, read);
                // so.workUnit, not UnitId, selects the cache, so replies from a unit that is not
                // on screen still update that unit's arrays.
                ParseReceivedLine(Input, so.workUnit);
                Array.Clear(so.buffer, 0, so.buffer.Length);
                s.BeginReceive(so.buffer, 0, so.buffer.Length, 0, new AsyncCallback(ReceiveCallback), so);
            }
            catch (SocketException ex)
            {
				AddText_far(ex.Message);

			}

			catch (ObjectDisposedException ex)
			{
                AddText_far(ex.Message);
            }
        }




		/// <summary>
		/// Thread-safe form of AddText for callbacks and the timer: the text view is touched only
		/// inside InvokeOnMainThread, while LineCount is incremented on the calling thread. One
		/// trailing LF and then one trailing CR are stripped before a single LF is appended, so
		/// "OK\r\n" is logged as "OK". The text must be non-empty, since Substring with Length - 1
		/// throws on an empty string.
		/// </summary>
		private void AddText_far(string TextToAdd)
		{
			LineCount++;
			this.InvokeOnMainThread(() =>
			{
				if (TextToAdd.Substring(TextToAdd.Length - 1) == "\n")
					TextToAdd = TextToAdd.Substring(0, TextToAdd.Length - 1);
				if (TextToAdd.Substring(TextToAdd.Length - 1) == "\r")
					TextToAdd = TextToAdd.Substring(0, TextToAdd.Length - 1);
				txtvText.Value = txtvText.Value + TextToAdd + "\n";

				if (LineCount > 10)
				{
					NSRange range = new NSRange(txtvText.Value.Length - 1, 0);
					txtvText.ScrollRangeToVisible(range);
				}
			});

		}

        /// <summary>
        /// Completes the connect started by btnTCPConnect_Click, on a callback thread. UnitId is
        /// read at this moment to decide which slot the socket, stream and receive state belong to.
        /// It then starts the first receive and sets connectDone, which releases the waiting click
        /// handler. If EndConnect throws, connectDone stays unset, and the click handler reports a
        /// timeout after its two-second wait.
        /// </summary>
        private void ConnectCallback(IAsyncResult AR)
        {
            try
            {
                Socket s = (Socket)AR.AsyncState;
                s.EndConnect(AR);

                ConnectedState[UnitId] = 1;
                // Create the state object.
                StateObject state = new StateObject();
                state.workUnit = UnitId;
                state.workSocket = s;
                clientSocket[UnitId] = s;
                // The NetworkStream wraps the same socket: commands are written through it, while
                // reading uses BeginReceive on the socket directly.
                state.strm = new NetworkStream(s);
                stm[UnitId] = state.strm;
                Array.Clear(state.buffer, 0, state.buffer.Length);
                s.BeginReceive(state.buffer, 0, state.buffer.Length, 0, new AsyncCallback(ReceiveCallback), state);
                connectDone.Set();
            }
            catch (SocketException ex)
            {
                AddText_far("ConnectCallback Socket Error : " + ex.Message);
            }
			catch (ObjectDisposedException ex)
			{
                AddText_far("ConnectCallbackError : " + ex.Message);
            }
        }

        /// <summary>
        /// Handles every complete LF-terminated line in the unit's buffer and keeps any partial
        /// line for the next call. A line is split on space, comma and tab into status, verb,
        /// parameter path, channel 0..7, an ignored word, and the value. Example: "NOTIFY set
        /// IO:Current/InCh/HPFOn 2 0 1" sets ChannelHPF[StreamID, 2] to 1 and, if StreamID is the
        /// unit on screen, paints HPF button 2 green. Cache writes happen on the calling thread,
        /// and control changes go through InvokeOnMainThread.
        /// </summary>
        private void ParseReceivedLine(string Input, int StreamID)
        {
            int pos = 0;
            EventArgs eventArgs = new System.EventArgs();
            // ReceivedString keeps one buffer per unit, so lines from two connected units are
            // never joined.
            ReceivedString[StreamID] += Input;
            string strbuf = ReceivedString[StreamID];
            while ((pos = strbuf.IndexOf(chLF)) >= 0)
            {
                string line = strbuf.Substring(0, pos + 1);
                strbuf = strbuf.Substring(pos + 1);
                AddText_far("Processing : " + line);
                // Accepts the line only when the first ending char is its last char; with chEnding
                // equal to LF, this holds for every line cut above.
                if (line.IndexOf(chEnding) + 1 == line.Length)
                {
                    string ln = line.Substring(0, line.Length - 1); // trim off line ending
					char[] separators = new char[] { ' ', ',', '\t' };
					string[] words = ln.Split(separators);
					if (words.Length < 6)
						continue;
					int chan;
					// Lines with fewer than six words or with a channel outside 0..7 are dropped
					// here, which keeps the array indices below in range. Panel lock replies must
					// also carry a valid channel word to pass.
					if (!int.TryParse(words[3], out chan) || chan < 0 || chan >= 8)
						continue;
					if ((words[0] == strOK && words[1] == strGet) || (words[0] == strNOTIFY && words[1] == strSet))
                    {
						if (words[2] == str48Von)
						{
							int ii = Convert.ToInt32(words[3]);
							int val = Convert.ToInt32(words[5]);
							Channel48Von[StreamID, ii] = val;
                            // Only the unit on screen has its controls repainted; other units
                            // change only in the cache until LoadControlsFromUnitArrays shows
                            // them.
                            if (StreamID == UnitId)
                            {
                                if (val == 0)
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        b48V[ii].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                                    });
                                    
                                }
                                else
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        b48V[ii].Layer.BackgroundColor = NSColor.Green.CGColor;
                                    });
                                }

                            }
						}
						if (words[2] == strGain)
						{
							int ii = Convert.ToInt32(words[3]);
							ChannelGain[StreamID, ii] = Convert.ToInt32(words[5]);
                            if (StreamID == UnitId)
                            {
                                InvokeOnMainThread(() =>
                                {
                                    if (words[0] == strNOTIFY || (words[0] == strOK && words[1] == strGet))
                                    {
                                        // DontUpdate makes knob_ValueChanged show the received
                                        // gain without sending it back, and setting Tag to the
                                        // value first bypasses its one-step limit.
                                        DontUpdate = true;
                                        lGain[ii].Tag = Convert.ToInt32(words[5]);
                                        lGain[ii].IntValue = Convert.ToInt32(words[5]);
                                        knob_ValueChanged(lGain[ii], eventArgs);
                                    }
                                    else
                                    {
                                        DontUpdate = false;
                                        lGain[ii].Tag = Convert.ToInt32(words[5]);
                                        lGain[ii].IntValue = Convert.ToInt32(words[5]);
                                    }
                                });
                            }
						}
						if (words[2] == strHPF)
						{
							int ii = Convert.ToInt32(words[3]);
							int val = Convert.ToInt32(words[5]);
							ChannelHPF[StreamID, ii] = val;
                            if (StreamID == UnitId)
                            {
                                if (val == 0)
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        bHPF[ii].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                                    });
                                }
                                else
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        bHPF[ii].Layer.BackgroundColor = NSColor.Green.CGColor;
                                    });
                                }
                            }
						}
						if (words[2] == strPAD)
						{
							int ii = Convert.ToInt32(words[3]);
                            int val = Convert.ToInt32(words[5]);
							ChannelPad[StreamID, ii] = val;
                            if (StreamID == UnitId)
                            {
                                if (val == 0)
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        bPad[ii].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                                    });
                                }
                                else
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        bPad[ii].Layer.BackgroundColor = NSColor.Green.CGColor;
                                    });
                                }
                            }
						}
						if (words[2] == strPOL)
						{
							int ii = Convert.ToInt32(words[3]);
                            int val = Convert.ToInt32(words[5]);
							ChannelPol[StreamID, ii] = val;
                            if (StreamID == UnitId)
                            {
                                if (val == 0)
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        bPol[ii].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                                    });
                                }
                                else
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        bPol[ii].Layer.BackgroundColor = Orange;
                                    });
                                }
                            }
						}
						if (words[2] == strGainComp)
						{
							int ii = Convert.ToInt32(words[3]);
                            int val = Convert.ToInt32(words[5]);
							ChannelGC[StreamID, ii] = val;
                            if (StreamID == UnitId)
                            {
                                if (val == 0)
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        bGC[ii].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                                    });
                                    
                                }
                                else
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        bGC[ii].Layer.BackgroundColor = NSColor.Cyan.CGColor;
                                    });
                                    // When compensation turns on for the shown unit, its value is
                                    // requested right away, and the CmpGain branch below handles
                                    // the reply. This write runs on the receive thread.
                                    string str = "get " + ParameterNames[cGCValue] + " " + ii.ToString() + " 0" + strEnding;
                                    byte[] tx = new ASCIIEncoding().GetBytes(str);
                                    try
                                    {
                                        stm[UnitId].Write(tx, 0, tx.Length);
                                    }
                                    catch (Exception ex)
                                    {
                                        AddText("Stream Write Failed!" + ex.StackTrace);
                                    }
                                }
                            }
						}
						if (words[2] == strGainCompValue)
						{
							int ii = Convert.ToInt32(words[3]);
							// The compensation value is kept as text, the form in which lGCText
							// shows it.
							ChannelGCValue[StreamID,ii] = words[5];
                            if (StreamID == UnitId)
                            {
                                InvokeOnMainThread(() =>
                                {
                                    lGCText[ii].StringValue = words[5].Replace("\n", string.Empty);
                                });
                            }
						}
						if (words[2] == strLine)
						{
							int ii = Convert.ToInt32(words[3]);
							int val = Convert.ToInt32(words[5]);
							ChannelLine[StreamID, ii] = val;
                            if (StreamID == UnitId)
                            {
                                if (val == 0)
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        bLine[ii].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                                        lGain[ii].MaxValue = 60d;
                                        lGain[ii].TickMarksCount = 7;
                                    });
                                }
                                else
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        bLine[ii].Layer.BackgroundColor = NSColor.Green.CGColor;
                                        lGain[ii].MaxValue = 30d;
                                        lGain[ii].TickMarksCount = 4;
                                        // Same clamp as btnLine_Click; here the cache is also set
                                        // to 30, and DontUpdate keeps the value from being sent.
                                        if (lGain[ii].IntValue > 30)
                                        {
                                            DontUpdate = true;
                                            lGain[ii].Tag = 30;
                                            lGain[ii].IntValue = 30;
                                            knob_ValueChanged(lGain[ii], eventArgs);
                                            ChannelGain[StreamID, ii] = 30;
                                        }
                                    });

                                }
                            }
						}
						if (words[2] == strFPLock)
						{
							// The channel word is ignored for the panel lock, which is one value
							// per unit.
							int val = Convert.ToInt32(words[5]);
							UnitFPLock[StreamID] = val;
                            if (StreamID == UnitId)
                            {
                                if(val == 0)
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        bFPLock.Layer.BackgroundColor = NSColor.ControlBackground.CGColor;
                                    });
                                }
                                else
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        bFPLock.Layer.BackgroundColor = NSColor.Green.CGColor;
                                    });

                                }
                            }
						}
						if (words[2] == strChannelName)
						{
							int ii = Convert.ToInt32(words[3]);
							// A name is taken from words[5], and a second word, if any, is joined
							// to it with an underscore; any later words are dropped. Example:
							// value words "Lead" and "Vox" give "Lead_Vox".
							int wl = words.Length;
							string str = words[5];
							if (wl > 6)
								str += "_" + words[6];
							ChannelNames[StreamID, ii] = str;
                            if (StreamID == UnitId)
                            {
                                InvokeOnMainThread(() =>
                                {
                                    lChannel[ii].StringValue = str;
                                });
                            }
						}
                    }
				}
                    
            }
            // Whatever follows the last LF stays buffered for this unit's next received chunk.
            ReceivedString[StreamID] = strbuf; 
 
        }


        /// <summary>
        /// Resets the cache of all eight units to defaults: everything off, gain 0, "--" as
        /// compensation text, names Channel_1 to Channel_8, no lock and no identify. It also marks
        /// every slot disconnected without closing any socket, then selects unit 0 and highlights
        /// its button.
        /// </summary>
        private void InitUnitArrays()
        {
            // Fill arrays with initial values
            for (int kk = 0; kk < 8; kk++)
            {
                for(int nn=0;nn<8;nn++)
                {
                    ChannelGain[kk, nn] = 0;
                    ChannelPad[kk, nn] = 0;
                    ChannelPol[kk, nn] = 0;
                    ChannelLine[kk, nn] = 0;
                    Channel48Von[kk, nn] = 0;
                    ChannelHPF[kk, nn] = 0;
                    ChannelGC[kk, nn] = 0;
                    ChannelGCValue[kk, nn] = "--";
                    ChannelNames[kk, nn] = "Channel_" + (nn + 1).ToString();
                }
                UnitFPLock[kk] = 0;
                UnitIdentify[kk] = -1;

                ConnectedState[kk] = 0;
            }
            UnitId = 0;
            bUnitID[UnitId].Layer.BackgroundColor = col_NewYellow;
        }


        /// <summary>
        /// Repaints every control from the cache of the selected unit when another unit is chosen.
        /// The colours written here must match the ones the click handlers test, because the next
        /// click reads the state back from the colour.
        /// </summary>
        private void LoadControlsFromUnitArrays()
        {
            // Load the screen
            for (int nn = 0; nn < 8; nn++)
            {
                int val = Channel48Von[UnitId, nn];
                if (val == 0)
                {
                    b48V[nn].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                }
                else
                {
                    b48V[nn].Layer.BackgroundColor = NSColor.Green.CGColor;
                }
                val = ChannelPad[UnitId,nn];
                if (val == 0)
                {
                    bPad[nn].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                }
                else
                {
                    bPad[nn].Layer.BackgroundColor = NSColor.Green.CGColor;
                }
                val = ChannelPol[UnitId, nn];
                if (val == 0)
                {
                    bPol[nn].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                }
                else
                {
                    bPol[nn].Layer.BackgroundColor = Orange;
                }
                val = ChannelLine[UnitId, nn];
                if (val == 0)
                {
                    bLine[nn].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                    lGain[nn].MaxValue = 60d;
                }
                else
                {
                    bLine[nn].Layer.BackgroundColor = NSColor.Green.CGColor;
                    lGain[nn].MaxValue = 30d;
                    // With line on, a cached gain above 30 is clamped to 30 in both the slider and
                    // the cache, and nothing is sent.
                    if (ChannelGain[UnitId, nn] > 30)
                    {
                        DontUpdate = true;
                        lGain[nn].Tag = 30;
                        lGain[nn].IntValue = 30;
                        ChannelGain[UnitId, nn] = 30;
                    }

                }
                val = ChannelHPF[UnitId, nn];
                if (val == 0)
                {
                    bHPF[nn].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                }
                else
                {
                    bHPF[nn].Layer.BackgroundColor = NSColor.Green.CGColor;
                }
                val = ChannelGC[UnitId, nn];
                if (val == 0)
                {
                    bGC[nn].Layer.BackgroundColor = NSColor.LightGray.CGColor;

                }
                else
                {
                    bGC[nn].Layer.BackgroundColor = NSColor.Cyan.CGColor;
                }
                lGCText[nn].StringValue = ChannelGCValue[UnitId, nn];
                lChannel[nn].StringValue = ChannelNames[UnitId, nn];
                val = ChannelGain[UnitId, nn];
                // DontUpdate plus a Tag equal to the value makes knob_ValueChanged only update the
                // label, so repainting the eight channels sends no commands.
                DontUpdate = true;
                lGain[nn].Tag = val;
                lGain[nn].IntValue = val;
                EventArgs eventArgs = new System.EventArgs();
                knob_ValueChanged(lGain[nn], eventArgs);
            }

            if (UnitFPLock[UnitId] == 0)
                bFPLock.Layer.BackgroundColor = NSColor.ControlBackground.CGColor;
            else
                bFPLock.Layer.BackgroundColor = NSColor.Green.CGColor;


            for (int i = 0; i < 8; i++)
            {
                bChanId[i].Layer.BackgroundColor = LtBlue;
            }
            btnIdentify.Layer.BackgroundColor = NSColor.ControlBackground.CGColor;
            // A UnitIdentify value above 8 (256, set by btnIdentify_Clicked) means the whole unit
            // is identifying, 0..7 marks one channel, and -1 leaves all channel buttons light
            // blue.
            if (UnitIdentify[UnitId] > 8)
            {
                btnIdentify.Layer.BackgroundColor = NSColor.SystemGreenColor.CGColor;
            }
            else if (UnitIdentify[UnitId] >= 0)
            {
                int ii = UnitIdentify[UnitId];
                bChanId[ii].Layer.BackgroundColor = NSColor.Green.CGColor;
            }
            // Clears the slider highlights and resyncs each Tag, so the next slider click only
            // arms that slider.
            for (int i = 0; i < 8; i++)
            {
                lGain[i].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                lGain[i].Tag = lGain[i].IntValue;
            }
        }


        /// <summary>
        /// Resets the screen to defaults when discovery finds a unit: every toggle grey, gains 0,
        /// every unit button grey except unit 0, and cached names back to Channel_n. Cached values
        /// other than the names are left as they are.
        /// </summary>
        private void InitControls()
		{
            btnIdentify.Layer.BackgroundColor = NSColor.ControlBackground.CGColor;

            btnTCPConnect.Layer.BackgroundColor = NSColor.ControlBackground.CGColor;

            for (int i = 0; i < 8; i++)
			{
                b48V[i].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                lGain[i].IntValue = 0;
                bHPF[i].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                bPad[i].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                bPol[i].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                bGC[i].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                lGCText[i].StringValue = "--";
                bChanId[i].Layer.BackgroundColor = LtBlue;
                lChannel[i].StringValue = "Channel_" + (i + 1).ToString();
                bUnitID[i].Layer.BackgroundColor = NSColor.Gray.CGColor;
                ConnectedState[i] = 0;
			}

            for (int kk = 0; kk < 8; kk++)
            {
                for (int nn = 0; nn < 8; nn++)
                {
                    ChannelNames[kk, nn] = "Channel_" + (nn + 1).ToString();
                }
            }

            UnitId = 0;
            bUnitID[UnitId].Layer.BackgroundColor = col_NewYellow;
            CloseAllTCPConnections();
        }



        private void CloseAllTCPConnections()
        {
            for (int i = 0; i < 8; i++)
            {
                CloseSingleTCPConnection(i);
            }
        }


        /// <summary>
        /// Acts only on a slot marked connected: it disposes the stream, then shuts down and closes
        /// the socket. Any exception is swallowed, and the slot is marked disconnected either way.
        /// </summary>
        private void CloseSingleTCPConnection(int WhichOne)
        {
            try
            {
                if (ConnectedState[WhichOne] == 1)
                {
                    if (stm[WhichOne] != null)
                    {
                        stm[WhichOne].Dispose();
                        stm[WhichOne].Close();
                    }
                    if (clientSocket[WhichOne] != null)
                    {
                        clientSocket[WhichOne].Shutdown(SocketShutdown.Both);
                        clientSocket[WhichOne].Close();
                        AddText("Client socket disconnected");
                    }
                }
            }
            catch (Exception)
            {
            }
            ConnectedState[WhichOne] = 0;
        }



        public override NSObject RepresentedObject
		{
			get
			{
				return base.RepresentedObject;
			}
			set
			{
				base.RepresentedObject = value;
				// Update the view, if already loaded.
			}
		}
	}
}
