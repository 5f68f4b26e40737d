using System;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.HardwareAbstraction
{
	/// <summary>
	/// This class is the SMBus read modify write class. returns true/false based on weather the attempt was sucessfull or not.
	/// </summary>
	public class SmbusByteReadModifyWriteCommandMessage : BaseSmbusCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
	{

		#region Constructors
		/// <summary>
		/// Constructor for the SmbusReadModifyWrite class
		/// </summary>
		/// <param name="smbusAddress">The SMBus Address.</param>
		/// <param name="smbusCommand">The command byte sent over the SMBus</param>
		/// <param name="smbusAndMask">The command and masks the bits to be or'ed into the data register</param>
		/// <param name="smbusOrMask">The command or masks the bits to be and'ed into the data register</param>
		/// <param name="cmdResponse">The response object where the results have to be written into.</param>
		/// <param name="exceptionContext">The exception context of the response.</param>
		public SmbusByteReadModifyWriteCommandMessage(Byte smbusAddress, Byte smbusCommand, Byte smbusAndMask, Byte smbusOrMask , HardwareCommandResponse cmdResponse, Object exceptionContext)
			: base(smbusAddress, smbusCommand, cmdResponse, exceptionContext)
		{
			m_SmbusAndMask = smbusAndMask;
			m_SmbusOrMask = smbusOrMask; 
			
			// The masks are set before this check, so the readiness test sees both masks.
			_CheckAndSetMemberInitialization();
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the SmbusAndMask.
		/// </summary>
		/// <value>
		/// The And Mask
		/// </value>
        public Byte SmbusAndMask
		{
			get
			{
				return (Byte)m_SmbusAndMask;
			}
			set
			{
				m_SmbusAndMask = value;
				_CheckAndSetMemberInitialization();
			}
		}
		/// <summary>
        /// Gets or sets the SmbusOrMask.
		/// </summary>
		/// <value>
        /// The Or Mask
		/// </value>
        public Byte SmbusOrMask
		{
			get
			{
                return (Byte)m_SmbusOrMask;
			}
			set
			{
				m_SmbusOrMask = value;
				_CheckAndSetMemberInitialization();
			}
		}
		#endregion


		#region private member vars

		/// <summary>
		/// Smbus_ and mask.
		/// </summary>
		protected byte? m_SmbusAndMask = null;
		/// <summary>
		/// Smbus_ or mask.
		/// </summary>
		protected byte? m_SmbusOrMask = null;
		#endregion

		#region Methods
		/// <summary>
		/// Check and set member initialization.
		/// </summary>
		/// <returns></returns>
		protected override bool _CheckAndSetMemberInitialization()
		{
			// Readiness additionally requires both masks.
			if (m_SmbusAddress.HasValue && m_SmbusCommand.HasValue && m_ResponseMethod != null && m_MessageId.HasValue && m_SmbusAndMask.HasValue && m_SmbusOrMask.HasValue)
			{
				m_DeviceReady = true;
			}
			return m_DeviceReady;
		}


		/// <summary>
		/// Will do the read of the Smbus device and masks the read bits as required
		/// </summary>
		void IHardwareCommandProcessor.ProcessHardwareCommand()
		{
			ErrorTypes eError = ErrorTypes.NoError;
			Object data = null;
			Exception eException = null;
			
			

			try
			{

				if (m_DeviceReady)
				{
					//try to do the read
					try
					{
						
						// The read, masking and write all happen inside the library call. No value
						// is returned.
						m_Smbus.ByteReadModifyWrite(m_SmbusAddress.Value, m_SmbusCommand.Value, m_SmbusAndMask.Value, m_SmbusOrMask.Value);

					}
					catch(Exception temp)
					{
                        eError = ErrorTypes.DeviceCommunication;
                        eException = new HardwareException("Unable to perform the requested operation - Byte Read Modify Write", temp);

					}
				}
				else
				{
					eError = ErrorTypes.DeviceNotAvailable;
					eException = new HardwareException("SMBus device not ready for Byte Read Modiy Write");
				}	

			} 
			catch (Exception e)
			{
				
				eError = ErrorTypes.Unknown;
				eException = new HardwareException("Unexpected error in SMBus Byte Read Modiy Write", e);

			}
			// The response carries true or false for success, not the value that was read.
			data = (eError == ErrorTypes.NoError);
			HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this,
				(EventId)m_MessageId, eError, (IComparable)data, eException);
		}
		#endregion
	}
}
