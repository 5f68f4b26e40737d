using System;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.HardwareAbstraction
{
	/// <summary>
	/// This class is the SMBus read modify write class. returns true/false based on weather the attempt was sucessfull or not.
	/// </summary>
	public class SmbusWordReadModifyWriteCommandMessage : BaseSmbusCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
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
		public SmbusWordReadModifyWriteCommandMessage(Byte smbusAddress, Byte smbusCommand, UInt16 smbusAndMask, UInt16 smbusOrMask , HardwareCommandResponse cmdResponse, Object exceptionContext)
			: base(smbusAddress, smbusCommand, cmdResponse, exceptionContext)
		{
			// Both masks are 16 bits wide because they apply to a whole word register.
			m_SmbusAndMask = smbusAndMask;
			m_SmbusOrMask = smbusOrMask; 
			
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
        public UInt16 SmbusAndMask
		{
			get
			{
				return (UInt16)m_SmbusAndMask;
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
        public UInt16 SmbusOrMask
		{
			get
			{
                return (UInt16)m_SmbusOrMask;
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
		protected UInt16? m_SmbusAndMask = null;
		/// <summary>
		/// Smbus_ or mask.
		/// </summary>
		protected UInt16? m_SmbusOrMask = null;
		#endregion

		#region Methods
		/// <summary>
		/// Check and set member initialization.
		/// </summary>
		/// <returns></returns>
		protected override bool _CheckAndSetMemberInitialization()
		{
			// Readiness requires both 16-bit masks in addition to the base members.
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
						
						m_Smbus.WordReadModifyWrite(m_SmbusAddress.Value, m_SmbusCommand.Value, m_SmbusAndMask.Value, m_SmbusOrMask.Value);

					}
					catch(Exception temp)
					{
                        eError = ErrorTypes.DeviceCommunication;
                        eException = new HardwareException("Unable to perform the requested operation - Word Read Modify Write", temp);

					}
				}
				else
				{
					eError = ErrorTypes.DeviceNotAvailable;
					eException = new HardwareException("SMBus device not ready for Word Read Modiy Write");
				}	

			} 
			catch (Exception e)
			{
				
				eError = ErrorTypes.Unknown;
				eException = new HardwareException("Unexpected error in SMBus Word Read Modiy Write", e);

			}
			// The response reports success as a boolean.
			data = (eError == ErrorTypes.NoError);
			HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this,
				(EventId)m_MessageId, eError, (IComparable)data, eException);
		}
		#endregion
	}
}
