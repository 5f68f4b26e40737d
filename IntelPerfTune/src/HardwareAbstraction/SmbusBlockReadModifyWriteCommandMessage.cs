using System;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.HardwareAbstraction
{
	/// <summary>
	/// This class is the Smbus Block read modify write class. returns true/false based on weather the attempt was sucessfull or not.
	/// </summary>
	public class SmbusBlockReadModifyWriteCommandMessage : BaseSmbusCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
	{

		#region Constructors
		/// <summary>
		/// Constructor for the SmbusBlockReadModifyWrite Class
		/// </summary>
		/// <param name="smbusAddress">The Address of the Smbus Device </param>
		/// <param name="smbusBlockReadModifyWriteArray"> the command and according masks in the form of a multi dimensional array of bytes </param>
		/// <param name="cmdResponse">The reponse object defining the class where the response goes to </param>
		/// <param name="exceptionContext">This is the exception Objects Contects</param>
		public SmbusBlockReadModifyWriteCommandMessage(Byte smbusAddress, Byte[][] smbusBlockReadModifyWriteArray, HardwareCommandResponse cmdResponse, Object exceptionContext)
			: base(smbusAddress, 0, cmdResponse, exceptionContext)
		{

		    if(smbusBlockReadModifyWriteArray != null)
            {
                m_SmbusBlockReadModifyWriteArray = smbusBlockReadModifyWriteArray;
            }
		    else
		    {
		        // A null table is rejected here, before VerifyArray can dereference it.
		        throw new Exception("The multi dimensional byte array is null, input appropriate values");
		    }
		    
		    //Break it into 3 different arrays
		    VerifyArray(ref m_SmbusBlockReadModifyWriteArray);
			_CheckAndSetMemberInitialization();
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the Smbus command for SMBus Block Read Modify Write messages.
		/// </summary>
		/// <value>
		/// The Smbus command to be sent.
		/// </value>
		public override Byte SmbusCommand
		{
			set
			{
				// The command is always forced to 0, as in the block read message.
				m_SmbusCommand = 0;
			}
		}

		/// <summary>
		/// Gets or sets the SmbusBlockReadModifyWriteArray
		/// </summary>
		/// <value>
		/// The multidimensional array of bytes to be written to the Smbus.
		/// </value>
		public Byte[][] SmbusBlockReadModifyWriteArray
		{
			get
			{
				return m_SmbusBlockReadModifyWriteArray;
			}
			set
			{
				m_SmbusBlockReadModifyWriteArray = value;
				// Replacing the table re-splits it into the three arrays.
				if (m_SmbusBlockReadModifyWriteArray != null)
				{
					VerifyArray(ref m_SmbusBlockReadModifyWriteArray);
				}
				_CheckAndSetMemberInitialization();
			}
		}

		/// <summary>
		/// Gets or sets the SmbusIndexArray
		/// </summary>
		/// <value>
		/// The array of index bytes to be written to the Smbus.
		/// </value>
		public Byte[] SmbusIndexArray
		{
			get
			{
				return m_SmbusIndexArray;
			}
			set
			{
				m_SmbusIndexArray = value;
				_CheckAndSetMemberInitialization();
			}
		}
	
		/// <summary>
		/// Gets or sets the SmbusAndMaskArray
		/// </summary>
		/// <value>
		/// The And Mask array of bytes to be written to the Smbus.
		/// </value>
		public Byte[] SmbusAndMaskArray
		{
			get
			{
				return m_SmbusAndMaskArray;
			}
            set
            {
					m_SmbusAndMaskArray = value;
					_CheckAndSetMemberInitialization();
            }
		}

		/// <summary>
		/// Gets or sets the SmbusOrMaskArray
		/// </summary>
		/// <value>
		/// The Or Mask array of bytes to be written to the Smbus.
		/// </value>
		public Byte[] SmbusOrMaskArray
		{
			get
			{
				return m_SmbusOrMaskArray;
			}
			set
			{
				m_SmbusOrMaskArray = value;
				_CheckAndSetMemberInitialization();
			}
		}

		#endregion
		#region Methods
		/// <summary>
		/// Takes the multi dimensonal array and breaks it down into 3 different single dimensional array in order to make use of the underlying API
		/// </summary>
		/// <param name="m_SmbusBlockReadModifyWriteMultiArray">Takes the multi dimensional array as an input</param>
        private void VerifyArray(ref Byte[][] m_SmbusBlockReadModifyWriteMultiArray)
        {
            // The row count must equal the configured dimension. The error message below assumes
            // that dimension is 3.
            if (m_SmbusBlockReadModifyWriteMultiArray.GetLength(0) == Properties.Settings.Default.BlockReadModifyWriteMultiArrayDimension)
            {
                Int32 i;

                Int32 length = m_SmbusBlockReadModifyWriteMultiArray[0].Length;
                // All three rows must be the same length, because each position i pairs an index
                // with its AND mask and its OR mask.
                if (length.Equals(m_SmbusBlockReadModifyWriteMultiArray[1].Length) == true)
                {
                    if (m_SmbusBlockReadModifyWriteMultiArray[1].Length.Equals(m_SmbusBlockReadModifyWriteMultiArray[2].Length) == true)
                    {
                         
                        m_SmbusIndexArray = new Byte[m_SmbusBlockReadModifyWriteMultiArray[0].Length];
                        m_SmbusAndMaskArray = new Byte[m_SmbusBlockReadModifyWriteMultiArray[0].Length];
                        m_SmbusOrMaskArray = new Byte[m_SmbusBlockReadModifyWriteMultiArray[0].Length];

                        for (i = 0; i < m_SmbusBlockReadModifyWriteMultiArray[0].Length; i++)
                        {
                            // Which row supplies each array is set in the settings, not fixed by
                            // position. An empty row set yields empty arrays and still counts as
                            // initialized.
                            m_SmbusIndexArray[i] = m_SmbusBlockReadModifyWriteMultiArray[Properties.Settings.Default.BlockReadModifyWriteIndexArrayIndex][i];
                            m_SmbusAndMaskArray[i] = m_SmbusBlockReadModifyWriteMultiArray[Properties.Settings.Default.BlockReadModifyWriteAndMaskArrayIndex][i];
                            m_SmbusOrMaskArray[i] = m_SmbusBlockReadModifyWriteMultiArray[Properties.Settings.Default.BlockReadModifyWriteOrMaskArrayIndex][i];
                        }

                        // Only a successful split sets this flag, which the readiness check also
                        // requires.
                        m_SmbusBlockReadModifyWriteArrayInitialized = true;
                    }
                    else
                    {
                        throw new Exception("Each Row of the array must be of the same length, please re-enter the values");
                    }


                }
                else
                {
                    throw new Exception("Each Row of the array must be of the same length, please re-enter the values");
                }
            }
            else
            {
                throw new Exception("The Array must have a maximum of 3 Rows Only");
            }
            

        }
		/// <summary>
		/// Check and set member initialization.
		/// </summary>
		/// <returns></returns>
		protected override bool _CheckAndSetMemberInitialization()
		{
			if (m_SmbusAddress.HasValue && m_SmbusCommand.HasValue && m_ResponseMethod != null && m_MessageId.HasValue && m_SmbusBlockReadModifyWriteArrayInitialized)
			{
				m_DeviceReady = true;
			}
			return m_DeviceReady;
		}

		/// <summary>
		/// Will do the read of the Smbus device and will return the masked bits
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
						
						// Nothing is returned. Success is reported only through the error code.
						m_Smbus.BlockReadModifyWrite(m_SmbusAddress.Value, m_SmbusCommand.Value, m_SmbusIndexArray, m_SmbusAndMaskArray, m_SmbusOrMaskArray);

					}
					catch(Exception temp)
					{
                        eError = ErrorTypes.DeviceCommunication;
                        eException = new HardwareException("Unable to perform the requested operation - Block Read Modify Write", temp);

					}
				}
				else
				{
					eError = ErrorTypes.DeviceNotAvailable;
					eException = new HardwareException("SMBus device not ready for Block Read Modiy Write");
				}	

			} 
			catch (Exception e)
			{
				
				eError = ErrorTypes.Unknown;
				eException = new HardwareException("Unexpected error in SMBus Word Read Modiy Write", e);

			}
			// The response data is a boolean that is true only when no error was recorded.
			data = (eError == ErrorTypes.NoError);
			HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this,
				(EventId)m_MessageId, eError, (IComparable)data, eException);
		}
		#endregion
        /// <summary>
        /// Belongs to the SmbusBlockReadModifyWriteArray property.
        /// </summary>
         protected bool m_SmbusBlockReadModifyWriteArrayInitialized = false;

	    /// <summary>
        /// Belongs to the SmbusBlockReadModifyWriteArray property.
        /// </summary>
        protected Byte[][] m_SmbusBlockReadModifyWriteArray = null;

		/// <summary>
		/// Belongs to the SmbusIndexArray property
		/// </summary>
		protected Byte[] m_SmbusIndexArray = null;

		/// <summary>
		/// Belongs to the SmbusAndMaskArray property
		/// </summary>
		protected Byte[] m_SmbusAndMaskArray = null;

		/// <summary>
		/// Belongs to the SmbusOrMaskArray property
		/// </summary>
		protected Byte[] m_SmbusOrMaskArray = null;
	}
}
