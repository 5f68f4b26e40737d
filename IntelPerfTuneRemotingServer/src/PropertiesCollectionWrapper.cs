/*
 * Forwards property-collection reads and writes to a held IPropertiesCollection. Every member
 * first runs the precondition checks, and a write asks for input support. Once Dispose clears the
 * held reference, every later call throws a disconnection error instead of reaching the
 * collection.
 */
using System;
using System.Collections.Generic;
using Intel.PerfTune.Public;
using System.Reflection;

namespace Intel.PerfTune.RemotingServer
{
    sealed class PropertiesCollectionWrapper : BaseMultiObjectWrapper, IPropertiesCollection, IDisposable
    {
        /// <summary>
        /// Set by the constructor and cleared only by Dispose; a null value here means the wrapper
        /// is disconnected.
        /// </summary>
        private IPropertiesCollection m_propCollection;

        #region Constructor
        
        /// <summary>
        /// Passes true as the first base argument, the slot ThermalWrapper fills with its
        /// input_supported flag.
        /// </summary>
        public PropertiesCollectionWrapper(IPropertiesCollection propColl, RemotingClient client_object):base(true, client_object)
        {
            m_propCollection = propColl;
        }
        
        #endregion

        #region Methods
        
        /// <summary>
        /// Tests for disconnection before handing the remaining checks to the base class.
        /// </summary>
        protected override void _GeneralPreconditionTests(bool with_input_support)
        {
            if (m_propCollection == null)
                throw new Exception("Caller was disconnected prior to calling this method or property.");
            base._GeneralPreconditionTests(with_input_support);
        }      
        
        public override void Dispose()
        {
            // The lock and the null test together make a repeated or concurrent Dispose return
            // early, so base.Dispose runs at most once.
            lock (m_Lock)
            {
                if(m_propCollection == null)
                    return;
                base.Dispose();
                // Clearing the reference after base.Dispose is what makes later calls fail the
                // precondition test.
                m_propCollection = null;
            }
        }
        #endregion

        #region IPropertiesCollection Members

        public IList<IProperty> Properties
        {
            get { _GeneralPreconditionTests(false); return m_propCollection.Properties; }
        }

        public IProperty GetProperty(string propertyName)
        {
            _GeneralPreconditionTests(false);
            return m_propCollection.GetProperty(propertyName);
        }

        /// <summary>
        /// The getter passes false and the setter passes true to the precondition test, so only
        /// assignment asks for input support.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                _GeneralPreconditionTests(false);
                return m_propCollection[propertyName];
            }
            set
            {
                _GeneralPreconditionTests(true);
                m_propCollection[propertyName] = value;
            }
        }
        #endregion IPropertiesCollection Members
    }
}
