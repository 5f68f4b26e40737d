/*
 * Numeric entry control that shows its value as a label overlay on top of a NumericUpDown and adds
 * its own arrow buttons that repeat faster the longer they are held. Clicking the overlay hides it
 * and focuses the editor. Leaving the editor, or pressing Enter or Escape, brings the overlay
 * back. Every value change, typed, stepped or set by the bound parameter, refreshes the label and
 * is re-raised as OnValueChanged. Pressing an arrow resets the repeat state, steps once and starts
 * the timer; each tick may step again; releasing the arrow stops the timer. Connect keeps at most
 * one parameter binding, and Disconnect disposes it.
 */
namespace PerfTuneGui
{
    using Intel.GenericParameters.Input;
    using Intel.PerfTune.Client;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A designer double-click wires OnValueChanged.
    /// </summary>
    [DefaultEvent("OnValueChanged")]
    public class IPTGNumericUpDown : IPTGUserControl
    {
        /// <summary>
        /// Repeat state shared by the arrow handlers and timerButton_Tick; the MouseDown handlers
        /// reset the tick counters and the current wait on each press.
        /// </summary>
        private int m_HalfLife;
        private int m_CurrentHalfLife;
        private int m_MaximumIterations;
        /// <summary>
        /// Counts steps toward the next halving; no press handler resets it, so the count carries
        /// from one press into the next.
        /// </summary>
        private int m_Iteration;
        /// <summary>
        /// +1 for the up arrow, -1 for the down arrow; added to the truncated value on each repeat.
        /// </summary>
        private int m_Direction;
        /// <summary>
        /// Value of m_Ticks at the most recent repeat step, so the gap since that step is m_Ticks
        /// minus this.
        /// </summary>
        private int m_TickLastUpdate;
        private int m_Ticks;
        /// <summary>
        /// The active parameter binding, or null when unbound; owned here and disposed on rebind or
        /// disconnect.
        /// </summary>
        private IDisposable m_ParameterDelegation;
        private IContainer components;
        /// <summary>
        /// Public, so callers can reach the inner editor directly as well as through the
        /// NumericUpDown property.
        /// </summary>
        public NumericUpDown m_NumericUpDown;
        private ToolTip toolTips;
        private ImageList imageListTopArrows;
        private ImageList imageListBottomArrows;
        private Panel panelButtons;
        private IPTGButton iptgButtonDown;
        private IPTGButton iptgButtonUp;
        public Timer timerButton;
        private Panel m_PanelBackground;
        private Label m_LblCurrentValue;
        private ImageList imageListSelection;

        public string ToolTipText
        {
            get => this.toolTips.GetToolTip(this.m_NumericUpDown);
            set => this.toolTips.SetToolTip(this.m_NumericUpDown, value);
        }

        /// <summary>
        /// Length of one repeat tick in milliseconds. The whole acceleration schedule scales with
        /// it.
        /// </summary>
        public int ButtonRepeatInterval
        {
            get => this.timerButton.Interval;
            set => this.timerButton.Interval = value;
        }

        /// <summary>
        /// Starting wait, in timer ticks, between repeated steps while an arrow is held.
        /// </summary>
        public int HalfLife
        {
            get => this.m_HalfLife;
            set => this.m_HalfLife = value;
        }

        /// <summary>
        /// Number of repeated steps between halvings of the wait. It backs m_MaximumIterations.
        /// </summary>
        public int MaximumIntervals
        {
            get => this.m_MaximumIterations;
            set => this.m_MaximumIterations = value;
        }

        /// <summary>
        /// Also sets the editor and both arrow buttons, because disabling only this control would
        /// leave its inner controls' own Enabled values unchanged.
        /// </summary>
        public bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                this.m_NumericUpDown.Enabled = value;
                this.iptgButtonDown.Enabled = value;
                this.iptgButtonUp.Enabled = value;
            }
        }

        public NumericUpDown NumericUpDown => this.m_NumericUpDown;

        public event EventHandler OnValueChanged;

        public decimal Minimum
        {
            get => this.m_NumericUpDown.Minimum;
            set => this.m_NumericUpDown.Minimum = value;
        }

        public decimal Maximum
        {
            get => this.m_NumericUpDown.Maximum;
            set => this.m_NumericUpDown.Maximum = value;
        }

        public decimal Increment
        {
            get => this.m_NumericUpDown.Increment;
            set => this.m_NumericUpDown.Increment = value;
        }

        public decimal Value
        {
            get => this.m_NumericUpDown.Value;
            set => this.m_NumericUpDown.Value = value;
        }

        public HorizontalAlignment TextAlign
        {
            get => this.m_NumericUpDown.TextAlign;
            set => this.m_NumericUpDown.TextAlign = value;
        }

        /// <summary>
        /// Defaults of a 16-tick wait and halving every 5 steps give about 510 ms between the first
        /// repeats at the 30 ms interval set in InitializeComponent.
        /// </summary>
        public IPTGNumericUpDown()
        {
            this.m_HalfLife = 0x10;
            this.m_CurrentHalfLife = 0x10;
            this.m_MaximumIterations = 5;
            this.m_Direction = 1;
            this.InitializeComponent();
            // Starts in label mode: the overlay shows the value over the editor.
            this.m_NumericUpDown_Leave(null, null);
        }

        /// <summary>
        /// Registers with the container before building the child controls; otherwise the same as
        /// the parameterless constructor.
        /// </summary>
        public IPTGNumericUpDown(IContainer container)
        {
            this.m_HalfLife = 0x10;
            this.m_CurrentHalfLife = 0x10;
            this.m_MaximumIterations = 5;
            this.m_Direction = 1;
            container.Add(this);
            this.InitializeComponent();
            this.m_NumericUpDown_Leave(null, null);
        }

        /// <summary>
        /// Connects without alternate representations.
        /// </summary>
        public bool Connect(PerfTuneClient client, IParameterInputContinuousNumeric<int> input)
        {
            return Connect(client, input, null);
        }

        public bool Connect(PerfTuneClient client, IParameterInputContinuousNumeric<float> input)
        {
            return Connect(client, input, null);
        }

        /// <summary>
        /// The int and float overloads differ only in which delegation class they create; both
        /// return true once a binding exists.
        /// </summary>
        public bool Connect(PerfTuneClient client, IParameterInputContinuousNumeric<int> input, ParameterDelegation<int>.DelegateGetAlternateRepresentations get_alternate_reps_method)
        {
            // Client is set even when input is null and false is returned.
            this.Client = client;
            if (input == null)
            {
                return false;
            }
            // Only one binding lives at a time, so the old one is disposed before the new one is
            // created.
            if (this.m_ParameterDelegation != null)
            {
                this.m_ParameterDelegation.Dispose();
                this.m_ParameterDelegation = null;
            }
            // The delegation receives this control, so parameter updates reach the editor through
            // it.
            this.m_ParameterDelegation = new NumericUpDownParameterDelegation<IParameterInputContinuousNumeric<int>>(client, input, this, get_alternate_reps_method);
            return true;
        }

        public bool Connect(PerfTuneClient client, IParameterInputContinuousNumeric<float> input, ParameterDelegation<float>.DelegateGetAlternateRepresentations get_alternate_reps_method)
        {
            this.Client = client;
            if (input == null)
            {
                return false;
            }
            if (this.m_ParameterDelegation != null)
            {
                this.m_ParameterDelegation.Dispose();
                this.m_ParameterDelegation = null;
            }
            this.m_ParameterDelegation = new NumericUpDownFloatParameterDelegation<IParameterInputContinuousNumeric<float>>(client, input, this, get_alternate_reps_method);
            return true;
        }

        /// <summary>
        /// Drops the parameter binding after the base unbinds. Calling this twice is harmless.
        /// </summary>
        public override void Disconnect()
        {
            // The base runs first, so its unbinding is done before the parameter delegation is
            // disposed.
            base.Disconnect();
            if (this.m_ParameterDelegation != null)
            {
                this.m_ParameterDelegation.Dispose();
                this.m_ParameterDelegation = null;
            }
        }

        /// <summary>
        /// Also runs for values the timer sets, so every repeat step raises OnValueChanged once the
        /// value actually changes.
        /// </summary>
        private void m_NumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Keeps the label overlay in step with the value it covers. Subscribers receive the
            // inner NumericUpDown as sender.
            this.m_LblCurrentValue.Text = this.m_NumericUpDown.Value.ToString();
            if (this.OnValueChanged != null)
            {
                this.OnValueChanged(sender, e);
            }
        }

        private void iptgButtonUp_MouseDown(object sender, MouseEventArgs e)
        {
            this.m_Ticks = 0;
            this.m_TickLastUpdate = 0;
            // Each press restarts at the slow rate. The first step happens at once, and the timer
            // only adds repeats while the button is held.
            this.m_CurrentHalfLife = this.m_HalfLife;
            this.m_Direction = 1;
            this.timerButton.Enabled = true;
            // The first step comes from NumericUpDown.UpButton, so it moves by Increment. Later
            // steps from the timer move by one.
            this.m_NumericUpDown.UpButton();
        }

        private void iptgButtonUp_MouseUp(object sender, MouseEventArgs e)
        {
            this.timerButton.Enabled = false;
        }

        private void iptgButtonDown_MouseDown(object sender, MouseEventArgs e)
        {
            this.m_Ticks = 0;
            this.m_TickLastUpdate = 0;
            this.m_CurrentHalfLife = this.m_HalfLife;
            this.m_Direction = -1;
            // Unlike the up handler, this steps before the timer starts; both run on the UI
            // thread, so no tick can come between the two lines.
            this.m_NumericUpDown.DownButton();
            this.timerButton.Enabled = true;
        }

        private void iptgButtonDown_MouseUp(object sender, MouseEventArgs e)
        {
            this.timerButton.Enabled = false;
        }

        /// <summary>
        /// Acceleration: a step fires only once more than m_CurrentHalfLife ticks have passed since
        /// the last step, and the wait halves after every m_MaximumIterations steps. With the
        /// defaults (16, 5, 30 ms ticks), the first five steps come every 17 ticks, then five every
        /// 9, then 5, then 3. From then on it is every 2 ticks (60 ms), because the half-life stays
        /// at 1.
        /// </summary>
        private void timerButton_Tick(object sender, EventArgs e)
        {
            this.m_Ticks++;
            // With a wait of zero this passes on every tick, and halving keeps zero at zero.
            if (this.m_CurrentHalfLife < (this.m_Ticks - this.m_TickLastUpdate))
            {
                // Repeats always move by one whole unit, not by Increment, and the int cast drops
                // any fraction of the current value.
                int num = ((int) this.m_NumericUpDown.Value) + this.m_Direction;
                // Clamped by hand because NumericUpDown.Value throws ArgumentOutOfRangeException
                // outside Minimum..Maximum.
                this.m_NumericUpDown.Value = (this.Minimum > num) ? this.Minimum : ((num > this.Maximum) ? this.Maximum : num);
                // The gap restarts only when a step happens, so when the gap check fails the ticks
                // keep adding up toward the next step.
                this.m_TickLastUpdate = this.m_Ticks;
                this.m_Iteration++;
                // Equality is the test, so a MaximumIntervals of zero or less is never reached by
                // counting up from 1, and the wait then never shrinks.
                if (this.m_Iteration == this.m_MaximumIterations)
                {
                    this.m_Iteration = 0;
                    // The sequence from 16 is 8, 4, 2, 1, and then it stays at 1.
                    this.m_CurrentHalfLife = (1 == this.m_CurrentHalfLife) ? 1 : (this.m_CurrentHalfLife / 2);
                }
            }
        }

        private void m_NumericUpDown_Enter(object sender, EventArgs e)
        {
            // When focus comes by Tab the overlay is still visible, so this image marks the
            // focused control. After an overlay click the panel is already hidden.
            this.m_PanelBackground.BackgroundImage = this.imageListSelection.Images["Selection"];
        }

        private void m_NumericUpDown_Leave(object sender, EventArgs e)
        {
            this.m_LblCurrentValue.Visible = this.m_PanelBackground.Visible = true;
            // The keys "Selection" and "Blank" are set on imageListSelection in
            // InitializeComponent and looked up by name here and in m_NumericUpDown_Enter.
            this.m_PanelBackground.BackgroundImage = this.imageListSelection.Images["Blank"];
        }

        /// <summary>
        /// The label forwards its clicks here too, so a click anywhere on the overlay opens the
        /// editor.
        /// </summary>
        private void m_PanelBackground_MouseClick(object sender, MouseEventArgs e)
        {
            this.m_LblCurrentValue.Visible = this.m_PanelBackground.Visible = false;
            // Focusing the editor raises Enter, which sets the selection image on the panel that
            // was just hidden.
            this.m_NumericUpDown.Focus();
        }

        private void m_NumericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Escape and Enter bring back the label view but leave focus in the editor.
            if ((e.KeyChar == '\x001b') || (e.KeyChar == '\r'))
            {
                this.m_NumericUpDown_Leave(null, null);
            }
        }

        /// <summary>
        /// components holds the tooltip, image lists, arrow buttons and timer; child controls such
        /// as the editor and panels are disposed through the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The background panel is added to Controls first, which puts it at the front of the
        /// z-order so it covers the editor, which is added last. The label starts as "0000.00"
        /// until the first value change replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(IPTGNumericUpDown));
            this.m_NumericUpDown = new NumericUpDown();
            this.toolTips = new ToolTip(this.components);
            this.imageListTopArrows = new ImageList(this.components);
            this.imageListBottomArrows = new ImageList(this.components);
            this.panelButtons = new Panel();
            this.iptgButtonDown = new IPTGButton(this.components);
            this.iptgButtonUp = new IPTGButton(this.components);
            this.timerButton = new Timer(this.components);
            this.m_PanelBackground = new Panel();
            this.m_LblCurrentValue = new Label();
            this.imageListSelection = new ImageList(this.components);
            this.m_NumericUpDown.BeginInit();
            this.panelButtons.SuspendLayout();
            this.m_PanelBackground.SuspendLayout();
            base.SuspendLayout();
            this.m_NumericUpDown.Dock = DockStyle.Fill;
            this.m_NumericUpDown.Location = new Point(0, 0);
            this.m_NumericUpDown.Name = "m_NumericUpDown";
            this.m_NumericUpDown.Size = new Size(100, 20);
            this.m_NumericUpDown.TabIndex = 1;
            this.m_NumericUpDown.Enter += new EventHandler(this.m_NumericUpDown_Enter);
            this.m_NumericUpDown.ValueChanged += new EventHandler(this.m_NumericUpDown_ValueChanged);
            this.m_NumericUpDown.Leave += new EventHandler(this.m_NumericUpDown_Leave);
            this.m_NumericUpDown.KeyPress += new KeyPressEventHandler(this.m_NumericUpDown_KeyPress);
            this.imageListTopArrows.ImageStream = (ImageListStreamer) manager.GetObject("imageListTopArrows.ImageStream");
            this.imageListTopArrows.TransparentColor = Color.Transparent;
            this.imageListTopArrows.Images.SetKeyName(0, "Depressed");
            this.imageListTopArrows.Images.SetKeyName(1, "Disabled");
            this.imageListTopArrows.Images.SetKeyName(2, "Hover");
            this.imageListTopArrows.Images.SetKeyName(3, "Default");
            this.imageListTopArrows.Images.SetKeyName(4, "Focus");
            this.imageListTopArrows.Images.SetKeyName(5, "HoverAndFocus");
            this.imageListBottomArrows.ImageStream = (ImageListStreamer) manager.GetObject("imageListBottomArrows.ImageStream");
            this.imageListBottomArrows.TransparentColor = Color.Transparent;
            this.imageListBottomArrows.Images.SetKeyName(0, "Depressed");
            this.imageListBottomArrows.Images.SetKeyName(1, "Disabled");
            this.imageListBottomArrows.Images.SetKeyName(2, "Hover");
            this.imageListBottomArrows.Images.SetKeyName(3, "Default");
            this.imageListBottomArrows.Images.SetKeyName(4, "Focus");
            this.imageListBottomArrows.Images.SetKeyName(5, "HoverAndFocus");
            this.panelButtons.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.panelButtons.BackColor = Color.White;
            this.panelButtons.BackgroundImageLayout = ImageLayout.None;
            this.panelButtons.Controls.Add(this.iptgButtonDown);
            this.panelButtons.Controls.Add(this.iptgButtonUp);
            this.panelButtons.ForeColor = Color.White;
            this.panelButtons.Location = new Point(0x51, 2);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new Size(0x10, 0x10);
            this.panelButtons.TabIndex = 2;
            this.iptgButtonDown.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.iptgButtonDown.BackColor = Color.White;
            this.iptgButtonDown.BackgroundImageLayout = ImageLayout.None;
            this.iptgButtonDown.Checked = false;
            this.iptgButtonDown.Client = null;
            this.iptgButtonDown.Depressed = false;
            this.iptgButtonDown.DialogResult = DialogResult.None;
            this.iptgButtonDown.Font = new Font("Verdana", 11f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.iptgButtonDown.ForeColor = Color.Transparent;
            this.iptgButtonDown.Hover = false;
            this.iptgButtonDown.imageListButtons = this.imageListBottomArrows;
            this.iptgButtonDown.LabelText = "";
            this.iptgButtonDown.Location = new Point(0, 8);
            this.iptgButtonDown.Margin = new Padding(0);
            this.iptgButtonDown.Name = "iptgButtonDown";
            this.iptgButtonDown.Size = new Size(0x10, 8);
            this.iptgButtonDown.TabIndex = 1;
            this.iptgButtonDown.TextAlign = ContentAlignment.MiddleCenter;
            this.iptgButtonDown.ToolTipText = "";
            this.iptgButtonDown.MouseDown += new MouseEventHandler(this.iptgButtonDown_MouseDown);
            this.iptgButtonDown.MouseUp += new MouseEventHandler(this.iptgButtonDown_MouseUp);
            this.iptgButtonUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.iptgButtonUp.BackColor = Color.White;
            this.iptgButtonUp.BackgroundImageLayout = ImageLayout.None;
            this.iptgButtonUp.Checked = false;
            this.iptgButtonUp.Client = null;
            this.iptgButtonUp.Depressed = false;
            this.iptgButtonUp.DialogResult = DialogResult.None;
            this.iptgButtonUp.Font = new Font("Verdana", 11f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.iptgButtonUp.ForeColor = Color.Transparent;
            this.iptgButtonUp.Hover = false;
            this.iptgButtonUp.imageListButtons = this.imageListTopArrows;
            this.iptgButtonUp.LabelText = "";
            this.iptgButtonUp.Location = new Point(0, 0);
            this.iptgButtonUp.Margin = new Padding(0);
            this.iptgButtonUp.Name = "iptgButtonUp";
            this.iptgButtonUp.Size = new Size(0x10, 8);
            this.iptgButtonUp.TabIndex = 0;
            this.iptgButtonUp.TextAlign = ContentAlignment.MiddleCenter;
            this.iptgButtonUp.ToolTipText = "";
            this.iptgButtonUp.MouseDown += new MouseEventHandler(this.iptgButtonUp_MouseDown);
            this.iptgButtonUp.MouseUp += new MouseEventHandler(this.iptgButtonUp_MouseUp);
            this.timerButton.Interval = 30;
            this.timerButton.Tick += new EventHandler(this.timerButton_Tick);
            this.m_PanelBackground.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_PanelBackground.Controls.Add(this.m_LblCurrentValue);
            this.m_PanelBackground.Location = new Point(1, 1);
            this.m_PanelBackground.Name = "m_PanelBackground";
            this.m_PanelBackground.Size = new Size(0x4f, 0x12);
            this.m_PanelBackground.TabIndex = 3;
            this.m_PanelBackground.MouseClick += new MouseEventHandler(this.m_PanelBackground_MouseClick);
            this.m_LblCurrentValue.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_LblCurrentValue.AutoSize = true;
            this.m_LblCurrentValue.BackColor = Color.Transparent;
            this.m_LblCurrentValue.Location = new Point(4, 3);
            this.m_LblCurrentValue.Name = "m_LblCurrentValue";
            this.m_LblCurrentValue.Size = new Size(0x33, 12);
            this.m_LblCurrentValue.TabIndex = 0;
            this.m_LblCurrentValue.Text = "0000.00";
            this.m_LblCurrentValue.MouseClick += new MouseEventHandler(this.m_PanelBackground_MouseClick);
            this.imageListSelection.ImageStream = (ImageListStreamer) manager.GetObject("imageListSelection.ImageStream");
            this.imageListSelection.TransparentColor = Color.Transparent;
            this.imageListSelection.Images.SetKeyName(0, "Selection");
            this.imageListSelection.Images.SetKeyName(1, "Blank");
            base.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            base.Controls.Add(this.m_PanelBackground);
            base.Controls.Add(this.panelButtons);
            base.Controls.Add(this.m_NumericUpDown);
            this.Font = new Font("Verdana", 10f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            base.Name = "IPTGNumericUpDown";
            base.Size = new Size(100, 0x17);
            this.m_NumericUpDown.EndInit();
            this.panelButtons.ResumeLayout(false);
            this.m_PanelBackground.ResumeLayout(false);
            this.m_PanelBackground.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
