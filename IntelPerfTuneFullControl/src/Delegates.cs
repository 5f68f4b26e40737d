using System;
using System.Collections.Generic;

namespace Intel.PerfTune.FullControl
{
    /// <summary>
    /// A transaction request (apply or commit) handed to the server; the handler returns the id of
    /// the transaction it queued.
    /// </summary>
    public delegate long DelegateTransactionRequest<TSender, TValue>(TSender sender, TValue value);

    /// <summary>
    /// Called once a restore of the manual tuning state has been carried out.
    /// </summary>
    public delegate void DelegateFinalizeManualTuneRestore(bool rebootRequired);
}
