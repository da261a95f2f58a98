// WARNING
//
// This file has been generated automatically by Visual Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System;
using System.CodeDom.Compiler;

namespace RMPD8
{
	[Register ("ViewController")]
	partial class ViewController
	{
		[Outlet]
		AppKit.NSButton bFPLock { get; set; }


		[Outlet]
		AppKit.NSButton btn_48V_1 { get; set; }


		[Outlet]
		AppKit.NSButton btn_48V_2 { get; set; }


		[Outlet]
		AppKit.NSButton btn_48V_3 { get; set; }


		[Outlet]
		AppKit.NSButton btn_48V_4 { get; set; }


		[Outlet]
		AppKit.NSButton btn_48V_5 { get; set; }


		[Outlet]
		AppKit.NSButton btn_48V_6 { get; set; }


		[Outlet]
		AppKit.NSButton btn_48V_7 { get; set; }


		[Outlet]
		AppKit.NSButton btn_48V_8 { get; set; }


		[Outlet]
		AppKit.NSButton btn_ChanId_1 { get; set; }


		[Outlet]
		AppKit.NSButton btn_ChanId_2 { get; set; }


		[Outlet]
		AppKit.NSButton btn_ChanId_3 { get; set; }


		[Outlet]
		AppKit.NSButton btn_ChanId_4 { get; set; }


		[Outlet]
		AppKit.NSButton btn_ChanId_5 { get; set; }


		[Outlet]
		AppKit.NSButton btn_ChanId_6 { get; set; }


		[Outlet]
		AppKit.NSButton btn_ChanId_7 { get; set; }


		[Outlet]
		AppKit.NSButton btn_ChanId_8 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Channel_1 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Channel_2 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Channel_3 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Channel_4 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Channel_5 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Channel_6 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Channel_7 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Channel_8 { get; set; }


		[Outlet]
		AppKit.NSButton btn_GC_1 { get; set; }


		[Outlet]
		AppKit.NSButton btn_GC_2 { get; set; }


		[Outlet]
		AppKit.NSButton btn_GC_3 { get; set; }


		[Outlet]
		AppKit.NSButton btn_GC_4 { get; set; }


		[Outlet]
		AppKit.NSButton btn_GC_5 { get; set; }


		[Outlet]
		AppKit.NSButton btn_GC_6 { get; set; }


		[Outlet]
		AppKit.NSButton btn_GC_7 { get; set; }


		[Outlet]
		AppKit.NSButton btn_GC_8 { get; set; }


		[Outlet]
		AppKit.NSButton btn_HPF_1 { get; set; }


		[Outlet]
		AppKit.NSButton btn_HPF_2 { get; set; }


		[Outlet]
		AppKit.NSButton btn_HPF_3 { get; set; }


		[Outlet]
		AppKit.NSButton btn_HPF_4 { get; set; }


		[Outlet]
		AppKit.NSButton btn_HPF_5 { get; set; }


		[Outlet]
		AppKit.NSButton btn_HPF_6 { get; set; }


		[Outlet]
		AppKit.NSButton btn_HPF_7 { get; set; }


		[Outlet]
		AppKit.NSButton btn_HPF_8 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Line_1 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Line_2 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Line_3 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Line_4 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Line_5 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Line_6 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Line_7 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Line_8 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pad_1 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pad_2 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pad_3 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pad_4 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pad_5 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pad_6 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pad_7 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pad_8 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pol_1 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pol_2 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pol_3 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pol_4 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pol_5 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pol_6 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pol_7 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Pol_8 { get; set; }


		[Outlet]
		AppKit.NSButton btn_Recall { get; set; }


		[Outlet]
		AppKit.NSButton btn_UnitID1 { get; set; }


		[Outlet]
		AppKit.NSButton btn_UnitID2 { get; set; }


		[Outlet]
		AppKit.NSButton btn_UnitID3 { get; set; }


		[Outlet]
		AppKit.NSButton btn_UnitID4 { get; set; }


		[Outlet]
		AppKit.NSButton btn_UnitID5 { get; set; }


		[Outlet]
		AppKit.NSButton btn_UnitID6 { get; set; }


		[Outlet]
		AppKit.NSButton btn_UnitID7 { get; set; }


		[Outlet]
		AppKit.NSButton btn_UnitID8 { get; set; }


		[Outlet]
		AppKit.NSButton btnDiscover { get; set; }


		[Outlet]
		AppKit.NSButton btnIdentify { get; set; }


		[Outlet]
		AppKit.NSButton btnRecall { get; set; }


		[Outlet]
		AppKit.NSButton btnTCPConnect { get; set; }


		[Outlet]
		AppKit.NSComboBox cboRemoteIP { get; set; }


		[Outlet]
		AppKit.NSButton chk_EditEnable { get; set; }


		[Outlet]
		AppKit.NSImageView img_Logo { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GainText_1 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GainText_2 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GainText_3 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GainText_4 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GainText_5 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GainText_6 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GainText_7 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GainText_8 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GCText_1 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GCText_2 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GCText_3 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GCText_4 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GCText_5 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GCText_6 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GCText_7 { get; set; }


		[Outlet]
		AppKit.NSTextField lbl_GCText_8 { get; set; }


		[Outlet]
		AppKit.NSBox nsb_SliderBox { get; set; }


		[Outlet]
		AppKit.NSSlider sld_Gain_1 { get; set; }


		[Outlet]
		AppKit.NSSlider sld_Gain_2 { get; set; }


		[Outlet]
		AppKit.NSSlider sld_Gain_3 { get; set; }


		[Outlet]
		AppKit.NSSlider sld_Gain_4 { get; set; }


		[Outlet]
		AppKit.NSSlider sld_Gain_5 { get; set; }


		[Outlet]
		AppKit.NSSlider sld_Gain_6 { get; set; }


		[Outlet]
		AppKit.NSSlider sld_Gain_7 { get; set; }


		[Outlet]
		AppKit.NSSlider sld_Gain_8 { get; set; }


		[Outlet]
		AppKit.NSTextField txt_Channel_1 { get; set; }


		[Outlet]
		AppKit.NSTextField txt_Channel_2 { get; set; }


		[Outlet]
		AppKit.NSTextField txt_Channel_3 { get; set; }


		[Outlet]
		AppKit.NSTextField txt_Channel_4 { get; set; }


		[Outlet]
		AppKit.NSTextField txt_Channel_5 { get; set; }


		[Outlet]
		AppKit.NSTextField txt_Channel_6 { get; set; }


		[Outlet]
		AppKit.NSTextField txt_Channel_7 { get; set; }


		[Outlet]
		AppKit.NSTextField txt_Channel_8 { get; set; }


		[Outlet]
		AppKit.NSTextField txtMacID { get; set; }


		[Outlet]
		AppKit.NSTextField txtMyIP { get; set; }


		[Outlet]
		AppKit.NSTextView txtvText { get; set; }

		[Action ("btnDiscover_Clicked:")]
		partial void btnDiscover_Clicked (Foundation.NSObject sender);

		[Action ("btnIdentify_Clicked:")]
		partial void btnIdentify_Clicked (Foundation.NSObject sender);
		
		void ReleaseDesignerOutlets ()
		{
			if (btn_ChanId_1 != null) {
				btn_ChanId_1.Dispose ();
				btn_ChanId_1 = null;
			}

			if (btn_ChanId_2 != null) {
				btn_ChanId_2.Dispose ();
				btn_ChanId_2 = null;
			}

			if (btn_ChanId_3 != null) {
				btn_ChanId_3.Dispose ();
				btn_ChanId_3 = null;
			}

			if (btn_ChanId_4 != null) {
				btn_ChanId_4.Dispose ();
				btn_ChanId_4 = null;
			}

			if (btn_ChanId_5 != null) {
				btn_ChanId_5.Dispose ();
				btn_ChanId_5 = null;
			}

			if (btn_ChanId_6 != null) {
				btn_ChanId_6.Dispose ();
				btn_ChanId_6 = null;
			}

			if (btn_ChanId_7 != null) {
				btn_ChanId_7.Dispose ();
				btn_ChanId_7 = null;
			}

			if (btn_ChanId_8 != null) {
				btn_ChanId_8.Dispose ();
				btn_ChanId_8 = null;
			}

			if (bFPLock != null) {
				bFPLock.Dispose ();
				bFPLock = null;
			}

			if (btn_48V_1 != null) {
				btn_48V_1.Dispose ();
				btn_48V_1 = null;
			}

			if (btn_48V_2 != null) {
				btn_48V_2.Dispose ();
				btn_48V_2 = null;
			}

			if (btn_48V_3 != null) {
				btn_48V_3.Dispose ();
				btn_48V_3 = null;
			}

			if (btn_48V_4 != null) {
				btn_48V_4.Dispose ();
				btn_48V_4 = null;
			}

			if (btn_48V_5 != null) {
				btn_48V_5.Dispose ();
				btn_48V_5 = null;
			}

			if (btn_48V_6 != null) {
				btn_48V_6.Dispose ();
				btn_48V_6 = null;
			}

			if (btn_48V_7 != null) {
				btn_48V_7.Dispose ();
				btn_48V_7 = null;
			}

			if (btn_48V_8 != null) {
				btn_48V_8.Dispose ();
				btn_48V_8 = null;
			}

			if (btn_Channel_1 != null) {
				btn_Channel_1.Dispose ();
				btn_Channel_1 = null;
			}

			if (btn_Channel_2 != null) {
				btn_Channel_2.Dispose ();
				btn_Channel_2 = null;
			}

			if (btn_Channel_3 != null) {
				btn_Channel_3.Dispose ();
				btn_Channel_3 = null;
			}

			if (btn_Channel_4 != null) {
				btn_Channel_4.Dispose ();
				btn_Channel_4 = null;
			}

			if (btn_Channel_5 != null) {
				btn_Channel_5.Dispose ();
				btn_Channel_5 = null;
			}

			if (btn_Channel_6 != null) {
				btn_Channel_6.Dispose ();
				btn_Channel_6 = null;
			}

			if (btn_Channel_7 != null) {
				btn_Channel_7.Dispose ();
				btn_Channel_7 = null;
			}

			if (btn_Channel_8 != null) {
				btn_Channel_8.Dispose ();
				btn_Channel_8 = null;
			}

			if (btn_GC_1 != null) {
				btn_GC_1.Dispose ();
				btn_GC_1 = null;
			}

			if (btn_GC_2 != null) {
				btn_GC_2.Dispose ();
				btn_GC_2 = null;
			}

			if (btn_GC_3 != null) {
				btn_GC_3.Dispose ();
				btn_GC_3 = null;
			}

			if (btn_GC_4 != null) {
				btn_GC_4.Dispose ();
				btn_GC_4 = null;
			}

			if (btn_GC_5 != null) {
				btn_GC_5.Dispose ();
				btn_GC_5 = null;
			}

			if (btn_GC_6 != null) {
				btn_GC_6.Dispose ();
				btn_GC_6 = null;
			}

			if (btn_GC_7 != null) {
				btn_GC_7.Dispose ();
				btn_GC_7 = null;
			}

			if (btn_GC_8 != null) {
				btn_GC_8.Dispose ();
				btn_GC_8 = null;
			}

			if (btn_HPF_1 != null) {
				btn_HPF_1.Dispose ();
				btn_HPF_1 = null;
			}

			if (btn_HPF_2 != null) {
				btn_HPF_2.Dispose ();
				btn_HPF_2 = null;
			}

			if (btn_HPF_3 != null) {
				btn_HPF_3.Dispose ();
				btn_HPF_3 = null;
			}

			if (btn_HPF_4 != null) {
				btn_HPF_4.Dispose ();
				btn_HPF_4 = null;
			}

			if (btn_HPF_5 != null) {
				btn_HPF_5.Dispose ();
				btn_HPF_5 = null;
			}

			if (btn_HPF_6 != null) {
				btn_HPF_6.Dispose ();
				btn_HPF_6 = null;
			}

			if (btn_HPF_7 != null) {
				btn_HPF_7.Dispose ();
				btn_HPF_7 = null;
			}

			if (btn_HPF_8 != null) {
				btn_HPF_8.Dispose ();
				btn_HPF_8 = null;
			}

			if (btn_Line_1 != null) {
				btn_Line_1.Dispose ();
				btn_Line_1 = null;
			}

			if (btn_Line_2 != null) {
				btn_Line_2.Dispose ();
				btn_Line_2 = null;
			}

			if (btn_Line_3 != null) {
				btn_Line_3.Dispose ();
				btn_Line_3 = null;
			}

			if (btn_Line_4 != null) {
				btn_Line_4.Dispose ();
				btn_Line_4 = null;
			}

			if (btn_Line_5 != null) {
				btn_Line_5.Dispose ();
				btn_Line_5 = null;
			}

			if (btn_Line_6 != null) {
				btn_Line_6.Dispose ();
				btn_Line_6 = null;
			}

			if (btn_Line_7 != null) {
				btn_Line_7.Dispose ();
				btn_Line_7 = null;
			}

			if (btn_Line_8 != null) {
				btn_Line_8.Dispose ();
				btn_Line_8 = null;
			}

			if (btn_Pad_1 != null) {
				btn_Pad_1.Dispose ();
				btn_Pad_1 = null;
			}

			if (btn_Pad_2 != null) {
				btn_Pad_2.Dispose ();
				btn_Pad_2 = null;
			}

			if (btn_Pad_3 != null) {
				btn_Pad_3.Dispose ();
				btn_Pad_3 = null;
			}

			if (btn_Pad_4 != null) {
				btn_Pad_4.Dispose ();
				btn_Pad_4 = null;
			}

			if (btn_Pad_5 != null) {
				btn_Pad_5.Dispose ();
				btn_Pad_5 = null;
			}

			if (btn_Pad_6 != null) {
				btn_Pad_6.Dispose ();
				btn_Pad_6 = null;
			}

			if (btn_Pad_7 != null) {
				btn_Pad_7.Dispose ();
				btn_Pad_7 = null;
			}

			if (btn_Pad_8 != null) {
				btn_Pad_8.Dispose ();
				btn_Pad_8 = null;
			}

			if (btn_Pol_1 != null) {
				btn_Pol_1.Dispose ();
				btn_Pol_1 = null;
			}

			if (btn_Pol_2 != null) {
				btn_Pol_2.Dispose ();
				btn_Pol_2 = null;
			}

			if (btn_Pol_3 != null) {
				btn_Pol_3.Dispose ();
				btn_Pol_3 = null;
			}

			if (btn_Pol_4 != null) {
				btn_Pol_4.Dispose ();
				btn_Pol_4 = null;
			}

			if (btn_Pol_5 != null) {
				btn_Pol_5.Dispose ();
				btn_Pol_5 = null;
			}

			if (btn_Pol_6 != null) {
				btn_Pol_6.Dispose ();
				btn_Pol_6 = null;
			}

			if (btn_Pol_7 != null) {
				btn_Pol_7.Dispose ();
				btn_Pol_7 = null;
			}

			if (btn_Pol_8 != null) {
				btn_Pol_8.Dispose ();
				btn_Pol_8 = null;
			}

			if (btn_Recall != null) {
				btn_Recall.Dispose ();
				btn_Recall = null;
			}

			if (btn_UnitID1 != null) {
				btn_UnitID1.Dispose ();
				btn_UnitID1 = null;
			}

			if (btn_UnitID2 != null) {
				btn_UnitID2.Dispose ();
				btn_UnitID2 = null;
			}

			if (btn_UnitID3 != null) {
				btn_UnitID3.Dispose ();
				btn_UnitID3 = null;
			}

			if (btn_UnitID4 != null) {
				btn_UnitID4.Dispose ();
				btn_UnitID4 = null;
			}

			if (btn_UnitID5 != null) {
				btn_UnitID5.Dispose ();
				btn_UnitID5 = null;
			}

			if (btn_UnitID6 != null) {
				btn_UnitID6.Dispose ();
				btn_UnitID6 = null;
			}

			if (btn_UnitID7 != null) {
				btn_UnitID7.Dispose ();
				btn_UnitID7 = null;
			}

			if (btn_UnitID8 != null) {
				btn_UnitID8.Dispose ();
				btn_UnitID8 = null;
			}

			if (btnDiscover != null) {
				btnDiscover.Dispose ();
				btnDiscover = null;
			}

			if (btnIdentify != null) {
				btnIdentify.Dispose ();
				btnIdentify = null;
			}

			if (btnRecall != null) {
				btnRecall.Dispose ();
				btnRecall = null;
			}

			if (btnTCPConnect != null) {
				btnTCPConnect.Dispose ();
				btnTCPConnect = null;
			}

			if (cboRemoteIP != null) {
				cboRemoteIP.Dispose ();
				cboRemoteIP = null;
			}

			if (chk_EditEnable != null) {
				chk_EditEnable.Dispose ();
				chk_EditEnable = null;
			}

			if (img_Logo != null) {
				img_Logo.Dispose ();
				img_Logo = null;
			}

			if (lbl_GainText_1 != null) {
				lbl_GainText_1.Dispose ();
				lbl_GainText_1 = null;
			}

			if (lbl_GainText_2 != null) {
				lbl_GainText_2.Dispose ();
				lbl_GainText_2 = null;
			}

			if (lbl_GainText_3 != null) {
				lbl_GainText_3.Dispose ();
				lbl_GainText_3 = null;
			}

			if (lbl_GainText_4 != null) {
				lbl_GainText_4.Dispose ();
				lbl_GainText_4 = null;
			}

			if (lbl_GainText_5 != null) {
				lbl_GainText_5.Dispose ();
				lbl_GainText_5 = null;
			}

			if (lbl_GainText_6 != null) {
				lbl_GainText_6.Dispose ();
				lbl_GainText_6 = null;
			}

			if (lbl_GainText_7 != null) {
				lbl_GainText_7.Dispose ();
				lbl_GainText_7 = null;
			}

			if (lbl_GainText_8 != null) {
				lbl_GainText_8.Dispose ();
				lbl_GainText_8 = null;
			}

			if (lbl_GCText_1 != null) {
				lbl_GCText_1.Dispose ();
				lbl_GCText_1 = null;
			}

			if (lbl_GCText_2 != null) {
				lbl_GCText_2.Dispose ();
				lbl_GCText_2 = null;
			}

			if (lbl_GCText_3 != null) {
				lbl_GCText_3.Dispose ();
				lbl_GCText_3 = null;
			}

			if (lbl_GCText_4 != null) {
				lbl_GCText_4.Dispose ();
				lbl_GCText_4 = null;
			}

			if (lbl_GCText_5 != null) {
				lbl_GCText_5.Dispose ();
				lbl_GCText_5 = null;
			}

			if (lbl_GCText_6 != null) {
				lbl_GCText_6.Dispose ();
				lbl_GCText_6 = null;
			}

			if (lbl_GCText_7 != null) {
				lbl_GCText_7.Dispose ();
				lbl_GCText_7 = null;
			}

			if (lbl_GCText_8 != null) {
				lbl_GCText_8.Dispose ();
				lbl_GCText_8 = null;
			}

			if (nsb_SliderBox != null) {
				nsb_SliderBox.Dispose ();
				nsb_SliderBox = null;
			}

			if (sld_Gain_1 != null) {
				sld_Gain_1.Dispose ();
				sld_Gain_1 = null;
			}

			if (sld_Gain_2 != null) {
				sld_Gain_2.Dispose ();
				sld_Gain_2 = null;
			}

			if (sld_Gain_3 != null) {
				sld_Gain_3.Dispose ();
				sld_Gain_3 = null;
			}

			if (sld_Gain_4 != null) {
				sld_Gain_4.Dispose ();
				sld_Gain_4 = null;
			}

			if (sld_Gain_5 != null) {
				sld_Gain_5.Dispose ();
				sld_Gain_5 = null;
			}

			if (sld_Gain_6 != null) {
				sld_Gain_6.Dispose ();
				sld_Gain_6 = null;
			}

			if (sld_Gain_7 != null) {
				sld_Gain_7.Dispose ();
				sld_Gain_7 = null;
			}

			if (sld_Gain_8 != null) {
				sld_Gain_8.Dispose ();
				sld_Gain_8 = null;
			}

			if (txt_Channel_1 != null) {
				txt_Channel_1.Dispose ();
				txt_Channel_1 = null;
			}

			if (txt_Channel_2 != null) {
				txt_Channel_2.Dispose ();
				txt_Channel_2 = null;
			}

			if (txt_Channel_3 != null) {
				txt_Channel_3.Dispose ();
				txt_Channel_3 = null;
			}

			if (txt_Channel_4 != null) {
				txt_Channel_4.Dispose ();
				txt_Channel_4 = null;
			}

			if (txt_Channel_5 != null) {
				txt_Channel_5.Dispose ();
				txt_Channel_5 = null;
			}

			if (txt_Channel_6 != null) {
				txt_Channel_6.Dispose ();
				txt_Channel_6 = null;
			}

			if (txt_Channel_7 != null) {
				txt_Channel_7.Dispose ();
				txt_Channel_7 = null;
			}

			if (txt_Channel_8 != null) {
				txt_Channel_8.Dispose ();
				txt_Channel_8 = null;
			}

			if (txtMacID != null) {
				txtMacID.Dispose ();
				txtMacID = null;
			}

			if (txtMyIP != null) {
				txtMyIP.Dispose ();
				txtMyIP = null;
			}

			if (txtvText != null) {
				txtvText.Dispose ();
				txtvText = null;
			}
		}
	}
}
