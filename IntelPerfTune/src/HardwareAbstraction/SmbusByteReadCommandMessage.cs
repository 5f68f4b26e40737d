using System;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.HardwareAbstraction
{
	/// <summary>
	/// This class is the Smbus Byte read class. by taking in the address, command and mask it retuns the masked data.
	/// </summary>
	public class SmbusByteReadCommandMessage : BaseSmbusCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
	{
		/// <summary>
		/// Constructor for the SmbusByteRead Class
		/// </summary>
		/// <param name="smbusAddress">The Address of the Smbus Device </param>
		/// <param name="smbusCommand">The command that is needed to be sent over the Smbus</param>
		/// <param name="cmdResponse">The reponse object defining the class where the response goes to </param>
		/// <param name="exceptionContext">This is the exception Objects Contects</param>
		public SmbusByteReadCommandMessage(Byte smbusAddress, Byte smbusCommand, HardwareCommandResponse cmdResponse, Object exceptionContext)
			: base(smbusAddress, smbusCommand, cmdResponse, exceptionContext)
		{
		}

	

		/// <summary>
		/// Will do the read of the Smbus device
		/// </summary>
		void IHardwareCommandProcessor.ProcessHardwareCommand()
		{
			ErrorTypes eError = ErrorTypes.NoError;
			// Data stays null on any failure, so a consumer can rely on a null value meaning an
			// error.
			IComparable data = null;
			Exception eException = null;
			byte Res =0;
			
			try
			{

				if (m_DeviceReady)
				{
					//try to do the read
					try
					{
                        m_Smbus.ByteRead(m_SmbusAddress.Value, m_SmbusCommand.Value, out Res);
                    
					}
					catch(Exception temp)
					{
						eError = ErrorTypes.DeviceCommunication;
						eException = new HardwareException("Unable to perform the requested operation - Byte Read", temp);
                        
					}
                    //all OK - set the return value according to what came back
                    if (eException == null)
                    {
                        // The byte is boxed as IComparable, and the consumer unboxes it as a Byte.
                        data = Res;
                    }
				}
				else
				{
					eError = ErrorTypes.DeviceNotAvailable;
					eException = new HardwareException("SMBus device not ready for Byte Read.");
				}	

			} 
			catch (Exception e)
			{
				eError = ErrorTypes.Unknown;
				eException = new HardwareException("Unexpected error in SMBus Byte Read", e);
            
			}
			HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this,
				(EventId)m_MessageId, eError, data, eException);
		}
	}
}
