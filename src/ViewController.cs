/*
 * Sets up the controller's shared state and controls: it maps storyboard outlets into per-channel
 * arrays, wires their handlers, and owns the TCP connection to the selected unit. SendToRMP builds
 * commands as text lines on the selected unit's stream. A one-second timer watches every connected
 * socket, and AddText writes the log on the main thread. The local IPv4 address and MAC string
 * found here go into text fields that discovery reads when it builds its request.
 */
using System;
using AppKit;
using Foundation;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using System.IO;
using System.Text;
using System.Collections;
using System.Net.NetworkInformation;

using CoreGraphics;
using System.Collections.Generic;
using System.Timers;

namespace RMPD8
{
	public partial class ViewController : NSViewController
	{
        /// <summary>
        /// Counts the lines appended to the log by AddText and AddText_far; after more than ten,
        /// the view scrolls to its end.
        /// </summary>
        private int LineCount;

        private NSTextField[] lChannel;
        /// <summary>
        /// Gain sliders by channel; unlike the other controls, their Tag holds the last accepted
        /// gain, not the channel index.
        /// </summary>
        private NSSlider[] lGain;
        private NSTextField[] lGainText;
        private NSButton[] b48V;
        private NSButton[] bPad;
        private NSButton[] bHPF;
        private NSButton[] bPol;
        private NSButton[] bGC;
        private NSTextField[] lGCText;
        private NSButton[] bLine;
        private NSButton[] bUnitID;
        private NSButton[] bChanId;

        private byte[] buffer;

        /// <summary>
        /// One-shot flag that knob_ValueChanged reads and clears: when it is true, the next gain
        /// change is shown but not cached or sent.
        /// </summary>
        private bool DontUpdate;

        /// <summary>
        /// Parameter paths indexed by the cGAIN..cName constants, filled in ViewDidLoad.
        /// </summary>
        private string[] ParameterNames;

        /// <summary>
        /// Socket and connection flag per unit slot; ConnectedState is 1 from ConnectCallback until
        /// a close or a failed liveness poll sets it back to 0.
        /// </summary>
        private Socket[] clientSocket = new System.Net.Sockets.Socket[8];

        private int[] ConnectedState = new int[8];


        #region COLOR
        /// <summary>
        /// Colours double as state: handlers compare a control's layer colour with these values to
        /// decide whether it is on, so painting and testing must use the same values.
        /// </summary>
        private CGColor LtBlue = NSColor.FromRgb(153, 255, 255).CGColor; //153 255 255
		private CGColor Orange = NSColor.FromRgb(255, 128, 0).CGColor;
        private CGColor LightGreen = NSColor.FromRgb(153, 255, 153).CGColor;
        private CGColor Color_Editing = NSColor.FromRgb(255, 204, 204).CGColor;
        private CGColor LogoColor = NSColor.FromRgb(255, 255, 110).CGColor;
        private CGColor col_NewDkGreen = NSColor.FromRgb(70, 97, 19).CGColor;
        private CGColor col_NewYellow = NSColor.FromRgb(249, 168, 25).CGColor;

        #endregion

        /// <summary>
        /// Wires every outlet into the arrays so that index n is channel n, gives each per-channel
        /// button, name field and gain label Tag = n for its handler, and paints the default state.
        /// The liveness timer is started here and fires every 1000 ms on a timer thread.
        /// </summary>
        private void BuildUI()
        {
            System.Timers.Timer TcpIsAlive_Timer = new System.Timers.Timer(1000);
            TcpIsAlive_Timer.Elapsed += TcpIsAlive_Tick;
            TcpIsAlive_Timer.Enabled = true;

            img_Logo.WantsLayer = true;
            img_Logo.Layer.BackgroundColor = NSColor.Clear.CGColor;

            int n = 0;

            cboRemoteIP.SelectItem(0);
            cboRemoteIP.Hidden = true;

            btnTCPConnect.Activated += btnTCPConnect_Click;

            btnTCPConnect.WantsLayer = true;
			btnTCPConnect.BezelStyle = NSBezelStyle.SmallSquare;
            btnTCPConnect.Layer.BackgroundColor = NSColor.ControlBackground.CGColor;

            btnIdentify.WantsLayer = true;
            btnIdentify.BezelStyle = NSBezelStyle.SmallSquare;

            bFPLock.WantsLayer = true;
			bFPLock.BezelStyle = NSBezelStyle.SmallSquare;
            bFPLock.Title = "Panel Lock";
            bFPLock.Activated += bFPLock_Click;
                     

            btn_Recall.Activated += bRecall_Click;
			btn_Recall.WantsLayer = true;
			btn_Recall.BezelStyle = NSBezelStyle.SmallSquare;
            chk_EditEnable.Activated += Chk_EditEnable_Activated;

            lGain[0] = sld_Gain_1;
            lGain[1] = sld_Gain_2;
            lGain[2] = sld_Gain_3;
            lGain[3] = sld_Gain_4;
            lGain[4] = sld_Gain_5;
            lGain[5] = sld_Gain_6;
            lGain[6] = sld_Gain_7;
            lGain[7] = sld_Gain_8;

            b48V[0] = btn_48V_1;
            b48V[1] = btn_48V_2;
            b48V[2] = btn_48V_3;
            b48V[3] = btn_48V_4;
            b48V[4] = btn_48V_5;
            b48V[5] = btn_48V_6;
            b48V[6] = btn_48V_7;
            b48V[7] = btn_48V_8;

            bPad[0] = btn_Pad_1;
            bPad[1] = btn_Pad_2;
            bPad[2] = btn_Pad_3;
            bPad[3] = btn_Pad_4;
            bPad[4] = btn_Pad_5;
            bPad[5] = btn_Pad_6;
            bPad[6] = btn_Pad_7;
            bPad[7] = btn_Pad_8;

            bHPF[0] = btn_HPF_1;
            bHPF[1] = btn_HPF_2;
            bHPF[2] = btn_HPF_3;
            bHPF[3] = btn_HPF_4;
            bHPF[4] = btn_HPF_5;
            bHPF[5] = btn_HPF_6;
            bHPF[6] = btn_HPF_7;
            bHPF[7] = btn_HPF_8;

            bPol[0] = btn_Pol_1;
            bPol[1] = btn_Pol_2;
            bPol[2] = btn_Pol_3;
            bPol[3] = btn_Pol_4;
            bPol[4] = btn_Pol_5;
            bPol[5] = btn_Pol_6;
            bPol[6] = btn_Pol_7;
            bPol[7] = btn_Pol_8;

            bLine[0] = btn_Line_1;
            bLine[1] = btn_Line_2;
            bLine[2] = btn_Line_3;
            bLine[3] = btn_Line_4;
            bLine[4] = btn_Line_5;
            bLine[5] = btn_Line_6;
            bLine[6] = btn_Line_7;
            bLine[7] = btn_Line_8;

            bGC[0] = btn_GC_1;
            bGC[1] = btn_GC_2;
            bGC[2] = btn_GC_3;
            bGC[3] = btn_GC_4;
            bGC[4] = btn_GC_5;
            bGC[5] = btn_GC_6;
            bGC[6] = btn_GC_7;
            bGC[7] = btn_GC_8;

            lChannel[0] = txt_Channel_1;
            lChannel[1] = txt_Channel_2;
            lChannel[2] = txt_Channel_3;
            lChannel[3] = txt_Channel_4;
            lChannel[4] = txt_Channel_5;
            lChannel[5] = txt_Channel_6;
            lChannel[6] = txt_Channel_7;
            lChannel[7] = txt_Channel_8;

            lGCText[0] = lbl_GCText_1;
            lGCText[1] = lbl_GCText_2;
            lGCText[2] = lbl_GCText_3;
            lGCText[3] = lbl_GCText_4;
            lGCText[4] = lbl_GCText_5;
            lGCText[5] = lbl_GCText_6;
            lGCText[6] = lbl_GCText_7;
            lGCText[7] = lbl_GCText_8;

            lGainText[0] = lbl_GainText_1;
            lGainText[1] = lbl_GainText_2;
            lGainText[2] = lbl_GainText_3;
            lGainText[3] = lbl_GainText_4;
            lGainText[4] = lbl_GainText_5;
            lGainText[5] = lbl_GainText_6;
            lGainText[6] = lbl_GainText_7;
            lGainText[7] = lbl_GainText_8;

            bUnitID[0] = btn_UnitID1;
            bUnitID[1] = btn_UnitID2;
            bUnitID[2] = btn_UnitID3;
            bUnitID[3] = btn_UnitID4;
            bUnitID[4] = btn_UnitID5;
            bUnitID[5] = btn_UnitID6;
            bUnitID[6] = btn_UnitID7;
            bUnitID[7] = btn_UnitID8;


            bChanId[0] = btn_ChanId_1;
            bChanId[1] = btn_ChanId_2;
            bChanId[2] = btn_ChanId_3;
            bChanId[3] = btn_ChanId_4;
            bChanId[4] = btn_ChanId_5;
            bChanId[5] = btn_ChanId_6;
            bChanId[6] = btn_ChanId_7;
            bChanId[7] = btn_ChanId_8;

            for (n = 0; n <= 7; n++)
            {
                UnitIP[n] = "---";
                bUnitID[n].Title = "---";
                bUnitID[n].Tag = n;
                bUnitID[n].WantsLayer = true;
                bUnitID[n].Layer.BackgroundColor = NSColor.Gray.CGColor;
                bUnitID[n].BezelStyle = NSBezelStyle.SmallSquare;
                bUnitID[n].Bordered = false;
                bUnitID[n].Activated += btnTab_on_Click;
                bUnitID[n].ToolTip = "---";

                lGain[n].WantsLayer = true;
                lGain[n].Layer.BackgroundColor = NSColor.LightGray.CGColor;
                // Gain sliders start with Tag 0, the reference against which knob_ValueChanged
                // measures the first move.
                lGain[n].Tag = 0;
                lGain[n].Activated += knob_Clicked;
                lGain[n].IntValue = 0;
                lGain[n].TickMarksCount = 7;

                lChannel[n].Activated += lChannel_Click;
                lChannel[n].AcceptsTouchEvents = true;
                lChannel[n].Tag = n;
                lChannel[n].Bordered = false;
                lChannel[n].Editable = false;

                b48V[n].Activated += btn48Von_Click;
                b48V[n].Tag = n;
                b48V[n].WantsLayer = true;
                b48V[n].BezelStyle = NSBezelStyle.SmallSquare;
                b48V[n].Bordered = false;
                b48V[n].Layer.BackgroundColor = NSColor.LightGray.CGColor;

                bPad[n].Activated += btnPadon_Click;
                bPad[n].Tag = n;
                bPad[n].WantsLayer = true;
                bPad[n].BezelStyle = NSBezelStyle.SmallSquare;
                bPad[n].Bordered = false;
                bPad[n].Layer.BackgroundColor = NSColor.LightGray.CGColor;

                bHPF[n].Activated += btnHPF_Click;
                bHPF[n].Tag = n;
                bHPF[n].WantsLayer = true;
                bHPF[n].BezelStyle = NSBezelStyle.SmallSquare;
                bHPF[n].Bordered = false;
                bHPF[n].Layer.BackgroundColor = NSColor.LightGray.CGColor;

                bPol[n].Activated += btnPol_Click;
                bPol[n].Tag = n;
                bPol[n].WantsLayer = true;
                bPol[n].BezelStyle = NSBezelStyle.SmallSquare;
                bPol[n].Bordered = false;
                bPol[n].Layer.BackgroundColor = NSColor.LightGray.CGColor;

                bLine[n].Activated += btnLine_Click;
                bLine[n].Tag = n;
                bLine[n].WantsLayer = true;
                bLine[n].BezelStyle = NSBezelStyle.SmallSquare;
                bLine[n].Bordered = false;
                bLine[n].Layer.BackgroundColor = NSColor.LightGray.CGColor;

                bGC[n].Activated += btnGC_Click;
                bGC[n].Tag = n;
                bGC[n].WantsLayer = true;
                bGC[n].BezelStyle = NSBezelStyle.SmallSquare;
                bGC[n].Bordered = false;
                bGC[n].Layer.BackgroundColor = NSColor.LightGray.CGColor;

                lGainText[n].StringValue = "0";
                lGainText[n].Editable = true;
                // Pressing Enter in a gain label applies the typed value through txtGain_KeyDown.
                lGainText[n].Activated += txtGain_KeyDown;
                lGainText[n].Tag = n;

                lGCText[n].Alignment = NSTextAlignment.Center;
                lGCText[n].StringValue = "--";

                lGainText[n].Alignment = NSTextAlignment.Center;

                bChanId[n].Title = "Chan ID";
                bChanId[n].Activated += btnChanId_Click;
                bChanId[n].Tag = n;
                bChanId[n].WantsLayer = true;
                bChanId[n].BezelStyle = NSBezelStyle.SmallSquare;
                bChanId[n].Bordered = false;
                bChanId[n].Layer.BackgroundColor = LtBlue;

                
            }
 


        }

        /// <summary>
        /// Switches channel-name editing on or off for all eight fields and reloads the cached
        /// names, so uncommitted edits are discarded.
        /// </summary>
        private void Chk_EditEnable_Activated(object sender, EventArgs e)
        {
            bool on = false;
            if (chk_EditEnable.State == NSCellStateValue.On) 
            {
                on = true;
            }
            for (int i = 0; i < 8; i++)
            {
                lChannel[i].StringValue = ChannelNames[UnitId, i];
                lChannel[i].Editable = on;
            }
        }


        /// <summary>
        /// Runs on a timer thread, so it logs through AddText_far. A slot marked connected whose
        /// socket no longer polls as connected is marked 0 and logged; here the socket is not
        /// closed and the unit button is not repainted.
        /// </summary>
        private void TcpIsAlive_Tick(Object sender, EventArgs e)
        {
            // Detect hung-up or failed connections
            for(int i=0;i<8;i++)
            {
                if (ConnectedState[i] == 1 && !clientSocket[i].IsConnected())
                {
                    ConnectedState[i] = 0;
                    string now = DateTime.Now.ToString("h:mm:ss tt");
                    AddText_far("Connection with Server Lost at " + now);
                }
            }

        }


        private void btnTCPConnect_Click(object sender, EventArgs e)
        {

            // Connects only a discovered slot that is not yet connected; any other click just
            // resets this button's colour.
            if (ConnectedState[UnitId] == 0 && UnitIP[UnitId] != "---")
            {
                try
                {
                    // A previous socket in this slot is closed and replaced, since a closed socket
                    // cannot connect again.
                    if (clientSocket[UnitId] != null)
                        clientSocket[UnitId].Close();
                    clientSocket[UnitId] = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    clientSocket[UnitId].SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);

                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(UnitIP[UnitId]), 49280); // control port
                    // connectDone is reset before BeginConnect so that an earlier signal cannot
                    // count for this connect; the main thread then blocks up to two seconds for
                    // ConnectCallback.
                    connectDone.Reset();
                    clientSocket[UnitId].BeginConnect(remoteEP, new AsyncCallback(ConnectCallback), clientSocket[UnitId]);

                    if (connectDone.WaitOne(TimeSpan.FromSeconds(2)))
                    {
                        AddText("Connect successful");


                        bUnitID[UnitId].Layer.BackgroundColor = NSColor.Green.CGColor;
                    }
                    else
                    {
                        AddText("Connect Timeout");
                    }
                }
                catch (SocketException ex)
                {
                    AddText("TCP Connect Socket Error " + ex.Message);
                }
                catch (ObjectDisposedException ex)
                {
                    AddText("TCP Connect Error " + ex.Message);
                }


            }
            else
            {
                btnTCPConnect.Layer.BackgroundColor = NSColor.ControlBackground.CGColor;

            }

        }

        /// <summary>
        /// Selects the unit slot in the button's Tag as UnitId and repaints the tabs. The selected
        /// slot turns green if connected and yellow if not; other connected slots turn dark green
        /// and the rest grey. The channel controls are then reloaded from that unit's cache.
        /// </summary>
        private void btnTab_on_Click(object sender, EventArgs e)
        {
            int n = (int) ((NSButton)sender).Tag;

            UnitId = n;
            for (int i = 0; i < 8; i++)
            {
                if (i == n)
                {
                    if (ConnectedState[i] == 1)
                        bUnitID[i].Layer.BackgroundColor = NSColor.Green.CGColor;
                    else
                        bUnitID[i].Layer.BackgroundColor = NSColor.Yellow.CGColor;

                }
                else
                {
                    if (ConnectedState[i] == 1)
                        bUnitID[i].Layer.BackgroundColor = col_NewDkGreen;
                    else
                        bUnitID[i].Layer.BackgroundColor = NSColor.Gray.CGColor;

                }
            }

            LoadControlsFromUnitArrays();



        }


        /// <summary>
        /// Commits a name when the field text contains a CR, with the same rules as lChannel_Click:
        /// empty text restores the cached name, spaces become underscores, and the result is cached
        /// and sent.
        /// </summary>
        private void txtChannelName_KeyDown(object sender, EventArgs e)
        {
            
            NSButton b = (NSButton)sender;
            int n = (int) b.Tag;
            if (((NSButton)sender).StringValue.Contains(strCR))
            {
                if (b.Title == "")
                    b.Title = ChannelNames[UnitId, n];

                string txt = b.Title.Replace(" ", "_");
                b.Title = txt;
                ChannelNames[UnitId, n] = txt;
                SendToRMP(cName, n, txt);
            }
        }

        /// <summary>
        /// Restores the title from the cache, discarding an uncommitted edit.
        /// </summary>
        private void txtChannelName_Leave(object sender, EventArgs e)
        {
            NSButton b = (NSButton)sender;
            int n = (int)b.Tag;


            b.Title = ChannelNames[UnitId, n];
        }



        /// <summary>
        /// Sends a set command to the selected unit only, and only when that unit is marked
        /// connected and has a stream; otherwise the call does nothing. Example: SendToRMP(cPad, 2,
        /// 1) writes "set IO:Current/InCh/PadOn 2 0 1" followed by the LF ending. Write errors are
        /// logged, not thrown.
        /// </summary>
        private void SendToRMP(int Param, int Channel, int Val)
        {
            if (ConnectedState[UnitId] == 1)
            {
                string str = "set " + ParameterNames[Param] + " " + Channel.ToString() + " 0 " + Val.ToString() + strEnding;
                if (stm[UnitId] != null)
                {
                    AddText("Sending : " + str);
                    Byte[] tx = new ASCIIEncoding().GetBytes(str);
                    try
                    {
                        stm[UnitId].Write(tx, 0, tx.Length);
                    }
                    catch
                    {
                        AddText("Stream Write Failed!");
                    }
                }
            }
        }

        /// <summary>
        /// Same as the int overload, for text values such as channel names. The text is sent as is,
        /// so callers replace spaces with underscores first.
        /// </summary>
        private void SendToRMP(int Param, int Channel, string Val)
        {
            if (ConnectedState[UnitId] == 1)
            {
                string str = "set " + ParameterNames[Param] + " " + Channel.ToString() + " 0 " + Val + strEnding;
                if (stm[UnitId] != null)
                {
                    AddText("Sending : " + str);
                    Byte[] tx = new ASCIIEncoding().GetBytes(str);
                    try
                    {
                        stm[UnitId].Write(tx, 0, tx.Length);
                    }
                    catch
                    {
                        AddText("Stream Write Failed!");
                    }
                }
            }
        }



        /// <summary>
        /// Resolves the host's own name and keeps the last IPv4 address in the list, or the
        /// placeholder when there is none. The result goes to txtMyIP, where discovery reads it.
        /// </summary>
        private string GetMyIP()
        {
            string MyIP = "0.0.0.0";
            string strHostName = System.Net.Dns.GetHostName();

            System.Net.IPHostEntry ipEntry = System.Net.Dns.GetHostEntry(strHostName);

            System.Net.IPAddress[] addr = ipEntry.AddressList;
            foreach (IPAddress address in addr)
            {
                if (address.AddressFamily.ToString() == "InterNetwork")
                {
                    MyIP = address.ToString();
                }
            }
            txtMyIP.StringValue = MyIP;

            return MyIP;
        }




        /// <summary>
        /// Returns the physical address of the first interface that is up and has a non-empty one,
        /// in the form PhysicalAddress.ToString gives: hex digits without separators. Discovery
        /// reads six bytes from the first 12 characters of txtMacID.
        /// </summary>
        public string FetchMacId()
        {
            string macId = "";

            IEnumerable<NetworkInterface> allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (var networkInterface in allNetworkInterfaces)
            {
                if (networkInterface.OperationalStatus == OperationalStatus.Up)
                {
                    macId += networkInterface.GetPhysicalAddress().ToString();
                    if (macId != "") break;
                }
            }
            txtMacID.StringValue = macId;
            return macId;
        }




        /// <summary>
        /// Main-thread version of AddText_far with the same trimming and scrolling; code on socket
        /// or timer threads must use AddText_far instead.
        /// </summary>
        private void AddText(string TextToAdd)
        {
            LineCount++;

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
        }


        /// <summary>
        /// Toggles the unit's front panel lock with green as on and caches it for the selected
        /// unit. The command is written directly, without the connected check that SendToRMP makes,
        /// and a failed write or a null stream is only logged.
        /// </summary>
        private void bFPLock_Click(object sender, EventArgs e)
        {
            string str = null;


            if (bFPLock.Layer.BackgroundColor == NSColor.Green.CGColor)
            {
                bFPLock.Layer.BackgroundColor = NSColor.ControlBackground.CGColor;
                str = "set " + strFPLock + " 0 0 0" + strEnding;
                UnitFPLock[UnitId] = 0;
            }
            else
            {
                bFPLock.Layer.BackgroundColor = NSColor.Green.CGColor;
                str = "set " + strFPLock + " 0 0 1" + strEnding;
                UnitFPLock[UnitId] = 1;
            }
            {
                AddText("Sending: " + str);
                Byte[] tx = new ASCIIEncoding().GetBytes(str);
                try
                {
                    stm[UnitId].Write(tx, 0, tx.Length);
                }
                catch
                {
                    AddText("Stream Write Failed!");
                }
            }

        }
    }
}
