using System;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.HardwareAbstraction
{
	/// <summary>
	/// This class is the Smbus Word read class. by taking in the address, command and mask it retuns the masked data.
	/// </summary>
	public class SmbusWordReadCommandMessage : BaseSmbusCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
	{
		#region Constructors
		/// <summary>
		/// Constructor for the SmbusWordRead Class
		/// </summary>
		/// <param name="smbusAddress">The Address of the Smbus Device </param>
		/// <param name="smbusCommand">The command that is needed to be sent over the Smbus</param>
		/// <param name="cmdResponse">The reponse object defining the class where the response goes to </param>
		/// <param name="exceptionContext">This is the exception Objects Contects</param>
		public SmbusWordReadCommandMessage(Byte smbusAddress, Byte smbusCommand, HardwareCommandResponse cmdResponse, Object exceptionContext)
			: base(smbusAddress, smbusCommand, cmdResponse, exceptionContext)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Will do the read of the Smbus device
		/// </summary>
		void IHardwareCommandProcessor.ProcessHardwareCommand()
		{
			ErrorTypes eError = ErrorTypes.NoError;
			// Data stays null on failure.
			IComparable data = null;
			Exception eException = null;
			UInt16 Res =0;
			
			try
			{

				if (m_DeviceReady)
				{
					//try to do the read
					try
					{
						m_Smbus.WordRead(m_SmbusAddress.Value, m_SmbusCommand.Value, out Res);
					}
					catch(Exception temp)
					{
                        eError = ErrorTypes.DeviceCommunication;
                        eException = new HardwareException("Unable to perform the requested operation - Word Read", temp);

					}
					//all OK - set the return value according to what came back
					if (eException == null)
					{
						// The word is boxed as UInt16 with its bytes swapped. The DIMM converter
						// expects exactly this type and order.
						data = Res;
					}
				}
				else
				{
					eError = ErrorTypes.DeviceNotAvailable;
					// The message text says Block Read, but this class performs a word read.
					eException = new HardwareException("SMBus device not ready for Block Read.");
				}	

			} 
			catch (Exception e)
			{
				eError = ErrorTypes.Unknown;
				eException = new HardwareException("Unexpected error in SMBus Block Read", e);
            
			}
			HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this,
				(EventId)m_MessageId, eError, data, eException);
		}
		#endregion
	}
}
