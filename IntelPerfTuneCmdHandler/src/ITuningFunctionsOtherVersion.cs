using System;
using System.Collections.Generic;
using GenericParametersReadOnly.Input;
using GenericParametersReadOnly.OutputVisualization;
using Intel.PerfTune.CommonDefs;
using Intel.VirtualDevices;
using Intel.VirtualDevices.MSGBUSDriverAccess;
using Intel.VirtualDevices.MMIODriverAccess;
using Intel.PerfTune.PhysicalLayer.MmIo;
using Intel.VirtualDevices.Hal;

namespace Intel.PerfTune.CmdHandler
{
    /// <summary>
    /// Implementations return null on success and an error message on failure for the
    /// string-returning apply and commit calls, and null from lookups that fail.
    /// </summary>
    public interface ITuningFunctions
    {
        /// <summary>
        /// Fetches specified setting from the tuning model.
        /// In case of retreival error (missing setting?), null is returned.
        /// </summary>
        /// <param name="setting">Setting Id</param>
        IInitializedSetting RetrieveParameter(ItemId setting);
        
        /// <summary>
        /// Wraps the request to apply setting to parameter at specified index.
        /// Expeds a request to the client UI, asking user confirmation for applying values during auto-tuning .  
        /// </summary>
        /// <param name="settingId">Setting Id.</param>
        /// <param name="valueIndex">value index.</param>
        /// <returns>null if no error occured, or error message in case applying setting value failed</returns>
        String ApplyParameter(ItemId settingId, int valueIndex);
        /// <summary>
        /// Async variants return a list of IAsyncResult handles; the caller waits on all of them to
        /// know the whole operation finished.
        /// </summary>
        List<System.IAsyncResult> ApplyParameterAsync(ItemId setting, int valueIndex);

        /// <summary>
        /// Wraps the request to apply setting to parameter at specified index.
        /// Expeds a request to the client UI, asking user confirmation for applying values during auto-tuning .
        /// Translates the set operation (Max or Min) into a set offset from the supported value list
        /// </summary>
        /// <param name="settingId">Setting Id.</param>
        /// <returns>null if no error occured, or error message in case applying setting value failed</returns>
        String ApplyParameter(ItemId settingId, SetOperations operation, int? offset);
        /// <summary>
        /// The offset only matters for discrete settings, where it selects a position relative to
        /// the value picked by the operation; null means no offset.
        /// </summary>
        List<System.IAsyncResult> ApplyParameterAsync(ItemId setting, SetOperations operation, int? offset);

        /// <summary>
        /// Wrapps the call to apply the set function, determining the new value based on a set operation
        /// For discrete values (i.e those defined by a list of supported values) 
        /// the set will also determine the new value based on an integer offset from the discrete value list
        /// </summary>
        /// <returns>null if not successful, else the applied value</returns>
        IComparable TranslateSetOperation(ItemId setting, SetOperations operation, System.Nullable<int> offset);


        /// <summary>
        /// Wraps the request to commit setting at specified index.
        /// Expeds a request to the client UI, asking user confirmation for committing values during auto-tuning .  
        /// Code flow also uses this function when an error must be returned to the calling thread
        /// </summary>
        /// <param name="settingId">Setting Id.</param>
        /// <param name="valueIndex">value index.</param>
        /// <returns>null or error message in case commit failed</returns>
        String CommitParameter(ItemId settingId, int valueIndex);
        /// <summary>
        /// Same index convention as CommitParameter: valueIndex is a position in the setting's
        /// supported value list, not the value itself.
        /// </summary>
        List<System.IAsyncResult> CommitParameterAsync(ItemId setting, int valueIndex);

        /// <summary>
        /// Wraps the request to commit setting at specified index.
        /// Expeds a request to the client UI, asking user confirmation for committing values during auto-tuning .
        /// Code flow also uses this function when an error must be returned to the calling thread
        /// Translates the set operation (Max or Min) into a set offset from the supported value list
        /// </summary>
        /// <param name="settingId">Setting Id.</param>
        /// <returns>null or error message in case commit failed</returns>
        String CommitParameter(ItemId settingId, SetOperations operation, int? offset);
        /// <summary>
        /// Translation of operation and offset happens before the commit, so a failed translation
        /// yields an error message instead of a commit.
        /// </summary>
        List<System.IAsyncResult> CommitParameterAsync(ItemId setting, SetOperations operation, int? offset);

        /// <summary>
        /// Wraps the call to apply the set function, determining the new value based on a set operation
        /// For discrete values (i.e those defined by a list of supported values) 
        /// the set will also determine the new value based on an integer offset from the discrete value list
        /// </summary>
        /// <returns>null if not successful, else the applied value</returns>
        DependencyApplyCommitContext TranslateSetOperation(ItemId setting, SetOperations operation, int? offset, bool withDependencies);

        /// <summary>
        /// Performs invocation of set and commit functions (at the same time) for a given setting against a specified
        /// index of a discrete value supported, in case input parameter is a discrete setting.
        /// </summary>
        /// <param name="setting">Setting Id.</param>
        /// <param name="valueIndex">Value index.</param>
        /// <returns>null if no error occured, or error message in case applying setting value failed</returns>
        String ApplyAndCommit(ItemId setting, int valueIndex);
        /// <summary>
        /// Apply and commit are issued together for one setting; there is no separate apply-only
        /// step between them.
        /// </summary>
        List<System.IAsyncResult>  ApplyAndCommitAsync(ItemId setting, int valueIndex);

        /// <summary>
        /// Performs invocation of set and commit functions (at the same time) for a given setting against a specified
        /// index of a discrete value supported, in case input parameter is a discrete setting.
        /// </summary>
        /// <param name="setting">Setting Id.</param>
        /// <param name="operation">The set operation (max to set max supported value, etc.)</param>
        /// <param name="offset">For settings with value defined by a discrete scale - offset from the base value</param>
        /// <returns>null if no error occured, or error message in case applying setting value failed</returns>
        String ApplyAndCommit(ItemId setting, SetOperations operation, int? offset);
        /// <summary>
        /// Combines the operation translation with ApplyAndCommit; a null offset leaves the value
        /// chosen by the operation alone.
        /// </summary>
        List<System.IAsyncResult> ApplyAndCommitAsync(ItemId setting, SetOperations operation, int? offset);

        /// <summary>
        /// Performs invocation of set and commit functions (at the same time) for a given list of setting 
        /// against a specified index of a discrete value supported, in case input parameter is a discrete setting.
        /// </summary>
        /// <param name="settingsList">Setting Id.</param>
        String ApplyAndCommit(List<DependencyApplyCommitContext> settingsList);

        /// <summary>
        /// Reads the current state of a setting into the tuning model so later RetrieveParameter
        /// calls reflect it.
        /// </summary>
        void InitializeParameter(ItemId p);
        /// <summary>
        /// Async form of InitializeParameter; completion of every returned handle marks the setting
        /// as initialized.
        /// </summary>
        List<System.IAsyncResult> InitializeParameterAsync(ItemId p);

    }
}
