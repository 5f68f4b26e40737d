using System;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.HardwareAbstraction
{
	/// <summary>
	/// Provides a basic class from which Smbus commands can be issued.
	/// </summary>
	public abstract class BaseSmbusCommandMessage : BaseHardwareCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
	{
	
		#region Constructors
		/// <summary>
		/// Constructs base_ smbus command message object.
		/// </summary>
		/// <param name="smbusAddress">The Smbus address</param>
		/// <param name="smbusCommand">The command byte to be sent on the Smbus command</param>
		/// <param name="cmdResponse">The response method to be called.</param>
		/// <param name="exceptionContext">The exception context to be called.</param>
		public BaseSmbusCommandMessage(Byte smbusAddress, Byte smbusCommand, HardwareCommandResponse cmdResponse, Object exceptionContext)
			: base(exceptionContext)
		{
			// Each message owns its own bus access object, created here.
			m_Smbus = new SmbusAccessLib.SmbusControlClass();
			m_SmbusAddress = smbusAddress;
			m_SmbusCommand = smbusCommand;
			// Each message gets a new event id, which is the id passed back in the asynchronous
			// response.
			m_MessageId = EventIdGenerator.GenerateEventId();
			m_ResponseMethod = cmdResponse;
			// The device is marked ready at construction. The check helper can only set this flag,
			// never clear it, so later setters cannot make the message not ready.
			m_DeviceReady = true;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Sets the event identifier.
		/// </summary>
		public override EventId Id
		{
			set
			{
				base.Id = value;
				// After the base setter stores the id, this rechecks whether all required members
				// are now set.
				_CheckAndSetMemberInitialization();
			}
		}

		/// <summary>
		/// Sets the response handler.
		/// </summary>
		public override HardwareCommandResponse ResponseHandler
		{
			set
			{
				base.ResponseHandler = value;
				_CheckAndSetMemberInitialization();
			}
		}

		/// <summary>
		/// Gets or sets the Smbus address.
		/// </summary>
		/// <value>
		/// The Smbus address.
		/// </value>
		public virtual Byte SmbusAddress
		{
			get
			{
				return (Byte)m_SmbusAddress;
			}
			set
			{
				m_SmbusAddress = value;
				_CheckAndSetMemberInitialization();
			}
		}

		/// <summary>
		/// Gets or sets the Smbus command for SMBus messages.
		/// </summary>
		/// <value>
		/// The Smbus command to be sent.
		/// </value>
		public virtual Byte SmbusCommand
		{
			get
			{
				return (Byte)m_SmbusCommand;
			}
			set
			{
				m_SmbusCommand = value;
				_CheckAndSetMemberInitialization();
			}
		}
		#endregion


		#region private member vars
		/// <summary>
		/// Smbus_ control.
		/// </summary>
		protected SmbusAccessLib.SmbusControlClass m_Smbus;

		#endregion


		/// <summary>
		/// Check and set member initialization.
		/// </summary>
		/// <returns></returns>
		protected virtual bool _CheckAndSetMemberInitialization()
		{
			// The readiness condition requires the address, the command, the response handler and
			// the message id.
			if (m_SmbusAddress.HasValue && m_SmbusCommand.HasValue && m_ResponseMethod != null && m_MessageId.HasValue)
			{
				m_DeviceReady = true;
			}
			return m_DeviceReady;
		}
		
		#region private values for the SMBus address and commadn code
		/// <summary>
		/// Smbus_ address.
		/// </summary>
		protected byte? m_SmbusAddress = null;
		
		/// <summary>
		/// Smbus_ command.
		/// </summary>
		protected byte? m_SmbusCommand = null;
		#endregion

	}
}
