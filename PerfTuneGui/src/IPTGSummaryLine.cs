/*
 * A summary row that shows a parameter name in a plain label and up to three values in IPTGLabel
 * controls bound to a PerfTuneClient. Connect drops any earlier binding, stores the client, writes
 * the name into the first label and binds each value label in turn to one DisplayInfo entry.
 * Disconnect unbinds the value labels and clears the client. The text, font, connect and
 * disconnect paths all go through m_Lock, so a reader never sees a half-updated row.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using Intel.PerfTune.Client;
using Intel.GenericParameters.ReadOnly;

namespace PerfTuneGui
{
    public partial class IPTGSummaryLine : IPTGUserControl
    {
        #region Private members

        /// <summary>
        /// client on which summary lines is based.
        /// </summary>
        private PerfTuneClient m_Client = null;

        /// <summary>
        /// Guards m_Client and the four labels; writers nest safely because ReaderWriterLock lets
        /// the thread holding the writer lock acquire it again.
        /// </summary>
        private ReaderWriterLock m_Lock = new ReaderWriterLock();

        #endregion

        public IPTGSummaryLine()
        {
            InitializeComponent();
        }

        #region Public properties

        /// <summary>
        /// Slot 0 is the name label's Text and slots 1 to 3 are the value labels' LabelText; the
        /// getter builds a new array on every call.
        /// </summary>
        public string[] TextLabels
        {
            get
            {
                m_Lock.AcquireReaderLock(int.MaxValue);
                try
                {
                    string[] l = new string[4];
                    l[0] = m_Value0.Text;
                    l[1] = m_Value1.LabelText;
                    l[2] = m_Value2.LabelText;
                    l[3] = m_Value3.LabelText;
                    return l;
                }
                finally
                {
                    m_Lock.ReleaseReaderLock();
                }
            }
            set
            {
                // The setter reads indexes 0 to 3, so an array shorter than four throws
                // IndexOutOfRangeException, and slots before the bad index are already written.
                m_Lock.AcquireWriterLock(int.MaxValue);
                try
                {
                    m_Value0.Text = value[0];
                    m_Value1.LabelText = value[1];
                    m_Value2.LabelText = value[2];
                    m_Value3.LabelText = value[3];
                }
                finally
                {
                    m_Lock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Same slot order as TextLabels, with the same four-element minimum on set.
        /// </summary>
        public Font[] Fonts
        {
            get
            {
                m_Lock.AcquireReaderLock(int.MaxValue);
                try
                {
                    Font[] fonts = new Font[4];
                    fonts[0] = m_Value0.Font;
                    fonts[1] = m_Value1.Font;
                    fonts[2] = m_Value2.Font;
                    fonts[3] = m_Value3.Font;
                    return fonts;
                }
                finally
                {
                    m_Lock.ReleaseReaderLock();
                }
            }
            set
            {
                m_Lock.AcquireWriterLock(int.MaxValue);
                try
                {
                    m_Value0.Font = value[0];
                    m_Value1.Font = value[1];
                    m_Value2.Font = value[2];
                    m_Value3.Font = value[3];
                }
                finally
                {
                    m_Lock.ReleaseWriterLock();
                }
            }
        }


        #endregion

        #region Public methods

        public enum IPTGLabelDisplaySelectionEx : int
        {
            CurrentValue = 0,
            ProposedValue = 1,
            DefaultValue = 2,
            ValueAtBoot = 3,
            ValueAtAutoTuneStart = 4,
            Units = 5
        };

        /// <summary>
        /// Binds one value label to the stored m_Client, using the reader type as the second type
        /// argument.
        /// </summary>
        private bool _Connect<T>(IPTGLabel label, IPTGLabelDisplaySelection display_selection, string display_selection_format, IParameterReader<T> parameter)
                                                                                                     where T : IComparable
        {
            bool isConnectSucceeded = label.Connect<T, IParameterReader<T>>(m_Client, display_selection, display_selection_format, parameter);
            return isConnectSucceeded;
        }

        /// <summary>
        /// One entry per value label, applied in order to the second, third and fourth labels.
        /// </summary>
        public struct DisplayInfo<T>
            where T : IComparable
        {
            public IParameterReader<T> Parameter;
            public string DisplayFormat;
            public IPTGLabelDisplaySelection DisplaySelection;
        }

        /// <summary>
        /// Returns true only if every attempted label binding succeeds; a null display_info leaves
        /// the name set and returns false, and an empty array returns true.
        /// </summary>
        public bool Connect<T>(PerfTuneClient client, string parameter_name, DisplayInfo<T>[] display_info) where T : IComparable
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            if (parameter_name == null)
            {
                throw new ArgumentNullException("parameter_name");
            }

            bool isConnectSucceeded = false;

            m_Lock.AcquireWriterLock(int.MaxValue);
            try
            {
                // Nested writer acquire; Disconnect's own release only undoes its inner count, so
                // this lock stays held.
                Disconnect();

                m_Client = client;

                m_Value0.Text = parameter_name;

                if (m_Client != null && display_info != null)
                {
                    Boolean[] isConnected = new Boolean[display_info.Length];

                    IPTGLabel[] lines = new IPTGLabel[] { m_Value1, m_Value2, m_Value3 };

                    isConnectSucceeded = true;

                    // At most three entries are used: with five entries, i runs 0 to 2 and the
                    // last two are ignored.
                    for (int i = 0; i < display_info.Length && i < lines.Length; i++)
                    {
                        isConnected[i] = _Connect(lines[i], display_info[i].DisplaySelection, display_info[i].DisplayFormat, display_info[i].Parameter);

                        if (false == isConnected[i])
                        {
                            isConnectSucceeded = false;
                        }
                    }
                }
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }

            return isConnectSucceeded;
        }

        public override void Disconnect()
        {
            // An exception from any label's Disconnect is discarded and ends the sequence, leaving
            // later labels bound and m_Client unchanged.
            m_Lock.AcquireWriterLock(int.MaxValue);
            try
            {
                try
                {
                    if (m_Client != null)
                    {
                        m_Value1.Disconnect();
                        m_Value2.Disconnect();
                        m_Value3.Disconnect();

                        m_Client = null;
                    }
                }
                catch
                {
                }
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }

            // Runs after this method's lock is released, though still under the lock when reached
            // from Connect.
            base.Disconnect();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the container the designer created and passed to the three IPTGLabel
            // constructors.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
