using System;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.HardwareAbstraction
{
	/// <summary>
	/// This class is the Smbus Block read class. by taking in the address it retuns the block of data read.
	/// </summary>
	public class SmbusBlockReadCommandMessage : BaseSmbusCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
	{
		/// <summary>
		/// Constructor for the SmbusBlockRead Class
		/// </summary>
		/// <param name="smbusAddress">The Address of the Smbus Device </param>
		/// <param name="cmdResponse">The reponse object defining the class where the response goes to </param>
		/// <param name="exceptionContext">This is the exception Objects Contects</param>
        public SmbusBlockReadCommandMessage(Byte smbusAddress, HardwareCommandResponse cmdResponse, Object exceptionContext)
			: base(smbusAddress, 0, cmdResponse, exceptionContext)
		{
        }

        /// <summary>
        /// Gets or sets the Smbus command for SMBus messages.
        /// </summary>
        /// <value>
        /// The Smbus command to be sent.
        /// </value>
        public override Byte SmbusCommand
        {
            set
            {
                // Block reads always send command 0, whatever value is assigned.
                m_SmbusCommand = 0;
            }
        }

        /// <summary>
        /// Will do the read of the Smbus device
        /// </summary>
		void IHardwareCommandProcessor.ProcessHardwareCommand()
		{
			ErrorTypes eError = ErrorTypes.NoError;
            //inialize to null for corner cases in failures
            Byte[] data = null;
			Exception eException = null;
			try
			{

				if (m_DeviceReady)
				{
					//try to do the read
					try
					{
                        byte bytesRead;
                        Array arrayData;
						m_Smbus.BlockRead(m_SmbusAddress.Value, m_SmbusCommand.Value, out bytesRead, out arrayData);
						// A zero-length read is recorded as a rejection. Execution continues, but
						// a non-null exception stops the data from being published.
						if (bytesRead == 0)
							{
								eError = ErrorTypes.DeviceRejectedMessage;
								eException = new HardwareException("Nothing read from SMBus device");
							}
						Byte[] tempData = new Byte[bytesRead];
						// The copy assumes the returned array holds at least bytesRead bytes. A
						// shorter array throws, which is reported as a communication error.
						arrayData.CopyTo(tempData,0);
                        // The temporary array was allocated with bytesRead elements, so this
                        // comparison always matches.
                        if (tempData.GetLength(0) != bytesRead)
						{
                            eError = ErrorTypes.DeviceRejectedMessage;
							eException = new HardwareException("Byte Count mismatch with data received in the SMBus Block Read.");
						}
				
						//all OK - set the return value according to what came back
						if (eException == null)
						{
							data = tempData;
						}
						
					}
					catch(Exception temp)
					{
						eError = ErrorTypes.DeviceCommunication;
                        eException = new HardwareException("Unable to perform the requested operation - Block Read", temp);
                        
					}
				}
				else
				{
					eError = ErrorTypes.DeviceNotAvailable;
                    eException = new HardwareException("SMBus device not ready for Block Read.");
				}	

			} 
			catch (Exception e)
			{
				eError = ErrorTypes.Unknown;
				eException = new HardwareException("Unexpected error in SMBus Block Read", e);
            
			}
			// The response is sent on every path. On any failure, data is null and the exception
			// is set.
			HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this,
				(EventId)m_MessageId, eError, data, eException);
		}
	
	}
}
