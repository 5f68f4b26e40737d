/*
 * A popup lists the platform's two XMP memory profiles, each beside its on-DIMM values, and lets
 * the user check Profile 1, Profile 2 or neither. The constructor builds the designer controls.
 * When it is given a client, it then ties the "allow unsupported" checkbox to a client parameter,
 * adds the fixed column headers, fills one table per profile and sets the radio buttons from the
 * client's state. Later changes to that parameter re-run only the radio-button sync, through the
 * stored client. Callers read the user's choice back through SelectedProfile; nothing here writes
 * it to the client.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;

namespace PerfTuneGui
{
    /// <summary>
    /// Derives from IPTGPopup4, which supplies labelTitle, iptgCheckBoxDontShowThisMessageAgain and
    /// iptgButtonMinimize; InitializeComponent styles these and orders them among its own controls.
    /// </summary>
    public class IPTGPopupManualTuneExtremeMemory
        : IPTGPopup4        
    {
        /// <summary>
        /// Owns the image list and the buttons, checkboxes and radio buttons created with it in
        /// InitializeComponent, so disposing it releases them together.
        /// </summary>
        private IContainer components = null;
        private ImageList imageListSmallButtons;
        /// <summary>
        /// Built only when the constructor receives a client; with a null client it stays null and
        /// no change callback is wired.
        /// </summary>
        private ParameterEventHandler<bool> m_EventHandlerAllowUnsupported;
        public IPTGButton iptgButtonNo;
        public IPTGButton iptgButtonYes;
        private IPTGLineDisplay iptgLDP1Summary;
        private IPTGCheckBox iptgCheckBoxAllowUnsupported;
        private IPTGRadioButton iptgRadioButtonProfile1;
        private IPTGRadioButton iptgRadioButtonProfile2;
        private PictureBox pictureBox1;
        private IPTGLineDisplay iptgLDP2Summary;
		/// <summary>
		/// Set only in the constructor and null when no client was given, which is why the change
		/// callback checks it before use.
		/// </summary>
		private PerfTuneClient m_Client;


		/// <summary>
		/// The owned components are released only on an explicit dispose (disposing true); the base
		/// class is disposed in both cases.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing && (components != null) )
				components.Dispose();
			base.Dispose( disposing );
		}
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupManualTuneExtremeMemory));
			this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
			this.iptgButtonNo = new PerfTuneGui.IPTGButton(this.components);
			this.iptgButtonYes = new PerfTuneGui.IPTGButton(this.components);
			this.iptgLDP1Summary = new PerfTuneGui.IPTGLineDisplay();
			this.iptgCheckBoxAllowUnsupported = new PerfTuneGui.IPTGCheckBox(this.components);
			this.iptgRadioButtonProfile1 = new PerfTuneGui.IPTGRadioButton(this.components);
			this.iptgRadioButtonProfile2 = new PerfTuneGui.IPTGRadioButton(this.components);
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.iptgLDP2Summary = new PerfTuneGui.IPTGLineDisplay();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			// 
			// iptgCheckBoxDontShowThisMessageAgain
			// 
			resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
			// 
			// iptgButtonMinimize
			// 
			resources.ApplyResources(this.iptgButtonMinimize, "iptgButtonMinimize");
			// 
			// imageListSmallButtons
			// 
			this.imageListSmallButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmallButtons.ImageStream")));
			this.imageListSmallButtons.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListSmallButtons.Images.SetKeyName(0, "Default");
			this.imageListSmallButtons.Images.SetKeyName(1, "Depressed");
			this.imageListSmallButtons.Images.SetKeyName(2, "Disabled");
			this.imageListSmallButtons.Images.SetKeyName(3, "Hover");
			this.imageListSmallButtons.Images.SetKeyName(4, "HoverAndFocus");
			this.imageListSmallButtons.Images.SetKeyName(5, "Focus");
			// 
			// iptgButtonNo
			// 
			resources.ApplyResources(this.iptgButtonNo, "iptgButtonNo");
			this.iptgButtonNo.BackColor = System.Drawing.Color.Transparent;
			this.iptgButtonNo.Checked = false;
			this.iptgButtonNo.Client = null;
			this.iptgButtonNo.Depressed = false;
			this.iptgButtonNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.iptgButtonNo.Hover = false;
			this.iptgButtonNo.imageListButtons = this.imageListSmallButtons;
			this.iptgButtonNo.LabelText = "Cancel";
			this.iptgButtonNo.Name = "iptgButtonNo";
			this.iptgButtonNo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.iptgButtonNo.ToolTipText = "";
			// 
			// iptgButtonYes
			// 
			resources.ApplyResources(this.iptgButtonYes, "iptgButtonYes");
			this.iptgButtonYes.BackColor = System.Drawing.Color.Transparent;
			this.iptgButtonYes.Checked = false;
			this.iptgButtonYes.Client = null;
			this.iptgButtonYes.Depressed = false;
			this.iptgButtonYes.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.iptgButtonYes.Hover = false;
			this.iptgButtonYes.imageListButtons = this.imageListSmallButtons;
			this.iptgButtonYes.LabelText = "OK";
			this.iptgButtonYes.Name = "iptgButtonYes";
			this.iptgButtonYes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.iptgButtonYes.ToolTipText = "";
			// 
			// iptgLDP1Summary
			// 
			resources.ApplyResources(this.iptgLDP1Summary, "iptgLDP1Summary");
			this.iptgLDP1Summary.BackColor = System.Drawing.Color.White;
			this.iptgLDP1Summary.Checked = false;
			this.iptgLDP1Summary.Client = null;
			this.iptgLDP1Summary.Depressed = false;
			this.iptgLDP1Summary.Hover = false;
			this.iptgLDP1Summary.MaximumSize = new System.Drawing.Size(520, 45);
			this.iptgLDP1Summary.MinimumSize = new System.Drawing.Size(400, 45);
			this.iptgLDP1Summary.Name = "iptgLDP1Summary";
			// 
			// iptgCheckBoxAllowUnsupported
			// 
			resources.ApplyResources(this.iptgCheckBoxAllowUnsupported, "iptgCheckBoxAllowUnsupported");
			this.iptgCheckBoxAllowUnsupported.BackColor = System.Drawing.Color.Transparent;
			this.iptgCheckBoxAllowUnsupported.Checked = false;
			this.iptgCheckBoxAllowUnsupported.Client = null;
			this.iptgCheckBoxAllowUnsupported.Depressed = false;
			this.iptgCheckBoxAllowUnsupported.Hover = false;
			this.iptgCheckBoxAllowUnsupported.LabelText = "Allow Unsupported Profiles";
			this.iptgCheckBoxAllowUnsupported.Name = "iptgCheckBoxAllowUnsupported";
			this.iptgCheckBoxAllowUnsupported.ToolTipText = "";
			// 
			// iptgRadioButtonProfile1
			// 
			this.iptgRadioButtonProfile1.BackColor = System.Drawing.Color.White;
			this.iptgRadioButtonProfile1.Checked = false;
			this.iptgRadioButtonProfile1.Client = null;
			this.iptgRadioButtonProfile1.Depressed = false;
			resources.ApplyResources(this.iptgRadioButtonProfile1, "iptgRadioButtonProfile1");
			this.iptgRadioButtonProfile1.Hover = false;
			this.iptgRadioButtonProfile1.LabelText = "Profile 1";
			this.iptgRadioButtonProfile1.Name = "iptgRadioButtonProfile1";
			this.iptgRadioButtonProfile1.ToolTipText = "";
			this.iptgRadioButtonProfile1.OnCheckedChange += new IPTGUserControl.Delegate<bool>(this.iptgRadioButtonProfile1_OnCheckedChange);
			// 
			// iptgRadioButtonProfile2
			// 
			resources.ApplyResources(this.iptgRadioButtonProfile2, "iptgRadioButtonProfile2");
			this.iptgRadioButtonProfile2.BackColor = System.Drawing.Color.White;
			this.iptgRadioButtonProfile2.Checked = false;
			this.iptgRadioButtonProfile2.Client = null;
			this.iptgRadioButtonProfile2.Depressed = false;
			this.iptgRadioButtonProfile2.Hover = false;
			this.iptgRadioButtonProfile2.LabelText = "Profile 2";
			this.iptgRadioButtonProfile2.Name = "iptgRadioButtonProfile2";
			this.iptgRadioButtonProfile2.ToolTipText = "";
			this.iptgRadioButtonProfile2.OnCheckedChange += new IPTGUserControl.Delegate<bool>(this.iptgRadioButtonProfile2_OnCheckedChange);
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// iptgLDP2Summary
			// 
			resources.ApplyResources(this.iptgLDP2Summary, "iptgLDP2Summary");
			this.iptgLDP2Summary.BackColor = System.Drawing.Color.White;
			this.iptgLDP2Summary.Checked = false;
			this.iptgLDP2Summary.Client = null;
			this.iptgLDP2Summary.Depressed = false;
			this.iptgLDP2Summary.Hover = false;
			this.iptgLDP2Summary.MaximumSize = new System.Drawing.Size(520, 45);
			this.iptgLDP2Summary.MinimumSize = new System.Drawing.Size(400, 45);
			this.iptgLDP2Summary.Name = "iptgLDP2Summary";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.iptgLDP2Summary);
			this.Controls.Add(this.iptgCheckBoxAllowUnsupported);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.iptgRadioButtonProfile1);
			this.Controls.Add(this.iptgRadioButtonProfile2);
			this.Controls.Add(this.iptgButtonNo);
			this.Controls.Add(this.iptgButtonYes);
			this.Controls.Add(this.iptgLDP1Summary);
			this.Name = "IPTGPopupManualTuneExtremeMemory";
			this.ShowInTaskbar = false;
			this.Controls.SetChildIndex(this.iptgLDP1Summary, 0);
			this.Controls.SetChildIndex(this.iptgButtonYes, 0);
			this.Controls.SetChildIndex(this.iptgButtonNo, 0);
			this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
			this.Controls.SetChildIndex(this.iptgRadioButtonProfile2, 0);
			this.Controls.SetChildIndex(this.iptgRadioButtonProfile1, 0);
			this.Controls.SetChildIndex(this.pictureBox1, 0);
			this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
			this.Controls.SetChildIndex(this.labelTitle, 0);
			this.Controls.SetChildIndex(this.iptgCheckBoxAllowUnsupported, 0);
			this.Controls.SetChildIndex(this.iptgLDP2Summary, 0);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
        }

        #region Public Properties
        /// <summary>
        /// Reads only the radio buttons, not the client. If both are somehow checked, Profile 1
        /// wins; if neither is checked, the result is SelectManual.
        /// </summary>
        public XmpSelection SelectedProfile 
        {
            get
            {
                if (this.iptgRadioButtonProfile1.Checked)
                    return XmpSelection.SelectProfile1;
                else if (this.iptgRadioButtonProfile2.Checked)
                    return XmpSelection.SelectProfile2;
                else
                    return XmpSelection.SelectManual;
            }
        }
        #endregion Public Properties


        /// <summary>
        /// With a null client only the designer controls exist: the tables stay empty, both radios
        /// stay unchecked, and SelectedProfile returns SelectManual.
        /// </summary>
        public IPTGPopupManualTuneExtremeMemory(PerfTuneClient ptc)
        {            
            InitializeComponent();

            //Pass the image list to the buttons
            iptgButtonNo.imageListButtons = this.imageListSmallButtons;
            iptgButtonYes.imageListButtons = this.imageListSmallButtons;


			if( ptc != null )
			{
				m_Client = ptc;

				//Connect the CheckBox to the Client
				iptgCheckBoxAllowUnsupported.Connect(ptc, ptc.PerfTune.ManualTune.XmpSupport.AllowUnsupportedProfiles);

				//Connect Client events....
				m_EventHandlerAllowUnsupported = new ParameterEventHandler<bool>( ptc, ptc.PerfTune.ManualTune.XmpSupport.AllowUnsupportedProfiles, _OnAllowUnsupportedProfilesValueChanged );

				//Initialize the XMP Profile Column Headers before Displaying...
				this._InitializeColHeaders();

				// Must follow _InitializeColHeaders so each table starts with the six fixed
				// columns in the same order. _DisplayProfiles also makes the radio button visible
				// for each profile the client returns.
				this._DisplayProfiles( ptc.PerfTune.ManualTune.XmpSupport );

                // Runs after the tables are filled to set the checked and enabled state of the
                // radios from the client's current selection.
                this._UpdateUIState(ptc.PerfTune.ManualTune.XmpSupport);

            }
        }

        /// <summary>
        /// Ignores newValue and re-reads the whole XMP state. Changing the allow-unsupported
        /// setting can change which profiles appear in SupportedValues.
        /// </summary>
        void _OnAllowUnsupportedProfilesValueChanged(Intel.GenericParameters.ReadOnly.IParameterReader<bool> parameter, bool newValue)
        {
            if (m_Client != null)
                this._UpdateUIState(m_Client.PerfTune.ManualTune.XmpSupport);
        }

        private void _UpdateUIState(IXmpReader xmpRead)
        {
            // Sets both radios explicitly in every branch, so the result does not depend on the
            // OnCheckedChange handlers that clear the other button. Any selection other than the
            // two profiles leaves both unchecked.
            switch( xmpRead.SelectedProfile.Value )
            {
                case XmpSelection.SelectProfile1:
                    this.iptgRadioButtonProfile1.Checked = true;
                    this.iptgRadioButtonProfile2.Checked = false;
                    break;
                case XmpSelection.SelectProfile2:
                    this.iptgRadioButtonProfile1.Checked = false;
                    this.iptgRadioButtonProfile2.Checked = true;
                    break;
                default:
                    this.iptgRadioButtonProfile1.Checked = false;
                    this.iptgRadioButtonProfile2.Checked = false;
                    break;
            }
            // A bitwise flag test: the checkbox is hidden when the SupportIntelVirtualizationTech
            // bit is clear. No code here makes it visible again, so a later call cannot restore
            // it.
            if(0 == (xmpRead.XmpSupportStatus & XmpStatus.SupportIntelVirtualizationTech))
            {
                this.iptgCheckBoxAllowUnsupported.Visible = false;
            }

			// Each radio is enabled only while its profile is in the parameter's SupportedValues.
			// A radio can therefore be checked yet disabled when the current selection is not in
			// that list.
			if( xmpRead.SelectedProfile.SupportedValues.Contains( XmpSelection.SelectProfile1 ) )
				this.iptgRadioButtonProfile1.Enabled = true;
			else
				this.iptgRadioButtonProfile1.Enabled = false;

			if( xmpRead.SelectedProfile.SupportedValues.Contains( XmpSelection.SelectProfile2 ) )
				this.iptgRadioButtonProfile2.Enabled = true;
			else
				this.iptgRadioButtonProfile2.Enabled = false;
		}

        #region Helper methods
        /// <summary>
        /// Maps a setting to its localized column header; any setting without its own case falls
        /// back to the enum name. _DisplayProfiles passes the returned text as the column key to
        /// SetLineValue, so both uses must produce identical strings.
        /// </summary>
        private string _FormatColHeaders( XmpProfileSettings col )
        {
            string col_name = "";
            switch( col )
            {
                case XmpProfileSettings.VDD:
                    col_name = PerfTuneGui.Properties.Resources.XMP_ColHead_MemoryVoltage;
                    break;
                case XmpProfileSettings.FrequencyMHz:
                    col_name = PerfTuneGui.Properties.Resources.XMP_ColHead_MemoryFreq;
                    break;
                case XmpProfileSettings.tCLz:
                    col_name = PerfTuneGui.Properties.Resources.XMP_ColHead_tCL;
                    break;
                case XmpProfileSettings.tRCDz:
                    col_name = PerfTuneGui.Properties.Resources.XMP_ColHead_tRCD;
                    break;
                case XmpProfileSettings.tRPz:
                    col_name = PerfTuneGui.Properties.Resources.XMP_ColHead_tRP;
                    break;
                case XmpProfileSettings.tRASminz:
                    col_name = PerfTuneGui.Properties.Resources.XMP_ColHead_tRASmin;
                    break;
                default:
                    col_name = col.ToString();
                    break;
            }
            return col_name;            
        }
        /// <summary>
        /// Voltage and frequency have their own resource format strings; every other setting uses
        /// the default format, with value as argument {0}. For example, a FrequencyMHz value is
        /// formatted through XMP_LineItm_MemoryFreq.
        /// </summary>
        private string _FormateLineItem( XmpProfileSettings col, IComparable value )
        {
            string col_name = "";
            switch (col)
            {
                case XmpProfileSettings.VDD:
                    col_name = string.Format(PerfTuneGui.Properties.Resources.XMP_LineItm_MemoryVoltage, value);
                    break;
                case XmpProfileSettings.FrequencyMHz:
                    col_name = string.Format(PerfTuneGui.Properties.Resources.XMP_LineItm_MemoryFreq, value);
                    break;
                default:
                    col_name = string.Format(PerfTuneGui.Properties.Resources.XMP_LineItm_Default, value);
                    break;
            }
            return col_name;
        }

        /// <summary>
        /// Both tables get the same six headers in the same order (frequency, voltage, tCL, tRCD,
        /// tRP, tRASmin), so matching cells line up between Profile 1 and Profile 2.
        /// </summary>
        private void _InitializeColHeaders()
        {
            //Create the same Column Headers for both Profiles and the OnDIMM string....
            this.iptgLDP1Summary.DataSet.AddColumn(_FormatColHeaders(XmpProfileSettings.FrequencyMHz));
            this.iptgLDP1Summary.DataSet.AddColumn(_FormatColHeaders(XmpProfileSettings.VDD));
            this.iptgLDP1Summary.DataSet.AddColumn(_FormatColHeaders(XmpProfileSettings.tCLz));
            this.iptgLDP1Summary.DataSet.AddColumn(_FormatColHeaders(XmpProfileSettings.tRCDz));
            this.iptgLDP1Summary.DataSet.AddColumn(_FormatColHeaders(XmpProfileSettings.tRPz));
            this.iptgLDP1Summary.DataSet.AddColumn(_FormatColHeaders(XmpProfileSettings.tRASminz));

            this.iptgLDP2Summary.DataSet.AddColumn(_FormatColHeaders(XmpProfileSettings.FrequencyMHz));
            this.iptgLDP2Summary.DataSet.AddColumn(_FormatColHeaders(XmpProfileSettings.VDD));
            this.iptgLDP2Summary.DataSet.AddColumn(_FormatColHeaders(XmpProfileSettings.tCLz));
            this.iptgLDP2Summary.DataSet.AddColumn(_FormatColHeaders(XmpProfileSettings.tRCDz));
            this.iptgLDP2Summary.DataSet.AddColumn(_FormatColHeaders(XmpProfileSettings.tRPz));
            this.iptgLDP2Summary.DataSet.AddColumn(_FormatColHeaders(XmpProfileSettings.tRASminz));
        }


        /// <summary>
        /// For each profile the client returns, it shows that radio and adds two lines: the profile
        /// line takes each setting's Platform value, and the on-DIMM line takes its Profile value.
        /// Each setting's header text is passed to AddColumn again, then used as the key for both
        /// cells; for a FrequencyMHz setting, both cells land under the memory-frequency header.
        /// </summary>
        private void _DisplayProfiles( IXmpReader xmpRead )
        {
            string col_name = "";

            IXmpProfile p1 = xmpRead.GetXmpProfile( XmpSelection.SelectProfile1 );
            IXmpProfile p2 = xmpRead.GetXmpProfile( XmpSelection.SelectProfile2 );
			if( null != p1 )
            {
                this.iptgRadioButtonProfile1.Visible = true;
                this.iptgLDP1Summary.DataSet.AddLine(PerfTuneGui.Properties.Resources.XMP_Profile1);
                this.iptgLDP1Summary.DataSet.AddLine(PerfTuneGui.Properties.Resources.XMP_OnDIMM);
                // Settings whose Platform value is null are skipped, so their cells stay empty on
                // both lines.
                foreach( KeyValuePair<XmpProfileSettings, XmpProfileValues> kvp in p1.ProfileSettings)
                {
                    if (kvp.Value.Platform != null)
                    {
                        col_name = _FormatColHeaders(kvp.Key);
                        iptgLDP1Summary.DataSet.AddColumn(col_name);
                        iptgLDP1Summary.DataSet.SetLineValue(PerfTuneGui.Properties.Resources.XMP_Profile1, col_name, _FormateLineItem(kvp.Key, kvp.Value.Platform.Value));
                        iptgLDP1Summary.DataSet.SetLineValue(PerfTuneGui.Properties.Resources.XMP_OnDIMM, col_name, _FormateLineItem(kvp.Key, kvp.Value.Profile.Value));
                    }
                }
            }
            
            // Same steps as for Profile 1, applied to the second table; a null p2 leaves that
            // table and its radio untouched.
            if( p2 != null )
            {
                this.iptgRadioButtonProfile2.Visible = true;
                this.iptgLDP2Summary.DataSet.AddLine(PerfTuneGui.Properties.Resources.XMP_Profile2);
                this.iptgLDP2Summary.DataSet.AddLine(PerfTuneGui.Properties.Resources.XMP_OnDIMM);
                foreach (KeyValuePair<XmpProfileSettings, XmpProfileValues> kvp in p2.ProfileSettings)
                {
                    if (kvp.Value.Platform != null)
                    {
                        col_name = _FormatColHeaders(kvp.Key);
                        iptgLDP2Summary.DataSet.AddColumn(col_name);
                        iptgLDP2Summary.DataSet.SetLineValue(PerfTuneGui.Properties.Resources.XMP_Profile2, col_name, _FormateLineItem(kvp.Key, kvp.Value.Platform.Value));
                        iptgLDP2Summary.DataSet.SetLineValue(PerfTuneGui.Properties.Resources.XMP_OnDIMM, col_name, _FormateLineItem(kvp.Key, kvp.Value.Profile.Value));
                    }
                }
            }


            // Styling and RefreshDisplay run only after all lines and cells exist, and only for
            // profiles that were found. The on-DIMM line is drawn gray and italic so it reads as a
            // reference beneath the profile values.
            if( null != p1 )
            {
                iptgLDP1Summary.DataSet.ConsistentColumnWidths = false;
                iptgLDP1Summary.DataSet.ColumnDescriptorFont = new Font( "Verdana", 8.0F, FontStyle.Bold );
                iptgLDP1Summary.DataSet.LineDescriptorFont = new Font( "Verdana", 8.0F, FontStyle.Bold );

                this.iptgLDP1Summary.DataSet.SetLineColor( PerfTuneGui.Properties.Resources.XMP_OnDIMM, Color.Gray );
                this.iptgLDP1Summary.DataSet.SetLineDescColor( PerfTuneGui.Properties.Resources.XMP_OnDIMM, Color.Gray );
                this.iptgLDP1Summary.DataSet.SetLineFont( PerfTuneGui.Properties.Resources.XMP_OnDIMM, new Font( this.iptgLDP1Summary.Font, FontStyle.Italic )  );
                this.iptgLDP1Summary.DataSet.SetLineDescFont( PerfTuneGui.Properties.Resources.XMP_OnDIMM, new Font( this.iptgLDP1Summary.Font, FontStyle.Bold | FontStyle.Italic ) );

                this.iptgLDP1Summary.RefreshDisplay();
            }
            
            if( p2 != null )
            {
                iptgLDP2Summary.DataSet.ConsistentColumnWidths = false;
                iptgLDP2Summary.DataSet.ColumnDescriptorFont = new Font( "Verdana", 8.0F, FontStyle.Bold );
                iptgLDP2Summary.DataSet.LineDescriptorFont = new Font( "Verdana", 8.0F, FontStyle.Bold );

                this.iptgLDP2Summary.DataSet.SetLineColor( PerfTuneGui.Properties.Resources.XMP_OnDIMM, Color.Gray );
                this.iptgLDP2Summary.DataSet.SetLineDescColor( PerfTuneGui.Properties.Resources.XMP_OnDIMM, Color.Gray );
                this.iptgLDP2Summary.DataSet.SetLineFont( PerfTuneGui.Properties.Resources.XMP_OnDIMM, new Font( this.iptgLDP2Summary.Font, FontStyle.Italic )  );
                this.iptgLDP2Summary.DataSet.SetLineDescFont( PerfTuneGui.Properties.Resources.XMP_OnDIMM, new Font( this.iptgLDP2Summary.Font, FontStyle.Bold | FontStyle.Italic ) );

                this.iptgLDP2Summary.RefreshDisplay();
            }
        }
        #endregion Helper Methods


        #region IPTGRadioButton Event Handling
        /// <summary>
        /// Keeps the two radios mutually exclusive: checking one clears the other. Unchecking never
        /// checks the other, so both may end unchecked, which SelectedProfile reports as
        /// SelectManual.
        /// </summary>
        private void iptgRadioButtonProfile1_OnCheckedChange( IPTGUserControl sender, bool new_value )
        {
            if( new_value == true) this.iptgRadioButtonProfile2.Checked = false;
        }
        private void iptgRadioButtonProfile2_OnCheckedChange( IPTGUserControl sender, bool new_value )
        {
            if( new_value == true) this.iptgRadioButtonProfile1.Checked = false;
        }
        #endregion IPTGRadioButton Event Handling

    }
}
