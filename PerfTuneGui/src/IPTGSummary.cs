/*
 * Fills a summary panel in which every parameter row shows three columns, each column showing one
 * IPTGLabelDisplaySelectionEx choice. The column choice is kept only as text in the header row:
 * the Columns setter writes localized titles there, and the getter parses them back. Connect binds
 * each row to readers from the client's manual-tune summary, recording in m_LineResults whether
 * each row bound. For any column set to ValueAtAutoTuneStart, it uses the snapshot reader when a
 * snapshot is given. _Reposition then hides rows that failed and closes the gaps they leave,
 * taking m_Lines as the top-to-bottom order. Columns, Connect and Disconnect all take the same
 * writer lock, and Connect calls the other two while holding it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using Intel.GenericParameters.ReadOnly;
using Intel.Utilities;
using System.Threading;

namespace PerfTuneGui
{
  public partial class IPTGSummary : IPTGUserControl
  {
    /// <summary>
    /// Set by Connect and cleared by Disconnect. A non-null value is what tells Disconnect that
    /// there are row connections to tear down.
    /// </summary>
    Intel.PerfTune.Client.PerfTuneClient m_Client = null;

    /// <summary>
    /// Only writer locks are ever taken, so this works as an exclusive lock. ReaderWriterLock lets
    /// a thread that already holds the writer lock acquire it again, which is what allows Connect
    /// to call Columns and Disconnect while it holds the lock.
    /// </summary>
    ReaderWriterLock m_Lock = new ReaderWriterLock();

    /// <summary>
    /// Builds the designer controls and sets blank column titles. It registers the rows in display
    /// order and marks every row as not yet connected, so all of them stay hidden until Connect
    /// succeeds for them.
    /// </summary>
    public IPTGSummary()
    {
      InitializeComponent();

      // Assigning a new three-element array goes through the Columns setter. This writes titles
      // for the enum's zero value into the header and into the three timing rows, so the getter
      // always has three header labels to parse.
      Columns = new IPTGSummaryLine.IPTGLabelDisplaySelectionEx[3];

      // The order must match the designer's top-to-bottom Y order. _Reposition measures each gap
      // as the distance to the next list entry, so a row listed out of order would get a wrong
      // gap, possibly a negative one.
      m_Lines.Add(m_GroupProcessor);
      m_Lines.Add(m_LineCpuSpeed);
      m_Lines.Add(m_LineMaxTurboSpeed);
      m_Lines.Add(m_LineCpuMultiplier);
      m_Lines.Add(m_LineHostClockFrequency);
      m_Lines.Add(m_GroupMemoryBusSpeeds);
      m_Lines.Add(m_LineSystemBus);
      m_Lines.Add(m_LineMemoryBus);
      m_Lines.Add(m_LineQpiBusSpeed);
      m_Lines.Add(m_LinePcieBus);
      m_Lines.Add(m_GroupVoltages);
      m_Lines.Add(m_LineVoltageCpu);
      m_Lines.Add(m_LineVoltageFsb);
      m_Lines.Add(m_LineVoltageMch);
      m_Lines.Add(m_LineVoltageUncore);
      m_Lines.Add(m_LineVoltageQpi);
      m_Lines.Add(m_LineVoltageIOH);
      m_Lines.Add(m_LineVoltageIch);
      m_Lines.Add(m_LineVoltageMemory);
      // The divider is part of the list so that _Reposition can locate it by index and hide it
      // along with the timing rows.
      m_Lines.Add(m_Divider);
      m_Lines.Add(m_GroupMemoryTimings);
      m_Lines.Add(m_HeaderMemoryTiming);
      m_Lines.Add(m_MemoryTiming0);
      m_Lines.Add(m_MemoryTiming1);
      m_Lines.Add(m_MemoryTiming2);

      // Every control in m_Lines needs an entry, because _Reposition indexes m_LineResults with
      // each of them and would throw on a missing key.
      foreach (Control c in m_Lines)
        m_LineResults.Add(c, false);
    }

    /// <summary>
    /// Turns a column selection into its localized header title. Any value outside the five handled
    /// cases gives an empty title.
    /// </summary>
    private string _GetColumnTypeString(IPTGSummaryLine.IPTGLabelDisplaySelectionEx column_type)
    {
      switch (column_type)
      {
        case IPTGSummaryLine.IPTGLabelDisplaySelectionEx.DefaultValue:
          return PerfTuneGui.Properties.Resources.SummaryColumnDefault;
        case IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart:
          return PerfTuneGui.Properties.Resources.SummaryColumnOriginal;
        case IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtBoot:
          return PerfTuneGui.Properties.Resources.SummaryColumnValueAtBoot;
        case IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ProposedValue:
          return PerfTuneGui.Properties.Resources.SummaryColumnProposed;
        case IPTGSummaryLine.IPTGLabelDisplaySelectionEx.CurrentValue:
          return PerfTuneGui.Properties.Resources.SummaryColumnActive;
        default:
          return "";
      }
    }
    /// <summary>
    /// Reverses _GetColumnTypeString by comparing the title against each resource string in turn,
    /// so the first matching string wins.
    /// </summary>
    private IPTGSummaryLine.IPTGLabelDisplaySelectionEx _GetColumnType(string column_string)
    {
      if (column_string == PerfTuneGui.Properties.Resources.SummaryColumnDefault)
        return IPTGSummaryLine.IPTGLabelDisplaySelectionEx.DefaultValue;
      if (column_string == PerfTuneGui.Properties.Resources.SummaryColumnOriginal)
        return IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart;
      if (column_string == PerfTuneGui.Properties.Resources.SummaryColumnValueAtBoot)
        return IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtBoot;
      if (column_string == PerfTuneGui.Properties.Resources.SummaryColumnProposed)
        return IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ProposedValue;
      if (column_string == PerfTuneGui.Properties.Resources.SummaryColumnActive)
        return IPTGSummaryLine.IPTGLabelDisplaySelectionEx.CurrentValue;

      // Any unmatched text, including the empty title of an unset column, is read back as
      // CurrentValue.
      return IPTGSummaryLine.IPTGLabelDisplaySelectionEx.CurrentValue;
    }

    #region layout
    /// <summary>
    /// Lays out the rows so that hidden ones take up no space, and spreads any leftover height
    /// around the divider. It does nothing when the control has no parent.
    /// </summary>
    private void _Reposition()
    {
      if (Parent == null)
        return;
      // Stretches the control to fill the parent from its own location to the parent's right and
      // bottom edges.
      Size = new Size(Parent.Size.Width - Location.X, Parent.Size.Height - Location.Y);

      ComponentResourceManager resources = new ComponentResourceManager(typeof(IPTGSummary));
      int line_incr;

      // Each pass starts from the designer's resource values. Without this reset, the offsets
      // applied below would pile up on every call.
      foreach (Control c in m_Lines)
      {
        // Restores the designer's Location and other resource properties for the control, because
        // the row shifting below depends on the original Y positions.
        resources.ApplyResources(c, c.Name);
        c.Enabled = c.Visible = m_LineResults[c];
      }

      int vertical_offset = 0;
      int line_count = m_Lines.Count;

      line_incr = 0;
      Control last_applicable_line = null;
      int divider_index = -1;

      // Hide controls that are inapplicable and shift control positions
      // as if those controls are invisible.
      for (int i = 0; i < line_count; ++i)
      {
        // Gap between this row's designer Y and the next row's designer Y, and 0 for the last row.
        // It is read before row i is moved, so for example rows at 20, 40 and 60 give gaps of 20,
        // 20 and 0.
        line_incr = (i < line_count - 1) ? (m_Lines[i + 1].Location.Y - m_Lines[i].Location.Y) : 0;

        // A hidden row adds its gap to the offset, so every later visible row moves up by that
        // much. With the middle row of 20/40/60 hidden, the row at 60 moves to 40.
        if (!m_Lines[i].Enabled)
        {
          vertical_offset += line_incr;
          continue;
        }

        // The divider index is only recorded when the divider is visible, so a hidden divider
        // turns off the spreading step below.
        if (m_Lines[i] == m_Divider)
          divider_index = i;

        m_Lines[i].Location = new Point(m_Lines[i].Location.X, m_Lines[i].Location.Y - vertical_offset);
        last_applicable_line = m_Lines[i];
      }

      // If every row is hidden, there is nothing to measure the leftover space from.
      if (last_applicable_line == null)
        return;

      // If there is a divider, shift it by the extra remaining space left.
      int remaining = Size.Height - last_applicable_line.Location.Y - last_applicable_line.Size.Height;

      // Integer division splits the leftover height into thirds. With 90 pixels left, the divider
      // moves down 30 and every row after it moves down 60. With 100 pixels left, the moves are 33
      // and 66. A negative remainder moves rows up, for example -30 gives -10 and -20.
      if (divider_index >= 0)
      {
        int shift_incr; // divide by 3 b/c there are 3 remaining space sections: before, during, and after the divider
        shift_incr = remaining / 3;

        // The loop starts at the divider, so rows above it keep the positions the compaction pass
        // gave them.
        for (int i = divider_index; i < line_count; ++i)
        {
          if (i > divider_index)
            m_Lines[i].Location = new Point(m_Lines[i].Location.X, m_Lines[i].Location.Y + (2 * shift_incr));
          else
          {
            m_Lines[i].Location = new Point(m_Lines[i].Location.X, m_Lines[i].Location.Y + (1 * shift_incr));
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Gets or sets the three column selections. The header row's text is the only place where they
    /// are stored.
    /// </summary>
    public IPTGSummaryLine.IPTGLabelDisplaySelectionEx[] Columns
    {
      get
      {
        IPTGSummaryLine.IPTGLabelDisplaySelectionEx[] retval = new IPTGSummaryLine.IPTGLabelDisplaySelectionEx[3];
        // The getter takes the writer lock too, because it reads the header array that the setter
        // replaces.
        m_Lock.AcquireWriterLock(int.MaxValue);
        try
        {
          // Header label 0 is the blank row-title cell, so the three columns are read from labels
          // 1 to 3.
          retval[0] = _GetColumnType(m_Header.TextLabels[1]);
          retval[1] = _GetColumnType(m_Header.TextLabels[2]);
          retval[2] = _GetColumnType(m_Header.TextLabels[3]);
        }
        finally { m_Lock.ReleaseWriterLock(); }
        return retval;
      }
      set
      {
        // The setter needs an array of at least three entries and ignores any extra ones. Changing
        // the columns does not rebind rows that are already connected: Connect reads Columns when
        // it binds, so call Connect again to pick up a new choice.
        m_Lock.AcquireWriterLock(int.MaxValue);
        try
        {
          m_Header.TextLabels[0] = "";
          // A new four-entry array is assigned, with a blank first cell for the row-name column
          // and then one title per column.
          m_Header.TextLabels = new string[4] { "", _GetColumnTypeString(value[0]), _GetColumnTypeString(value[1]), _GetColumnTypeString(value[2]), };
          // Each timing row shows its column's title in cell 0. Its array is fetched, edited and
          // then assigned back, so that the row's TextLabels setter runs and not just an in-place
          // change.
          string[] temp = m_MemoryTiming0.TextLabels;
          temp[0] = _GetColumnTypeString(value[0]);
          m_MemoryTiming0.TextLabels = temp;
          temp = m_MemoryTiming1.TextLabels;
          temp[0] = _GetColumnTypeString(value[1]);
          m_MemoryTiming1.TextLabels = temp;
          temp = m_MemoryTiming2.TextLabels;
          temp[0] = _GetColumnTypeString(value[2]);
          m_MemoryTiming2.TextLabels = temp;
        }
        finally { m_Lock.ReleaseWriterLock(); }
      }
    }

    /// <summary>
    /// Converts a column choice into the selection the labels understand. A snapshot column reads
    /// the current value of whatever reader it was given, and Connect hands it the snapshot reader
    /// when a snapshot exists.
    /// </summary>
    private IPTGLabelDisplaySelection _ConvertColumnTypeToDisplaySelection(IPTGSummaryLine.IPTGLabelDisplaySelectionEx column_type)
    {
      if (column_type == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart)
        return IPTGLabelDisplaySelection.CurrentValue;
      // The cast keeps the numeric value, so every other member of IPTGLabelDisplaySelectionEx
      // must share its number with the matching IPTGLabelDisplaySelection member.
      return (IPTGLabelDisplaySelection)column_type;
    }

    /// <summary>
    /// Whether each row and divider should be shown. Group rows and the timing header get their
    /// values derived from their child rows inside Connect. A row that Connect skips keeps the
    /// entry it already had, which is false from the constructor onward.
    /// </summary>
    private Dictionary<Control, bool> m_LineResults = new Dictionary<Control, bool>();

    /// <summary>
    /// Binds one row to three readers, one per column, using the same format and the current column
    /// selections. It records the outcome in m_LineResults and logs a warning when binding fails.
    /// </summary>
    private void _ConnectLine<T>(IPTGSummaryLine line, string parameter_name, string format, IParameterReader<T> parameter0, IParameterReader<T> parameter1, IParameterReader<T> parameter2) where T : IComparable
    {
      IPTGSummaryLine.DisplayInfo<T>[] display_info = new IPTGSummaryLine.DisplayInfo<T>[3];
      display_info[0].DisplayFormat = display_info[1].DisplayFormat = display_info[2].DisplayFormat = format;
      // Columns is read again for each cell. Each read parses the header text and re-enters the
      // lock, which the caller already holds.
      display_info[0].DisplaySelection = _ConvertColumnTypeToDisplaySelection(Columns[0]);
      display_info[1].DisplaySelection = _ConvertColumnTypeToDisplaySelection(Columns[1]);
      display_info[2].DisplaySelection = _ConvertColumnTypeToDisplaySelection(Columns[2]);

      display_info[0].Parameter = parameter0;
      display_info[1].Parameter = parameter1;
      display_info[2].Parameter = parameter2;

      // The row's own Connect decides whether the readers can be shown. Its boolean result is the
      // only signal used to show or hide the row.
      bool success = line.Connect<T>(m_Client, parameter_name, display_info);
      if (!success)
        ExceptionHandling.Log(EventLogEntryType.Warning, string.Format("Unable to display summary line for {0}: format={1}, p0={2}/{3}, p1={4}/{5},p2={6}/{7}",
          parameter_name, format, parameter0 != null ? "exists" : "null", display_info[0].DisplaySelection, parameter1 != null ? "exists" : "null", display_info[1].DisplaySelection, parameter2 != null ? "exists" : "null", display_info[2].DisplaySelection));

      // This overwrites any earlier result for the row, so when the same row is connected twice,
      // the second call decides whether it is visible.
      m_LineResults[line] = success;
    }

    /// <summary>
    /// Gives the short header text for a timing parameter. CPC is shown as "CMD", and any parameter
    /// not listed here returns null, which leaves that header cell null.
    /// </summary>
    private string _GetTimingLabel(MemoryTimingParameters mtp)
    {
      switch (mtp)
      {
        case MemoryTimingParameters.CPC: return "CMD";
        case MemoryTimingParameters.tRFC: return "tRFC";
        case MemoryTimingParameters.tRRD: return "tRRD";
        case MemoryTimingParameters.tWTR: return "tWTR";
        case MemoryTimingParameters.tRTP: return "tRTP";
        case MemoryTimingParameters.Static_tRD: return "tRD";
        case MemoryTimingParameters.tCL: return "tCL";
        case MemoryTimingParameters.tRASmin: return "tRAS";
        case MemoryTimingParameters.tRCD: return "tRCD";
        case MemoryTimingParameters.tRP: return "tRP";
        case MemoryTimingParameters.tWR: return "tWR";
      }
      return null;
    }
    /// <summary>
    /// Binds one timing cell of a memory-timing row. The parameter must come back as an int or
    /// float reader. Any other type, or null, leaves the cell unbound and returns false.
    /// </summary>
    private bool _ConnectTimingValue(IPTGSummaryLine.IPTGLabelDisplaySelectionEx column_type, MemoryTimingParameters mtp, IMemoryTimingReader timings, IPTGSummaryLineMT mt_line, int mt_line_col_index)
    {
      bool success = false;
      IParameterReader param = timings.GetTimingParameter(mtp);
      // The two "as" casts pick the format resource. Integer timings use MemoryTimingFormatInt and
      // fractional ones use MemoryTimingFormatFloat.
      IParameterReader<int> param_int = param as IParameterReader<int>;
      IParameterReader<float> param_float = param as IParameterReader<float>;
      // The column index counts from 1 to match the header, where cell 0 is the row title, so the
      // value label used is one position lower.
      if (param_int != null)
        success = mt_line.IPTGLabels[mt_line_col_index - 1].Connect<int, IParameterReader<int>>(m_Client, _ConvertColumnTypeToDisplaySelection(column_type), PerfTuneGui.Properties.Resources.MemoryTimingFormatInt, param_int);
      else if (param_float != null)
        success = mt_line.IPTGLabels[mt_line_col_index - 1].Connect<float, IParameterReader<float>>(m_Client, _ConvertColumnTypeToDisplaySelection(column_type), PerfTuneGui.Properties.Resources.MemoryTimingFormatFloat, param_float);

      // False means the parameter is shown in no column for this row. The caller uses this to
      // decide whether to give the parameter a header slot.
      return success;
    }

    /// <summary>
    /// Every row that _Reposition manages, in designer top-to-bottom order. The header row and the
    /// three value labels inside the QPI voltage row are not included, so they are never moved or
    /// hidden.
    /// </summary>
    private List<Control> m_Lines = new List<Control>();

    /// <summary>
    /// Reconnecting is allowed, because any earlier connection is torn down first. A column set to
    /// ValueAtAutoTuneStart reads from state_at_auto_tune_start only when that argument is not
    /// null. Otherwise it reads the live value. Returns whether any row connected.
    /// </summary>
    public bool Connect(PerfTuneClient client, IManualTuneReader state_at_auto_tune_start)
    {
      // Holding the lock across the whole rebuild keeps Columns from changing partway through,
      // because Connect reads it many times.
      m_Lock.AcquireWriterLock(int.MaxValue);
      try
      {
        // Disconnect re-enters the same writer lock, tears down the earlier client's row bindings
        // and runs the base disconnect before the new client is stored.
        Disconnect();
        m_Client = client;

        string line;
        IManualTuneReaderSummary summary = m_Client.PerfTune.ManualTune.Summary;
        // The snapshot summary stays null when no snapshot is given, and then every column below
        // falls back to the live summary.
        IManualTuneReaderSummary state_at_auto_tune_start_summary = (state_at_auto_tune_start != null) ? state_at_auto_tune_start.Summary : null;

        // For each column, the snapshot's reader is used only when a snapshot exists and that
        // column is ValueAtAutoTuneStart. Otherwise the live reader is used. Every float row below
        // follows the same pattern.
        _ConnectLine<float>(m_LineCpuSpeed, PerfTuneGui.Properties.Resources.ParameterCpuSpeed, PerfTuneGui.Properties.Resources.MHzFormat,
          (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.CpuSpeed : summary.CpuSpeed,
          (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.CpuSpeed : summary.CpuSpeed,
          (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.CpuSpeed : summary.CpuSpeed);
        _ConnectLine<float>(m_LineMaxTurboSpeed, PerfTuneGui.Properties.Resources.ParameterMaxTurboCpuSpeed, PerfTuneGui.Properties.Resources.MHzFormat,
          (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.MaxTurboCpuSpeed : summary.MaxTurboCpuSpeed,
          (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.MaxTurboCpuSpeed : summary.MaxTurboCpuSpeed,
          (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.MaxTurboCpuSpeed : summary.MaxTurboCpuSpeed);
        // The multiplier row is not connected on laptops, so it keeps its existing visibility
        // entry.
        if (Intel.Utilities.PlatformDetection.GetPlatformType() != Intel.Utilities.PlatformDetection.Platform.Laptop)
        {
          line = PerfTuneGui.Properties.Resources.ParameterCpuMultiplier;
          _ConnectLine<float>(m_LineCpuMultiplier, line, PerfTuneGui.Properties.Resources.XFormat,
            (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.Multiplier : summary.Multiplier,
            (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.Multiplier : summary.Multiplier,
            (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.Multiplier : summary.Multiplier);
        }

        _ConnectLine<float>(m_LineHostClockFrequency, PerfTuneGui.Properties.Resources.ParameterHostClockFrequency, PerfTuneGui.Properties.Resources.MHzFormat,
          (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.HostClockFrequencyMhz : summary.HostClockFrequencyMhz,
          (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.HostClockFrequencyMhz : summary.HostClockFrequencyMhz,
          (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.HostClockFrequencyMhz : summary.HostClockFrequencyMhz);

        // The Processor Performance heading is shown when at least one of its four rows connected.
        m_LineResults[m_GroupProcessor] = m_LineResults[m_LineMaxTurboSpeed] || m_LineResults[m_LineCpuSpeed] || m_LineResults[m_LineCpuMultiplier] || m_LineResults[m_LineHostClockFrequency];

        // The system bus row is first bound to the system bus speed. If an uncore speed exists,
        // the row is rebound to it just below.
        _ConnectLine<float>(m_LineSystemBus, PerfTuneGui.Properties.Resources.ParameterSystemBusSpeed, PerfTuneGui.Properties.Resources.MHzFormat,
          (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.SystemBusSpeed : summary.SystemBusSpeed,
          (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.SystemBusSpeed : summary.SystemBusSpeed,
          (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.SystemBusSpeed : summary.SystemBusSpeed);

        // When the live summary has an uncore speed, the system bus row shows that instead. The
        // row's visibility then depends only on the uncore binding.
        if (summary.UncoreSpeed != null)
        {
          if (summary.SystemBusSpeed != null)
            ExceptionHandling.Log(EventLogEntryType.Warning, "UncoreSpeed and SystemBusSpeed cannot be displayed at the same time. Overwriting SystemBusSpeed with UncoreSpeed.");

          _ConnectLine<float>(m_LineSystemBus, PerfTuneGui.Properties.Resources.ParameterUncoreSpeed, PerfTuneGui.Properties.Resources.MHzFormat,
            (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.UncoreSpeed : summary.UncoreSpeed,
            (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.UncoreSpeed : summary.UncoreSpeed,
            (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.UncoreSpeed : summary.UncoreSpeed);
        }

        _ConnectLine<float>(m_LineMemoryBus, PerfTuneGui.Properties.Resources.ParameterMemoryBus, PerfTuneGui.Properties.Resources.MHzFormat,
          (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.SystemMemoryMhz : summary.SystemMemoryMhz,
          (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.SystemMemoryMhz : summary.SystemMemoryMhz,
          (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.SystemMemoryMhz : summary.SystemMemoryMhz);
        _ConnectLine<float>(m_LinePcieBus, PerfTuneGui.Properties.Resources.ParameterPcieBus, PerfTuneGui.Properties.Resources.MHzFormat,
          (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.PCIEBusMhz : summary.PCIEBusMhz,
          (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.PCIEBusMhz : summary.PCIEBusMhz,
          (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.PCIEBusMhz : summary.PCIEBusMhz);
        _ConnectLine<float>(m_LineQpiBusSpeed, PerfTuneGui.Properties.Resources.ParameterQpiSpeed, PerfTuneGui.Properties.Resources.GTpsFormat,
          (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.QPISpeed : summary.QPISpeed,
          (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.QPISpeed : summary.QPISpeed,
          (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.QPISpeed : summary.QPISpeed);

        // The Memory and Bus Speeds heading is shown when any of its four rows connected.
        m_LineResults[m_GroupMemoryBusSpeeds] = m_LineResults[m_LineSystemBus] || m_LineResults[m_LineMemoryBus] || m_LineResults[m_LinePcieBus] || m_LineResults[m_LineQpiBusSpeed];

        // A voltage row is only bound when the live summary lists that voltage. When a column uses
        // the snapshot, the snapshot's VoltageSummaries is indexed with the same key without
        // checking first, so the snapshot must contain it.
        if (summary.VoltageSummaries.ContainsKey(Intel.PerfTune.Public.ConfigurableVoltages.CPU))
        {
          _ConnectLine<float>(m_LineVoltageCpu, PerfTuneGui.Properties.Resources.ParameterVoltageCpu, PerfTuneGui.Properties.Resources.VFormat,
            (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[Intel.PerfTune.Public.ConfigurableVoltages.CPU].Input : summary.VoltageSummaries[Intel.PerfTune.Public.ConfigurableVoltages.CPU].Input,
            (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[Intel.PerfTune.Public.ConfigurableVoltages.CPU].Input : summary.VoltageSummaries[Intel.PerfTune.Public.ConfigurableVoltages.CPU].Input,
            (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[Intel.PerfTune.Public.ConfigurableVoltages.CPU].Input : summary.VoltageSummaries[Intel.PerfTune.Public.ConfigurableVoltages.CPU].Input);
        }
        if (summary.VoltageSummaries.ContainsKey(ConfigurableVoltages.FSB))
        {
          _ConnectLine<float>(m_LineVoltageFsb, PerfTuneGui.Properties.Resources.ParameterVoltageFsb, PerfTuneGui.Properties.Resources.VFormat,
            (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.FSB].Input : summary.VoltageSummaries[ConfigurableVoltages.FSB].Input,
            (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.FSB].Input : summary.VoltageSummaries[ConfigurableVoltages.FSB].Input,
            (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.FSB].Input : summary.VoltageSummaries[ConfigurableVoltages.FSB].Input);
        }
        if (summary.VoltageSummaries.ContainsKey(ConfigurableVoltages.IOH))
        {
          _ConnectLine<float>(m_LineVoltageMch, PerfTuneGui.Properties.Resources.ParameterVoltageMch, PerfTuneGui.Properties.Resources.VFormat,
            (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.IOH].Input : summary.VoltageSummaries[ConfigurableVoltages.IOH].Input,
            (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.IOH].Input : summary.VoltageSummaries[ConfigurableVoltages.IOH].Input,
            (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.IOH].Input : summary.VoltageSummaries[ConfigurableVoltages.IOH].Input);
        }

        if (summary.VoltageSummaries.ContainsKey(ConfigurableVoltages.UNCORE))
        {
          _ConnectLine<float>(m_LineVoltageUncore, PerfTuneGui.Properties.Resources.ParameterVoltageUncore, PerfTuneGui.Properties.Resources.VFormat,
            (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.UNCORE].Input : summary.VoltageSummaries[ConfigurableVoltages.UNCORE].Input,
            (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.UNCORE].Input : summary.VoltageSummaries[ConfigurableVoltages.UNCORE].Input,
            (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.UNCORE].Input : summary.VoltageSummaries[ConfigurableVoltages.UNCORE].Input);
        }

        if (summary.VoltageSummaries.ContainsKey(ConfigurableVoltages.QPI))
        {
          _ConnectLine<float>(m_LineVoltageQpi, PerfTuneGui.Properties.Resources.ParameterVoltageQpi, PerfTuneGui.Properties.Resources.VFormat,
            (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.QPI].Input : summary.VoltageSummaries[ConfigurableVoltages.QPI].Input,
            (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.QPI].Input : summary.VoltageSummaries[ConfigurableVoltages.QPI].Input,
            (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.QPI].Input : summary.VoltageSummaries[ConfigurableVoltages.QPI].Input);
        }

        if (summary.VoltageSummaries.ContainsKey(ConfigurableVoltages.IOH))
        {
          _ConnectLine<float>(m_LineVoltageIOH, PerfTuneGui.Properties.Resources.ParameterVoltageIoh, PerfTuneGui.Properties.Resources.VFormat,
            (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.IOH].Input : summary.VoltageSummaries[ConfigurableVoltages.IOH].Input,
            (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.IOH].Input : summary.VoltageSummaries[ConfigurableVoltages.IOH].Input,
            (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.IOH].Input : summary.VoltageSummaries[ConfigurableVoltages.IOH].Input);
        }
        if (summary.VoltageSummaries.ContainsKey(ConfigurableVoltages.ICH))
        {
          _ConnectLine<float>(m_LineVoltageIch, PerfTuneGui.Properties.Resources.ParameterVoltageIch, PerfTuneGui.Properties.Resources.VFormat,
            (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.ICH].Input : summary.VoltageSummaries[ConfigurableVoltages.ICH].Input,
            (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.ICH].Input : summary.VoltageSummaries[ConfigurableVoltages.ICH].Input,
            (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[ConfigurableVoltages.ICH].Input : summary.VoltageSummaries[ConfigurableVoltages.ICH].Input);
        }
        if (summary.VoltageSummaries.ContainsKey(Intel.PerfTune.Public.ConfigurableVoltages.Memory))
        {
          _ConnectLine<float>(m_LineVoltageMemory, PerfTuneGui.Properties.Resources.ParameterVoltageMemory, PerfTuneGui.Properties.Resources.VFormat,
            (state_at_auto_tune_start_summary != null && Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[Intel.PerfTune.Public.ConfigurableVoltages.Memory].Input : summary.VoltageSummaries[Intel.PerfTune.Public.ConfigurableVoltages.Memory].Input,
            (state_at_auto_tune_start_summary != null && Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[Intel.PerfTune.Public.ConfigurableVoltages.Memory].Input : summary.VoltageSummaries[Intel.PerfTune.Public.ConfigurableVoltages.Memory].Input,
            (state_at_auto_tune_start_summary != null && Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart) ? state_at_auto_tune_start_summary.VoltageSummaries[Intel.PerfTune.Public.ConfigurableVoltages.Memory].Input : summary.VoltageSummaries[Intel.PerfTune.Public.ConfigurableVoltages.Memory].Input);
        }

        // The Voltages heading is shown when any of its eight voltage rows connected.
        m_LineResults[m_GroupVoltages] = m_LineResults[m_LineVoltageCpu] || m_LineResults[m_LineVoltageFsb] || m_LineResults[m_LineVoltageMch]
          || m_LineResults[m_LineVoltageIch] || m_LineResults[m_LineVoltageMemory] || m_LineResults[m_LineVoltageUncore] || m_LineResults[m_LineVoltageQpi]
          || m_LineResults[m_LineVoltageIOH];

        // Memory timings are only bound when the client exposes a system memory timing reader.
        // Otherwise the timing rows, their header and the divider keep their existing entries.
        if (m_Client.PerfTune.ManualTune.MemoryTiming != null && m_Client.PerfTune.ManualTune.MemoryTiming.SystemMemoryTiming != null)
        {
          IMemoryTimingReader timings = m_Client.PerfTune.ManualTune.MemoryTiming.SystemMemoryTiming;
          IMemoryTimingReader presets = null;
          // A snapshot's system timing reader is used for snapshot columns. If it is null, those
          // columns read the live timings instead.
          if (state_at_auto_tune_start != null)
            presets = state_at_auto_tune_start.MemoryTiming.SystemMemoryTiming;

          // The next free timing column, starting at 1 because header cell 0 is the row-title
          // column.
          int memory_timing_line_index = 1;

          string[] header_labels = m_HeaderMemoryTiming.TextLabels;

          // The header cells are cleared in place so that slots left unused by this pass are
          // blank.
          for (int i = 0; i < header_labels.Length; ++i)
            header_labels[i] = "";

          // Goes through timing parameters in enum order. A parameter that binds in no column
          // takes no slot, so the shown columns stay packed. If the first parameter binds nowhere
          // and the second binds somewhere, the second takes slot 1.
          foreach (MemoryTimingParameters mtp in Enum.GetValues(typeof(MemoryTimingParameters)))
          {
            bool success0 = false;
            bool success1 = false;
            bool success2 = false;

            // Each of the three rows is one column choice. A snapshot column reads the preset
            // reader when one exists, and every other column reads the live timings.
            success0 = _ConnectTimingValue(Columns[0], mtp, (Columns[0] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart && presets != null) ? presets : timings, m_MemoryTiming0, memory_timing_line_index);
            success1 = _ConnectTimingValue(Columns[1], mtp, (Columns[1] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart && presets != null) ? presets : timings, m_MemoryTiming1, memory_timing_line_index);
            success2 = _ConnectTimingValue(Columns[2], mtp, (Columns[2] == IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart && presets != null) ? presets : timings, m_MemoryTiming2, memory_timing_line_index);

            // A timing row counts as connected once any parameter bound in it, and later failures
            // do not clear that.
            m_LineResults[m_MemoryTiming0] = (m_LineResults[m_MemoryTiming0]) ? m_LineResults[m_MemoryTiming0] : success0;
            m_LineResults[m_MemoryTiming1] = (m_LineResults[m_MemoryTiming1]) ? m_LineResults[m_MemoryTiming1] : success1;
            m_LineResults[m_MemoryTiming2] = (m_LineResults[m_MemoryTiming2]) ? m_LineResults[m_MemoryTiming2] : success2;

            // A slot is used up, and labelled in the header, when the parameter bound in at least
            // one of the three rows.
            if (success0 || success1 || success2)
            {
              header_labels[memory_timing_line_index] = _GetTimingLabel(mtp);
              ++memory_timing_line_index;
            }

            // Binding stops once the slot index reaches the number of value labels in a timing
            // row. Any remaining parameters are not shown.
            if (memory_timing_line_index >= m_MemoryTiming0.IPTGLabels.Length)
              break;
          }

          // Assigning the edited array back makes the header row's TextLabels setter run.
          m_HeaderMemoryTiming.TextLabels = header_labels;
          // The divider, the Memory Timings heading and the timing header are shown exactly when
          // at least one timing row connected.
          m_LineResults[m_Divider] = m_LineResults[m_GroupMemoryTimings] = m_LineResults[m_HeaderMemoryTiming] = m_LineResults[m_MemoryTiming0] || m_LineResults[m_MemoryTiming1] || m_LineResults[m_MemoryTiming2];
        }
        // Lays the panel out again using the results just gathered, while the lock is still held.
        _Reposition();
      }
      finally { m_Lock.ReleaseWriterLock(); }
      // Returns whether anything at all will be shown. A group heading can only be true if one of
      // its rows is, so this is true exactly when at least one entry ended up true.
      return m_LineResults.ContainsValue(true);
    }

    /// <summary>
    /// Tears down the row bindings made by Connect. Calling it again while disconnected only runs
    /// the base disconnect.
    /// </summary>
    public override void Disconnect()
    {
      // Re-entering from Connect is allowed because the same thread already holds this writer
      // lock.
      m_Lock.AcquireWriterLock(int.MaxValue);
      try
      {
        // Clearing m_Client first marks the control as disconnected before the rows are released.
        if (m_Client != null)
        {
          m_Client = null;
          foreach (Control c in m_LineResults.Keys)
          {
            // Only rows marked as connected are disconnected. The visibility entries themselves
            // are left as they are.
            if (m_LineResults[c])
            {
              // The "as" cast skips controls in the list that are not IPTGSummaryLine, such as the
              // divider picture box.
              IPTGSummaryLine line = c as IPTGSummaryLine;
              if (line != null)
                line.Disconnect();
            }
          }
        }
      }
      finally { m_Lock.ReleaseWriterLock(); }

      // The base disconnect runs after the lock is released. When Disconnect is called from inside
      // Connect, the outer lock is still held at this point.
      base.Disconnect();
    }
  }
}
