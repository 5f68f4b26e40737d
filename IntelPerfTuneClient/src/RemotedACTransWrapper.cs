/*
 * Carries the outcome of an apply or commit transaction as a serializable object. It implements
 * IApplyCommitTransaction through explicit members that return its public fields, so interface
 * callers see exactly what the fields hold, including null dictionaries.
 */
using System;
using System.Collections.Generic;
using Intel.Utilities;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.Client
{
    /// <summary>
    /// This class is used to serialize all of the ACResponse thingies across the wire
    /// </summary>
    [Serializable]
    public class RemotedACTransWrapper :IApplyCommitTransaction
    {
        /// <summary>
        /// An instance never given an id reports -1 as its TransactionID.
        /// </summary>
        public long TransactionId = -1;

        public bool IsApply;

        public SerializableDictionary<string, IComparable> FailedValuesLocalized;

        public SerializableDictionary<string, IComparable> SuccessValuesLocalized;

        public SerializableDictionary<string, string> ErrorDetailsLocalized;

        /// <summary>
        /// These explicit members are reachable only through an IApplyCommitTransaction reference;
        /// direct code uses the fields.
        /// </summary>
        long IApplyCommitTransaction.TransactionID
        {
            get { return this.TransactionId; }
        }


        bool IApplyCommitTransaction.IsApply
        {
            get { return IsApply; }
        }

        System.Collections.Generic.IDictionary<string, System.IComparable> IApplyCommitTransaction.FailedValues
        {
            get { return this.FailedValuesLocalized; }
        }

        System.Collections.Generic.IDictionary<string, System.IComparable> IApplyCommitTransaction.SuccessValues
        {
            get { return this.SuccessValuesLocalized; }
        }

        System.Collections.Generic.IDictionary<string, string> IApplyCommitTransaction.ErrorDetails
        {
            get { return this.ErrorDetailsLocalized; }
        }
    }
}
