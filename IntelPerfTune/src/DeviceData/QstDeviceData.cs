/*
 * QstBoolData is a discrete boolean item for the fan off-mode item ids. Its read request targets a
 * fan-controller index derived from the id, and it turns a QST command reply into a bool.
 * QstBoolSetting adds apply requests for the same id range and throws on any commit request. It
 * also adds object-typed overloads that unbox to bool and forward. Both classes clone by building
 * a new instance from the id and the two flags.
 */
using System;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;

namespace Intel.PerfTune.DeviceData
{
    #region QSTBoolData
    class QstBoolData : BaseItemData<bool>, IInitializedSettingDeferred
    {
        #region Constructor
        public QstBoolData(ItemId item_id, bool value_writable, bool reboot_required)
            : base(item_id, value_writable, reboot_required, SettingModes.Discrete, ParameterConstraintTypes.Discrete)
        {
        }
        #endregion

        #region BaseItemData<T> Members
        /// <summary>
        /// No initialization commands are needed; it returns an empty list.
        /// </summary>
        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> returnCommandList = new List<IHardwareCommandMessage>();
            return returnCommandList;
        }

        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> returnCommandList = new List<IHardwareCommandMessage>();
            // Ids outside FanOffModeMin..FanOffModeMax throw. Inside the range, the offset becomes
            // the controller index: FanOffModeMin + 2 gives byte 2, and the range check keeps the
            // offset from going negative.
            if (IdOfItem >= ItemId.FanOffModeMin && IdOfItem <= ItemId.FanOffModeMax)
            {
                returnCommandList.Add(new QstFanControllerSettingMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.FanOffModeMin), QstFanControllerSettingMessage.PropertyTypes.OffMode));
            }
            else
            {
                throw new Exception("Unhandled ItemId: " + IdOfItem.ToString());
            }
            return returnCommandList;
        }

        public override bool GetValueFromData(object hardwareData)
        {
            // The cast and the unbox throw InvalidCastException if the data is not a
            // BaseQstCommandMessage or its ReturnValue is not a boxed bool.
            return (bool)((BaseQstCommandMessage)hardwareData).ReturnValue;

        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Builds the copy from the id and the two flags alone; nothing else is copied here.
        /// </summary>
        public override object Clone()
        {
            QstBoolData retObject = new QstBoolData(IdOfItem, IsValueWritable, IsRebootRequired);
            return retObject;
        }
        #endregion
    }
    #endregion

    class QstBoolSetting : QstBoolData, ISettingItemData<bool>
    {
        #region Constructor
        public QstBoolSetting(ItemId item_id, bool value_writable, bool reboot_required)
            : base(item_id, value_writable, reboot_required)
        {
        }
        #endregion

        /// <summary>
        /// Uses the same id range and controller index as GetReadMessage; appliedSetting goes in
        /// the third of the four trailing arguments, and the other three are null.
        /// </summary>
        public List<IHardwareCommandMessage> GetApplyMessage(bool appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> returnCommandList = new List<IHardwareCommandMessage>();
            if (IdOfItem >= ItemId.FanOffModeMin && IdOfItem <= ItemId.FanOffModeMax)
            {
                returnCommandList.Add(new QstFanControllerSettingMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.FanOffModeMin), null, null, appliedSetting, null));
            }
            else
            {
                throw new Exception("Unhandled ItemId: " + IdOfItem.ToString());
            }
            return returnCommandList;
        }

        /// <summary>
        /// Always throws, so callers must not request a commit for QST items.
        /// </summary>
        public List<IHardwareCommandMessage> GetCommitMessage(bool commitSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            throw new Exception("QST does not support COMMIT messages.");
        }


        /// <summary>
        /// Unboxes first, so a non-bool argument throws InvalidCastException before reaching the
        /// typed overload, which throws anyway.
        /// </summary>
        public List<IHardwareCommandMessage> GetCommitMessage(object commitSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return GetCommitMessage((bool)commitSetting, hwResponse, exceptionContext);
        }

        public List<IHardwareCommandMessage> GetApplyMessage(object appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return GetApplyMessage((bool)appliedSetting, hwResponse, exceptionContext);
        }




        #region ICloneable Members
        /// <summary>
        /// Overridden so the clone keeps the QstBoolSetting type instead of becoming a QstBoolData.
        /// </summary>
        public override object Clone()
        {
            QstBoolSetting retObject = new QstBoolSetting(IdOfItem, IsValueWritable, IsRebootRequired);
            return retObject;
        }
        #endregion
    }
}
