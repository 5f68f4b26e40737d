using System;

namespace PerfTuneGui
{
    partial class IPTGLabel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_Label = new System.Windows.Forms.Label();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_Label
            // 
            this.m_Label.AutoSize = true;
            this.m_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Label.Location = new System.Drawing.Point(0, 0);
            this.m_Label.Name = "m_Label";
            this.m_Label.Size = new System.Drawing.Size(62, 12);
            this.m_Label.TabIndex = 1;
            this.m_Label.Text = "IPTGLabel";
            // 
            // IPTGLabel
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_Label);
            this.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Name = "IPTGLabel";
            this.Size = new System.Drawing.Size(94, 14);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Properties

        /// <summary>
        /// Text displayed by the label
        /// </summary>
        public string LabelText
        {
            get { return m_Label.Text; }
            set { m_Label.Text = value; }
        }

        /// <summary>
        /// Tooltip text
        /// </summary>
        public string ToolTipText
        {
            get { return toolTips.GetToolTip(this.m_Label); }
            set { toolTips.SetToolTip(this.m_Label, value); }
        }

        /// <summary>
        /// Reveal the internal label object
        /// </summary>
        public System.Windows.Forms.Label Label
        {
            get { return m_Label; }
        }

        /// <summary>
        /// Text Align property
        /// </summary>
        public System.Drawing.ContentAlignment TextAlign
        {
            get { return m_Label.TextAlign; }
            set { m_Label.TextAlign = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public IPTGLabel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor specify a container.
        /// </summary>
        /// <param name="container">container for automatic Dispose</param>
        public IPTGLabel(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Setup delegation for a generic parameter
        /// </summary>
        /// <typeparam name="T">the parameter type</typeparam>
        /// <typeparam name="U">the parameter reader type</typeparam>
        /// <param name="client">client</param>
        /// <param name="Format">string format for control display</param>
        /// <param name="input">to be bound to the generic parameter</param>
        /// <returns>true if successful</returns>
        public bool Connect<T, U>(Intel.PerfTune.Client.PerfTuneClient client, string Format, U input)
        where T : IComparable
        where U : Intel.GenericParameters.ReadOnly.IParameterReader<T>
        {
            if (input == null)
                return false;

            // if already connected, disconnect
            if (m_ParameterDelegation != null)
            {
                m_ParameterDelegation.Dispose();
                m_ParameterDelegation = null;
            }

            m_ParameterDelegation = new LabelParameterDelegation<Intel.GenericParameters.ReadOnly.IParameterReader<T>, T>(client, input, Format, this);
            return true;
        }

        /// <summary>
        /// Setup delegation for a generic parameter collection
        /// </summary>
        /// <typeparam name="T">the parameter collection type</typeparam>
        /// <typeparam name="U">the parameter reader type</typeparam>
        /// <param name="client">client</param>
        /// <param name="Selection">selection from parameter collection</param>
        /// <param name="Format">string format for control display</param>
        /// <param name="input">to be bound to the generic parameter</param>
        /// <returns>true if successful</returns>
        public bool Connect<T, U>(Intel.PerfTune.Client.PerfTuneClient client, IPTGLabelDisplaySelection Selection, string Format, U input)
        where T : IComparable
        where U : Intel.GenericParameters.ReadOnly.IParameterReader<T>
        {
            if (input == null)
                return false;

            // if already connected, disconnect
            if (m_ParameterDelegation != null)
            {
                m_ParameterDelegation.Dispose();
                m_ParameterDelegation = null;
            }

            m_ParameterDelegation = new LabelParameterDelegation<Intel.GenericParameters.ReadOnly.IParameterReader<T>, T>(client, input, Selection, Format, this);
            return true;
        }

        /// <summary>
        /// Setup delegation for a generic parameter collection
        /// </summary>
        /// <typeparam name="T">the parameter collection type</typeparam>
        /// <typeparam name="U">the parameter reader type</typeparam>
        /// <param name="client">client</param>
        /// <param name="LabelDisplayMode">display format</param>
        /// <param name="Format">string format for control display</param>
        /// <param name="input">to be bound to the generic parameter</param>
        /// <param name="percentInput">input used for percentage calculation</param>
        /// <returns>true if successful</returns>
        public bool Connect<T, U>(Intel.PerfTune.Client.PerfTuneClient client, IPTGLabelDisplayMode LabelDisplayMode, string Format, U input, U percentInput)
        where T : IComparable
        where U : Intel.GenericParameters.ReadOnly.IParameterReader<T>
        {
            if (input == null)
                return false;

            // if already connected, disconnect
            if (m_ParameterDelegation != null)
            {
                m_ParameterDelegation.Dispose();
                m_ParameterDelegation = null;
            }

            m_ParameterDelegation = new LabelParameterDelegation<Intel.GenericParameters.ReadOnly.IParameterReader<T>, T>(client, input, percentInput, LabelDisplayMode, Format, this);
            return true;
        }

        /// <summary>
        /// Disconnect this control from the model
        /// </summary>
        public override void Disconnect()
        {
            base.Disconnect();

            if (m_ParameterDelegation != null)
            {
                m_ParameterDelegation.Dispose();
                m_ParameterDelegation = null;
            }
        }


        #endregion Methods

        #region Fields
        public System.Windows.Forms.Label m_Label;

        /// <summary>
        /// ToolTips
        /// </summary>
        private System.Windows.Forms.ToolTip toolTips;
        #endregion Fields
    }
}
