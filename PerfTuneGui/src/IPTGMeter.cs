/*
 * Draws a vertical meter for one sensor reading: a coloured gradient bar with a magnifier image
 * that moves to the current value, dimming the bar outside it. Connect takes a PerfTuneClient and
 * an IMeterReader, sets the units label, and turns the reader's range and thresholds into gradient
 * stops. It also subscribes Meter_OnValueChanged so later value changes arrive through a
 * ParameterEventHandlerWinForm. Each value change stores a pixel offset in m_ValueOffset and
 * forces a repaint, and the Paint handler reads that offset. Disconnect, which Connect itself
 * calls first and Dispose calls last, releases the int or float subscription.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;
using Intel.PerfTune.Client;

namespace PerfTuneGui {
    /// <summary>
    /// Handles readers that are IMeterReader&lt;int&gt; or IMeterReader&lt;float&gt;. Any other
    /// reader gets a units label but no range, thresholds or value updates.
    /// </summary>
    public class IPTGMeter : IPTGUserControl {
        #region Designer generated code

        private IContainer components;
        private Label labelMin;
        private Label labelValue;
        private Label labelMinTitle;
        private PictureBox pictureBoxGraph;
        private Label labelMaxTitle;
        private Label labelMax;
        private Image m_MagnifierImage = PerfTuneGui.Properties.Resources.monitorFocusPrism;
        private int m_GradientMaskPercentage = 76;
        private ToolTip toolTips;
        private Label labelNowTitle;
        private Label m_LblUnits;

        /// <summary>
        /// Exposed as 0 to 100 but stored as a 0 to 255 alpha for the mask brush. Setting 50 stores
        /// 50*256/100 = 128, which reads back as 128*100/256 = 50. 100 is special-cased to 255
        /// because 256 would be out of range. The default 76 reads back as 29.
        /// </summary>
        public int GradientMaskPercentage
        {
            get
            {
                return m_GradientMaskPercentage*100/256;
            }

            set
            {
                m_GradientMaskPercentage = (value == 100) ? 255 : value*256/100;
            }
        }
        public Image MagnifierImage
        {
            get { return m_MagnifierImage; }
            set { m_MagnifierImage = value; }
        }

        public System.Drawing.Drawing2D.ColorBlend GradientColorBlend
        {
            get { return m_GradientColorBlend; }
            set { m_GradientColorBlend = value; }
        }

        public string ToolTipText {
            get {
                return toolTips.GetToolTip(this);
            }

            set {
                toolTips.SetToolTip(this, value);
            }
        }

        /// <summary>
        /// Each of the six values below is copied from the reader as a boxed int or float in
        /// Connect, and is null until then.
        /// </summary>
        public IComparable RangeMinimum
        {
            get { return m_Minimum; }
        }

        public IComparable ThresholdWarningDangerLow
        {
            get { return m_ThreshHoldDangerLowPoint; }
        }

        public IComparable NormalMin
        {
            get { return m_NormalMinimumPoint; }
        }

        public IComparable NormalMax
        {
            get { return m_NormalMaximumPoint; }
        }

        public IComparable ThresholdWarningDangerHigh
        {
            get { return m_ThresholdDangerHighPoint; }
        }

        public IComparable RangeMax
        {
            get { return m_Maximum; }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Runs after base.Dispose so the value-change subscriptions are released even when the
            // control is torn down without an explicit Disconnect.
            Disconnect();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGMeter));
            this.labelMax = new System.Windows.Forms.Label();
            this.labelMaxTitle = new System.Windows.Forms.Label();
            this.labelValue = new System.Windows.Forms.Label();
            this.labelMin = new System.Windows.Forms.Label();
            this.labelMinTitle = new System.Windows.Forms.Label();
            this.pictureBoxGraph = new System.Windows.Forms.PictureBox();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.labelNowTitle = new System.Windows.Forms.Label();
            this.m_LblUnits = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraph)).BeginInit();
            this.SuspendLayout();
            // 
            // labelMax
            // 
            resources.ApplyResources(this.labelMax, "labelMax");
            this.labelMax.Name = "labelMax";
            // 
            // labelMaxTitle
            // 
            resources.ApplyResources(this.labelMaxTitle, "labelMaxTitle");
            this.labelMaxTitle.Name = "labelMaxTitle";
            // 
            // labelValue
            // 
            resources.ApplyResources(this.labelValue, "labelValue");
            this.labelValue.Name = "labelValue";
            // 
            // labelMin
            // 
            resources.ApplyResources(this.labelMin, "labelMin");
            this.labelMin.Name = "labelMin";
            // 
            // labelMinTitle
            // 
            resources.ApplyResources(this.labelMinTitle, "labelMinTitle");
            this.labelMinTitle.Name = "labelMinTitle";
            // 
            // pictureBoxGraph
            // 
            this.pictureBoxGraph.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.pictureBoxGraph, "pictureBoxGraph");
            this.pictureBoxGraph.Name = "pictureBoxGraph";
            this.pictureBoxGraph.TabStop = false;
            this.pictureBoxGraph.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxGraphForeground_Paint);
            // 
            // labelNowTitle
            // 
            resources.ApplyResources(this.labelNowTitle, "labelNowTitle");
            this.labelNowTitle.Name = "labelNowTitle";
            // 
            // m_LblUnits
            // 
            resources.ApplyResources(this.m_LblUnits, "m_LblUnits");
            this.m_LblUnits.Name = "m_LblUnits";
            // 
            // IPTGMeter
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelNowTitle);
            this.Controls.Add(this.pictureBoxGraph);
            this.Controls.Add(this.labelMinTitle);
            this.Controls.Add(this.labelMin);
            this.Controls.Add(this.labelMax);
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.labelMaxTitle);
            this.Controls.Add(this.m_LblUnits);
            this.Name = "IPTGMeter";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraph)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion

        public IPTGMeter() {
            InitializeComponent();
        }

        /// <summary>
        /// Six gradient stops, top to bottom. They are filled only through SetGradientColor, which
        /// writes the same index into the points and into both ColorBlend arrays.
        /// </summary>
        private PointF[] m_GradientPoints;
        private void SetGradientColor(int Position, Color GradientColor, float Offset) {
            m_GradientPoints[Position] = new PointF(0.0f, Offset);
            GradientColorBlend.Colors[Position] = GradientColor;
            GradientColorBlend.Positions[Position] = Offset;
        }

        /// <summary>
        /// Rebuilt by every Connect. The Paint handler draws nothing while it is still null.
        /// </summary>
        private ColorBlend m_GradientColorBlend;
        public void Connect(PerfTuneClient client, IMeterReader MeterReader) {
            Client = client;
            m_Meter = MeterReader;
            // These fractions stay 0 when no int or float reader is connected. All the colour
            // tests below then pick green, giving a plain green bar.
            float minPoint = 0.0f;
            float dangerLowPoint = 0.0f;
            float normalMinimumPoint = 0.0f;
            float normalMaximumPoint = 0.0f;
            float dangerHighPoint = 0.0f;
            float maxPoint = 0.0f;

            //Display the appropriate unit type
            if (null != m_Meter)
            {
                // Drops any subscription from an earlier Connect before a new one is created. This
                // runs only when a meter is given.
                Disconnect();

                if (m_Meter.IsFanSpeed)
                {
                    m_LblUnits.Text = PerfTuneGui.Properties.Resources.MeterUnitsRPM;
                }
                else if (m_Meter.IsTemperature)
                {
                    m_LblUnits.Text = PerfTuneGui.Properties.Resources.MeterUnitsCelsius;
                }
                else if (m_Meter.IsVoltage)
                {
                    m_LblUnits.Text = PerfTuneGui.Properties.Resources.MeterUnitsVolts;
                }
                else
                {
                    //Unsupported meter type
                    Size graphSize = pictureBoxGraph.Size;
                    graphSize.Height = graphSize.Height + m_LblUnits.Size.Height + (m_LblUnits.Location.Y - pictureBoxGraph.Location.Y - graphSize.Height);
                }

                IMeterReader<int> MeterReaderInt = m_Meter as IMeterReader<int>;
                IMeterReader<float> MeterReaderFloat = m_Meter as IMeterReader<float>;

                if (null != MeterReaderInt) {
                    // Called once directly so the label and marker show the current state at once,
                    // before the first change event arrives.
                    Meter_OnValueChanged(MeterReaderInt, MeterReaderInt.MeterState);
                    m_ParameterEventHandlerInt = new ParameterEventHandlerWinForm<int>(Client, MeterReaderInt,
                        new DelegatePropertyChanged<IMeterReader<int>, MeterState<int>>(Meter_OnValueChanged), this);

                    labelMin.Text = MeterReaderInt.Minimum.ToString();
                    labelMax.Text = MeterReaderInt.Maximum.ToString();
                    labelMin.Text = MeterReaderInt.Minimum.ToString();
                    labelMax.Text = MeterReaderInt.Maximum.ToString();

                    float valueSpan, graphSpan;
                    valueSpan = (MeterReaderInt.Maximum - MeterReaderInt.Minimum);
                    graphSpan = 1;
                    // Maps each threshold to a fraction of the range. With Minimum 20, Maximum 100
                    // and NormalMax 70, normalMaximumPoint = (70-20)/80 = 0.625. minPoint is
                    // always 0 and maxPoint is always 1.
                    minPoint = (MeterReaderInt.Minimum - MeterReaderInt.Minimum) * graphSpan / valueSpan;
                    dangerLowPoint = (MeterReaderInt.ThresholdWarningDangerLow - MeterReaderInt.Minimum) * graphSpan / valueSpan;
                    normalMinimumPoint = (MeterReaderInt.NormalMin - MeterReaderInt.Minimum) * graphSpan / valueSpan;
                    normalMaximumPoint = (MeterReaderInt.NormalMax - MeterReaderInt.Minimum) * graphSpan / valueSpan;
                    dangerHighPoint = (MeterReaderInt.ThresholdWarningDangerHigh - MeterReaderInt.Minimum) * graphSpan / valueSpan;
                    maxPoint = (MeterReaderInt.Maximum - MeterReaderInt.Minimum) * graphSpan / valueSpan;

                    m_Minimum = MeterReaderInt.Minimum;
                    m_Maximum = MeterReaderInt.Maximum;
                    m_ThreshHoldDangerLowPoint = MeterReaderInt.ThresholdWarningDangerLow;
                    m_ThresholdDangerHighPoint = MeterReaderInt.ThresholdWarningDangerHigh;
                    m_NormalMinimumPoint = MeterReaderInt.NormalMin;
                    m_NormalMaximumPoint = MeterReaderInt.NormalMax;
                }

                // If a reader matched both interfaces, this float branch would run last and its
                // values would win.
                if (null != MeterReaderFloat) {
                    Meter_OnValueChanged(MeterReaderFloat, MeterReaderFloat.MeterState);
                    m_ParameterEventHandlerFloat = new ParameterEventHandlerWinForm<float>(Client, MeterReaderFloat,
                        new DelegatePropertyChanged<IMeterReader<float>, MeterState<float>>(Meter_OnValueChanged), this);

                    labelMin.Text = MeterReaderFloat.Minimum.ToString("F2");
                    labelMax.Text = MeterReaderFloat.Maximum.ToString("F2");

                    float valueSpan, graphSpan;
                    valueSpan = (MeterReaderFloat.Maximum - MeterReaderFloat.Minimum);
                    graphSpan = 1;
                    minPoint = (MeterReaderFloat.Minimum - MeterReaderFloat.Minimum) * graphSpan / valueSpan;
                    dangerLowPoint = (MeterReaderFloat.ThresholdWarningDangerLow - MeterReaderFloat.Minimum) * graphSpan / valueSpan;
                    normalMinimumPoint = (MeterReaderFloat.NormalMin - MeterReaderFloat.Minimum) * graphSpan / valueSpan;
                    normalMaximumPoint = (MeterReaderFloat.NormalMax - MeterReaderFloat.Minimum) * graphSpan / valueSpan;
                    dangerHighPoint = (MeterReaderFloat.ThresholdWarningDangerHigh - MeterReaderFloat.Minimum) * graphSpan / valueSpan;
                    maxPoint = (MeterReaderFloat.Maximum - MeterReaderFloat.Minimum) * graphSpan / valueSpan;

                    m_Minimum = MeterReaderFloat.Minimum;
                    m_Maximum = MeterReaderFloat.Maximum;
                    m_ThreshHoldDangerLowPoint = MeterReaderFloat.ThresholdWarningDangerLow;
                    m_ThresholdDangerHighPoint = MeterReaderFloat.ThresholdWarningDangerHigh;
                    m_NormalMinimumPoint = MeterReaderFloat.NormalMin;
                    m_NormalMaximumPoint = MeterReaderFloat.NormalMax;
                }
            }

            // The bottom stop is red when a danger-low or warning-low band exists, else green. The
            // top stop is red when a danger-high band exists, yellow when only a warning-high band
            // exists, else green. The inner stops are yellow only when their warning band has
            // width.
            Color minGradientColor = (minPoint != dangerLowPoint) ? Color.Red : (dangerLowPoint != normalMinimumPoint) ? Color.Red : Color.Green;
            Color lowGradientColor = (dangerLowPoint != normalMinimumPoint) ? Color.Yellow : Color.Green;
            Color normalMinGradientColor = Color.Green;
            Color normalMaxGradientColor = Color.Green;
            Color highGradientColor = (dangerHighPoint != normalMaximumPoint) ? Color.Yellow : Color.Green;
            Color maxGradientColor = (maxPoint != dangerHighPoint) ? Color.Red : (maxPoint != normalMaximumPoint) ? Color.Yellow : Color.Green;

            m_GradientPoints = new PointF[6];
            GradientColorBlend = new ColorBlend(6);

            // The brush is vertical, so position 0 is the top edge. Each offset is 1 minus the
            // fraction, which puts high values at the top. NormalMax 0.625 lands at 0.375 from the
            // top.
            SetGradientColor(0, maxGradientColor, 0.0f);
            SetGradientColor(1, highGradientColor, 1.0f - dangerHighPoint);
            SetGradientColor(2, normalMaxGradientColor, 1.0f - normalMaximumPoint);
            SetGradientColor(3, normalMinGradientColor, 1.0f - normalMinimumPoint);
            SetGradientColor(4, lowGradientColor, 1.0f - dangerLowPoint);
            SetGradientColor(5, minGradientColor, 1.0f);
        }

        public void Disconnect() {
            // Runs the base class's Disconnect before releasing the two typed subscriptions; at
            // most one of them is set after a Connect.
            base.Disconnect();

            if (null != m_ParameterEventHandlerInt) {
                m_ParameterEventHandlerInt.Dispose();
                m_ParameterEventHandlerInt = null;
            }

            if (null != m_ParameterEventHandlerFloat) {
                m_ParameterEventHandlerFloat.Dispose();
                m_ParameterEventHandlerFloat = null;
            }
        }

        private IMeterReader m_Meter;
        /// <summary>
        /// Pixel distance from the top of the graph to the magnifier. It is written by
        /// Meter_OnValueChanged and read by the Paint handler.
        /// </summary>
        private int m_ValueOffset;
        private ParameterEventHandlerWinForm<int> m_ParameterEventHandlerInt;
        private ParameterEventHandlerWinForm<float> m_ParameterEventHandlerFloat;
        private IComparable m_Minimum;
        private IComparable m_ThreshHoldDangerLowPoint;
        private IComparable m_NormalMinimumPoint;
        private IComparable m_NormalMaximumPoint;
        private IComparable m_ThresholdDangerHighPoint;
        private IComparable m_Maximum;

        /// <summary>
        /// Ignores its arguments and reads the current state from m_Meter. The label shows RawValue
        /// while the marker position uses Value.
        /// </summary>
        void Meter_OnValueChanged<T>(IMeterReader<T> sender, MeterState<T> new_value) where T : IComparable {
            if (null != m_Meter) {
                IMeterReader<int> MeterReaderInt = m_Meter as IMeterReader<int>;
                IMeterReader<float> MeterReaderFloat = m_Meter as IMeterReader<float>;

                float valueSpan = 0.0f;
                float spanMaximum = 0.0f;
                float spanMinimum = 0.0f;

                if (null != MeterReaderInt) {
                    labelValue.Text = MeterReaderInt.RawValue.ToString();
                    valueSpan = (MeterReaderInt.Value - (float)MeterReaderInt.Minimum);
                    spanMinimum = MeterReaderInt.Minimum;
                    spanMaximum = MeterReaderInt.Maximum;
                }

                if (null != MeterReaderFloat) {
                    labelValue.Text = Math.Round(MeterReaderFloat.RawValue, 2).ToString("F2");
                    valueSpan = (MeterReaderFloat.Value - MeterReaderFloat.Minimum);
                    spanMinimum = MeterReaderFloat.Minimum;
                    spanMaximum = MeterReaderFloat.Maximum;
                }

                // The divisor falls back to 1 when Maximum equals Minimum, so a zero-width range
                // gives no division by zero.
                int percentage = (int)(valueSpan * 100f / ((0f == (spanMaximum - spanMinimum)) ? 1f : (spanMaximum - spanMinimum)));

                // limit it from 0 to 100 as they are graph percentage;
                percentage = Math.Min(percentage, 100);
                // After clamping, the percentage is inverted because pixel rows grow downward.
                // With Minimum 0, Maximum 100 and Value 75, 75 becomes 25.
                percentage = Math.Max(percentage, 0);
                percentage = 100 - percentage;

                // Scales by the height the magnifier can travel, so it never runs below the graph.
                // With a graph 120 high and an image 20 high, 25 percent gives an offset of
                // 25*100/100 = 25.
                m_ValueOffset = percentage * (pictureBoxGraph.Height - m_MagnifierImage.Height) / 100;
                // Refresh repaints at once, so the Paint handler picks up the new m_ValueOffset.
                pictureBoxGraph.Refresh();
            }
        }

        private void pictureBoxGraphForeground_Paint(object sender, PaintEventArgs e) {
            if (null == GradientColorBlend) { return; }

            // scale
            LinearGradientBrush devBrush = new LinearGradientBrush(this.pictureBoxGraph.ClientRectangle,
                Color.Red, Color.Red, LinearGradientMode.Vertical);
            // The red start and end colours are replaced by the multi-stop blend built in Connect.
            devBrush.InterpolationColors = GradientColorBlend;

            e.Graphics.FillRectangle(devBrush, this.pictureBoxGraph.ClientRectangle);
            devBrush.Dispose();

            // position indicator
            e.Graphics.DrawImage(m_MagnifierImage
                                 , new Rectangle(0, m_ValueOffset, m_MagnifierImage.Width, m_MagnifierImage.Height - 2)
                                 , new Rectangle(0, 0, m_MagnifierImage.Width, m_MagnifierImage.Height - 2),
                GraphicsUnit.Pixel);

            // transparent mask
            SolidBrush X = new SolidBrush(Color.FromArgb(m_GradientMaskPercentage, Color.Black));

            e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            // Dims everything above the magnifier with black at the mask alpha. The band the image
            // covers, 2 pixels shorter than the image, stays undimmed.
            e.Graphics.FillRectangle(X, 0, 0, this.pictureBoxGraph.Width, m_ValueOffset);
            
            int offset = m_ValueOffset + m_MagnifierImage.Height - 2;
            e.Graphics.FillRectangle(X, 0, 0, this.pictureBoxGraph.Width, m_ValueOffset);
            // Dims from the bottom of the magnifier band to the bottom of the graph, the same
            // trimmed height used when drawing the image.
            e.Graphics.FillRectangle(X, 0, offset, this.pictureBoxGraph.Width, this.pictureBoxGraph.Height - offset);

            X.Dispose();
        }
    }
}
