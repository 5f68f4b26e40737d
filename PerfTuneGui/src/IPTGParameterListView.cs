/*
 * Shows registered parameters as rows in a details-mode list, with one text cell per column
 * produced by callbacks given at registration. Register stores each parameter's group and column
 * callbacks, and Add subscribes a row to its parameter's value and proposed-value events. When
 * either event fires, the row is rebuilt from the stored callbacks and put back at the same index.
 * RemoveAt and Dispose unsubscribe those events. One reader/writer lock guards both the
 * registration table and the item list, and a parameter must be registered before its change
 * events can rebuild its row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using Intel.PerfTune.Client;
using Intel.GenericParameters.ReadOnly;

namespace PerfTuneGui
{
    public class IPTGParameterListView : ListView, IDisposable
    {
	private System.ComponentModel.IContainer components;
	
	/// <summary>
	/// Per-parameter registration record: the group its row goes into and the text callback for
	/// each column.
	/// </summary>
	protected class _RegInfo
	{
            public IParameterReader Parameter;
	    public ListViewGroup Group;
	    /// <summary>
	    /// Keyed by the column header object itself; a column with no entry gets an empty cell.
	    /// </summary>
	    public Dictionary<ColumnHeader, DelegateGetString> StringMethods = new Dictionary<ColumnHeader, DelegateGetString>();
	}

        /// <summary>
        /// Guards m_RegInfo and the Items collection; every acquire waits up to Int32.MaxValue
        /// milliseconds.
        /// </summary>
        private ReaderWriterLock        m_LockRW        = new ReaderWriterLock();
	private Dictionary<IParameterReader, _RegInfo> m_RegInfo   = new Dictionary<IParameterReader, _RegInfo>();
	
	/// <summary>
	/// Receives the column and the parameter and returns the text for that cell.
	/// </summary>
	public delegate string DelegateGetString(ColumnHeader column, IParameterReader parameter);

        public class ListViewParameter : ListViewItem
        {
            public readonly IParameterReader Parameter;
            
            public ListViewParameter(IParameterReader parameter)
                : base()
            {
                if (null == parameter)
                { throw new ArgumentNullException("parameter"); }
                
                this.Parameter = parameter;
            }

            /// <summary>
            /// Kept on the row so RemoveAt can unsubscribe and dispose these same handler objects;
            /// null until Add sets them.
            /// </summary>
            internal WinFormContextSwitcher<
                          IParameterReader,
                          IComparable
                       >
                _CsValueChanged;

            internal WinFormContextSwitcher<
                          IParameterReader,
                          IComparable
                       >
                _CsProposedValueChanged;
        }

        public IPTGParameterListView()
        {
	    this.InitializeComponent();
	    this.View = System.Windows.Forms.View.Details;
	    this.MultiSelect = false;
	}
	
	/// <summary>
	/// Builds a fresh row for a registered parameter: the group comes from the registration, then
	/// one cell is added per current column, in column order, with its text taken from that
	/// column's callback. An unregistered parameter throws ArgumentException, and the reader lock
	/// is released either way. When _ParameterChanged calls this, the thread already holds the
	/// writer lock, and ReaderWriterLock lets that thread take a reader lock as well.
	/// </summary>
	private ListViewParameter _BuildListViewParameter(IParameterReader parameter)
	{
	    ListViewParameter retval = new ListViewParameter(parameter);
	    m_LockRW.AcquireReaderLock(Int32.MaxValue);
	    try
	    {
                if (m_RegInfo.ContainsKey(parameter))
                {
                    retval.Group = m_RegInfo[parameter].Group;
                    ListViewItem.ListViewSubItem sub_item;
                    foreach (ColumnHeader column in this.Columns)
                    {
                        sub_item = new ListViewItem.ListViewSubItem();
                        if (m_RegInfo[parameter].StringMethods.ContainsKey(column))
                        {
                            sub_item.Text = m_RegInfo[parameter].StringMethods[column](column, parameter);
                        }
                        retval.SubItems.Add(sub_item);
                    }
                }
                else
                {
                    throw new ArgumentException("parameter is not registered");
                }
	    }
	    finally
	    {
	    	m_LockRW.ReleaseReaderLock();
	    }
	    return retval;
	}
	
	/// <summary>
	/// Copies the callbacks into a new dictionary, so later edits to string_methods don't reach the
	/// registration. Registering the same parameter twice makes Dictionary.Add throw
	/// ArgumentException, and the first registration stays in place. A null string_methods fails
	/// while it is enumerated.
	/// </summary>
	public void Register(IParameterReader parameter, ListViewGroup group, IDictionary<ColumnHeader, DelegateGetString> string_methods)
	{
	    if (null == parameter)
	    { throw new ArgumentNullException("parameter"); }
	    m_LockRW.AcquireWriterLock(Int32.MaxValue);
	    try
	    {
                _RegInfo reg_info = new _RegInfo();
                reg_info.Group = group;
                reg_info.Parameter = parameter;
                foreach (ColumnHeader column in string_methods.Keys)
                {
                    reg_info.StringMethods.Add(column, string_methods[column]);
                }
	        m_RegInfo.Add(parameter, reg_info);
	    }
	    finally
	    {
	    	m_LockRW.ReleaseWriterLock();
	    }
	}

	/// <summary>
	/// A parameter that isn't registered is ignored. Its rows stay in the list but are no longer
	/// rebuilt on change, because _ParameterChanged skips unregistered parameters.
	/// </summary>
	public void Unregister(IParameterReader parameter)
	{
	    m_LockRW.AcquireWriterLock(Int32.MaxValue);
	    try
	    {
	        m_RegInfo.Remove(parameter);
	    }
	    finally
	    {
	    	m_LockRW.ReleaseWriterLock();
	    }
	}

        /// <summary>
        /// Subscribes the row to both change events through handler objects owned by this control,
        /// then appends it. No cells are filled here; the row gets its registered cells the first
        /// time a change event rebuilds it.
        /// </summary>
        public void Add(ListViewParameter lvp)
        {
            m_LockRW.AcquireWriterLock(Int32.MaxValue);
	    try
	    {
                lvp._CsValueChanged = new WinFormContextSwitcher<
                                            IParameterReader
                                          , IComparable
                                      	  >(
                                             this
                                           , _Parameter_OnValueChanged
                                      	 );
                lvp.Parameter.OnValueChanged += lvp._CsValueChanged.OnEventFired;
                lvp._CsProposedValueChanged = new WinFormContextSwitcher<
                                                      IParameterReader
                                                    , IComparable
                                                  >(
                                                      this
                                                    , _Parameter_OnProposedValueChanged
                                              	  );
                lvp.Parameter.OnProposedValueChanged += lvp._CsProposedValueChanged.OnEventFired;
                this.Items.Add(lvp);
	    }
	    finally
	    {
	    	m_LockRW.ReleaseWriterLock();
	    }
        }

        public void Remove(ListViewParameter lvp)
        {
            // The row must still be in this list, since its current Index picks the item to
            // remove.
            this.RemoveAt(lvp.Index);
        }

        /// <summary>
        /// Unsubscribes and disposes the row's handler objects before removing the row, so the
        /// parameter keeps no handler for a row that is gone. A row that was never passed to Add
        /// has null handlers and is simply removed. The cast assumes every item is a
        /// ListViewParameter.
        /// </summary>
        public new void RemoveAt(int index)
        {
	    m_LockRW.AcquireWriterLock(Int32.MaxValue);
	    try
	    {
                ListViewParameter lvp = (ListViewParameter)(this.Items[index]);
                if (null != lvp._CsValueChanged)
                {
                    lvp.Parameter.OnValueChanged -= lvp._CsValueChanged.OnEventFired;
                    lvp._CsValueChanged.Dispose();
                }
                if (null != lvp._CsProposedValueChanged)
                {
                    lvp.Parameter.OnProposedValueChanged -= lvp._CsProposedValueChanged.OnEventFired;
                    lvp._CsProposedValueChanged.Dispose();
                }
                this.Items.RemoveAt(index);
	    }
	    finally
	    {
	    	m_LockRW.ReleaseWriterLock();
	    }
        }

        /// <summary>
        /// Finds the parameter's row by reference and rebuilds it from the registration. The new
        /// row goes back at the same index and receives the old row's handler objects, so RemoveAt
        /// can still unsubscribe them. A registered parameter with no row gets a new row inserted
        /// at index 0 with no handlers. An unregistered parameter changes nothing.
        /// BeginUpdate/EndUpdate keep the list from redrawing between the removal and the
        /// insertion.
        /// </summary>
        private void _ParameterChanged(IParameterReader parameter)
        {
	    m_LockRW.AcquireWriterLock(Int32.MaxValue);
	    try
	    {
		this.BeginUpdate();
		try
		{
		int? pos = null;
		foreach (ListViewParameter item in this.Items)
		{
		    if (Object.ReferenceEquals(item.Parameter, parameter))
		    {
		        pos = item.Index;
		        break;
		    }
		}
		if (m_RegInfo.ContainsKey(parameter))
		{
		    ListViewParameter rebuilt = this._BuildListViewParameter(parameter);
		    if (!pos.HasValue)
		    {
		        pos = 0;
		    }
		    else
		    {
		        ListViewParameter old = (ListViewParameter)(this.Items[pos.Value]);
		        rebuilt._CsValueChanged = old._CsValueChanged;
		        rebuilt._CsProposedValueChanged = old._CsProposedValueChanged;
		        this.Items.RemoveAt(pos.Value);
		    }
		    this.Items.Insert(pos.Value, rebuilt);
		}
		}
		finally
		{
		    this.EndUpdate();
		}
            }
	    finally
	    {
	    	m_LockRW.ReleaseWriterLock();
	    }
        }
	
	/// <summary>
	/// Both events lead to the same full-row rebuild; new_value is ignored because the cells are
	/// read again through the callbacks.
	/// </summary>
	private void _Parameter_OnValueChanged(IParameterReader sender, IComparable new_value)
	{
	    this._ParameterChanged(sender);
	}
	
	private void _Parameter_OnProposedValueChanged(IParameterReader sender, IComparable new_value)
	{
	    this._ParameterChanged(sender);
	}
	
	/// <summary>
	/// Each row goes through RemoveAt, which unhooks its parameter events.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
	    if (disposing)
	    {
	        while (this.Items.Count > 0)
	        {
	            this.RemoveAt(0);
	        }
	    }
	    if (disposing && (components != null))
		{
	        components.Dispose();
	    }
	    base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
	    this.components = new System.ComponentModel.Container();
	}
    }
}
