/*
 * Toggles the identify event for the whole selected unit, with btnIdentify's colour as the state.
 * Turning it on first cancels any channel identify and records 256 in UnitIdentify, which
 * LoadControlsFromUnitArrays reads as unit-wide; turning it off records -1. The command is written
 * straight to the unit's stream without checking ConnectedState, and a failed write or a null
 * stream is only logged.
 */
using System;
using AppKit;
using Foundation;
using System.Net.Sockets;

using System.IO;
using System.Text;
using System.Net.NetworkInformation;

namespace RMPD8
{
	public partial class ViewController : NSViewController
	{

        partial void btnIdentify_Clicked(NSObject sender)
        {
            AddText("Identify now");
            string str = null;


            if (btnIdentify.Layer.BackgroundColor == NSColor.ControlBackground.CGColor)
            {
                for (int i = 0; i < 8; i++)
                {
                    if (bChanId[i].Layer.BackgroundColor == NSColor.Green.CGColor)
                        SendToRMP(cIdentify, i, 0);
                    bChanId[i].Layer.BackgroundColor = LtBlue;
                }

                UnitIdentify[UnitId] = 256;


                btnIdentify.Layer.BackgroundColor = NSColor.SystemGreenColor.CGColor;

                str = "set IO:Event/Dev/Identify 0 0 1" + strEnding;
                AddText("Sending: " + str);
            }
            else
            {
                UnitIdentify[UnitId] = -1;
                btnIdentify.Layer.BackgroundColor = NSColor.ControlBackground.CGColor;

                str = "set IO:Event/Dev/Identify 0 0 0" + strEnding;
                AddText("Sending: " + str);
            }

            {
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
