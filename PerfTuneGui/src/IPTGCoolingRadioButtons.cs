/*
 * Keeps three cooling-type buttons for one component in step with a discrete cooling-type input.
 * Connect stores the client and input, subscribes one shared handler to the input's
 * supported-values event, and applies the current list at once. It then connects each child button
 * to the same input with its own cooling type. Disconnect unsubscribes and clears the input but
 * keeps the handler for reuse, then disconnects the children.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;

using Intel.PerfTune.Client;
using Intel.PerfTune.Public;

namespace PerfTuneGui
{
    /// <summary>
    /// Row of three cooling-type buttons (passive, active, liquid) for one component. Each button
    /// is enabled only while the connected input lists its type as supported.
    /// </summary>
    public class IPTGCoolingRadioButtons : IPTGUserControl
    {

        /// <summary>
        /// Created on the first Connect and kept after Disconnect, so the same delegate instance
        /// can be removed from and re-added to the event.
        /// </summary>
        DelegatePropertyChanged<IParameterReaderDiscrete<CoolingTypes>, ReadOnlyCollection<CoolingTypes>> m_CoolingTypesChanged;
        /// <summary>
        /// Input whose supported values drive the enabled states; Connect sets it and Disconnect
        /// clears it.
        /// </summary>
        IParameterInputDiscrete<CoolingTypes> m_CoolingTypes;

        private IContainer components;
        private IPTGCoolingRadioButton iptgCoolingRadioButtonLiquidCooling;
        private IPTGCoolingRadioButton iptgCoolingRadioButtonActive;
        private IPTGCoolingRadioButton iptgCoolingRadioButtonPassive;
        private ToolTip toolTips;

        public IPTGCoolingRadioButtons()
        {

            InitializeComponent();
            
        }

        /// <summary>
        /// A null client keeps the previous Client. The handler is created once and removed before
        /// it is added, so calling Connect again with the same input does not subscribe twice.
        /// </summary>
        public virtual void Connect(PerfTuneClient client, CoolableComponents CoolableComponent, IParameterInputDiscrete<CoolingTypes> input)
        {
            if( client != null )
            {
                Client = client;

            }
            if (input != null)
            {
                this.m_CoolingTypes = input;
            }
            // A null input falls back to the one stored by an earlier Connect, so a reconnect can
            // pass only a new client.
            input = this.m_CoolingTypes;
            if (this.m_CoolingTypesChanged != null)
            {
                input.OnSupportedValuesChanged -= this.m_CoolingTypesChanged;
            }
            else
            {
                this.m_CoolingTypesChanged = new DelegatePropertyChanged<IParameterReaderDiscrete<CoolingTypes>, ReadOnlyCollection<CoolingTypes>>(this.CoolingTypesChanged);
            }
            input.OnSupportedValuesChanged += this.m_CoolingTypesChanged;
            // Applies the current supported values right away, so the enabled states are correct
            // before any change event arrives.
            CoolingTypesChanged(input, input.SupportedValues);

            // The children receive the client argument as passed, not the stored Client, so a null
            // client reaches them as null.
            iptgCoolingRadioButtonPassive.Connect(client, CoolableComponent, CoolingTypes.HeatsinkOnly, input, null);
            iptgCoolingRadioButtonActive.Connect(client, CoolableComponent, CoolingTypes.HeatsinkWithFan, input, null);
            iptgCoolingRadioButtonLiquidCooling.Connect(client, CoolableComponent, CoolingTypes.LiquidCooling, input, null);
        }

        public override void Disconnect()
        {
            base.Disconnect();
            // Unsubscribes before clearing the input. The delegate is kept so a later Connect
            // reuses it.
            if (this.m_CoolingTypes != null && this.m_CoolingTypesChanged != null)
            {
                this.m_CoolingTypes.OnSupportedValuesChanged -= this.m_CoolingTypesChanged;
                this.m_CoolingTypes = null;
            }

            iptgCoolingRadioButtonActive.Disconnect();
            iptgCoolingRadioButtonLiquidCooling.Disconnect();
            iptgCoolingRadioButtonPassive.Disconnect();
        }

        /// <summary>
        /// An empty list disables all three buttons.
        /// </summary>
        private void CoolingTypesChanged(IParameterReaderDiscrete<CoolingTypes> sender, ReadOnlyCollection<CoolingTypes> CoolingTypeList)
        {
            // Each button tracks exactly one enum value; values in the list other than these three
            // have no effect here.
            iptgCoolingRadioButtonActive.Enabled = CoolingTypeList.Contains(CoolingTypes.HeatsinkWithFan);
            iptgCoolingRadioButtonPassive.Enabled = CoolingTypeList.Contains(CoolingTypes.HeatsinkOnly);
            iptgCoolingRadioButtonLiquidCooling.Enabled = CoolingTypeList.Contains(CoolingTypes.LiquidCooling);
        }

        /// <summary>
        /// The components container owns the three buttons and the tooltip, so disposing it
        /// disposes them as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Places the buttons left to right, passive at x 0, active at 88 and liquid at 176, each
        /// 23 by 23, in a 211 by 24 control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.iptgCoolingRadioButtonLiquidCooling = new IPTGCoolingRadioButton(this.components);
            this.iptgCoolingRadioButtonActive = new IPTGCoolingRadioButton(this.components);
            this.iptgCoolingRadioButtonPassive = new IPTGCoolingRadioButton(this.components);
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // iptgCoolingRadioButtonLiquidCooling
            // 
            this.iptgCoolingRadioButtonLiquidCooling.BackColor = System.Drawing.Color.White;
            this.iptgCoolingRadioButtonLiquidCooling.Client = null;
            this.iptgCoolingRadioButtonLiquidCooling.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.iptgCoolingRadioButtonLiquidCooling.LabelText = "";
            this.iptgCoolingRadioButtonLiquidCooling.Location = new System.Drawing.Point(176, 0);
            this.iptgCoolingRadioButtonLiquidCooling.Name = "iptgCoolingRadioButtonLiquidCooling";
            this.iptgCoolingRadioButtonLiquidCooling.Size = new System.Drawing.Size(23, 23);
            this.iptgCoolingRadioButtonLiquidCooling.TabIndex = 48;
            this.iptgCoolingRadioButtonLiquidCooling.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgCoolingRadioButtonLiquidCooling.ToolTipText = "";
            // 
            // iptgCoolingRadioButtonActive
            // 
            this.iptgCoolingRadioButtonActive.BackColor = System.Drawing.Color.White;
            this.iptgCoolingRadioButtonActive.Client = null;
            this.iptgCoolingRadioButtonActive.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.iptgCoolingRadioButtonActive.LabelText = "";
            this.iptgCoolingRadioButtonActive.Location = new System.Drawing.Point(88, 0);
            this.iptgCoolingRadioButtonActive.Name = "iptgCoolingRadioButtonActive";
            this.iptgCoolingRadioButtonActive.Size = new System.Drawing.Size(23, 23);
            this.iptgCoolingRadioButtonActive.TabIndex = 47;
            this.iptgCoolingRadioButtonActive.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgCoolingRadioButtonActive.ToolTipText = "";
            // 
            // iptgCoolingRadioButtonPassive
            // 
            this.iptgCoolingRadioButtonPassive.BackColor = System.Drawing.Color.White;
            this.iptgCoolingRadioButtonPassive.Client = null;
            this.iptgCoolingRadioButtonPassive.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.iptgCoolingRadioButtonPassive.LabelText = "";
            this.iptgCoolingRadioButtonPassive.Location = new System.Drawing.Point(0, 0);
            this.iptgCoolingRadioButtonPassive.Name = "iptgCoolingRadioButtonPassive";
            this.iptgCoolingRadioButtonPassive.Size = new System.Drawing.Size(23, 23);
            this.iptgCoolingRadioButtonPassive.TabIndex = 46;
            this.iptgCoolingRadioButtonPassive.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgCoolingRadioButtonPassive.ToolTipText = "";
            // 
            // IPTGCoolingRadioButtons
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.iptgCoolingRadioButtonLiquidCooling);
            this.Controls.Add(this.iptgCoolingRadioButtonActive);
            this.Controls.Add(this.iptgCoolingRadioButtonPassive);
            this.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.Name = "IPTGCoolingRadioButtons";
            this.Size = new System.Drawing.Size(211, 24);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
