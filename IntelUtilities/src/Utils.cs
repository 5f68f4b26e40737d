using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Threading;
using System.Management;
using System.Runtime.Remoting.Lifetime;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace Intel.Utilities
{
    /// <summary>
    /// Custom exception indicating that the hardware profile has changed since
    /// last time a device data update was issued.
    /// </summary>
    public class ProfileHardwareChangedException : Exception
    {
        public ProfileHardwareChangedException(string message)
            : base(message)
        {
        }
        public ProfileHardwareChangedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }


    /// <summary>
    /// Process-specific exception handling information for the ExceptionHandling methods.
    /// </summary>
    public static class ExceptionHandling
    {
        private static Object TheLock = new Object();
        public static string DefaultAppName = null;
        public static string DefaultFileName = null;

        public static bool DebugEnabled
        {
            get { return DefaultFileName != null; }
        }

        /// <summary>
        /// Logs an exception into a text file and/or the event log.
        /// </summary>
        /// <param name="msg_type">EventType description for the event log.</param>
        /// <param name="reason">Description of why we are logging, heading for the event log entry.</param>
        /// <param name="exception_list">Exception list being logged.</param>
        /// <param name="app_name">Optional parameter for setting the event log application name, or 
        /// null to log to the default application name for non-informational messages.</param>
        /// <param name="file_name">Optional parameter for appending a logged entry to a text file,
        /// or null not to.</param>
        /// <remarks>If both app_name and file_name are null then no logging will occur. Generic, so
        /// that a null exception argument binds to the single-exception overload.</remarks>
        public static void Log<TException>(
            EventLogEntryType msg_type,
            string reason,
            ICollection<TException> exception_list,
            string app_name,
            string file_name) where TException : Exception
        {
            ICollection<Exception> exceptions = (exception_list == null) ? null : new List<Exception>(exception_list);

            // Bail of no app name and no file specified.
            //
            if ((app_name == null) && (file_name == null))
                return;

            // The file-detail flag is tied to file_name, so event log entries carry only the
            // heading and reason, never stack traces.
            string msg = BuildLogMessage(msg_type, reason, exceptions, file_name != null);

            // An explicit app name logs at every severity; without one, only non-Information
            // entries go to DefaultAppName.
            if (app_name != null)
            {
                LogToEventLog(msg_type, app_name, msg);
            }
            else if (msg_type != EventLogEntryType.Information)
            {
                // DefaultAppName may still be null here; LogToEventLog swallows whatever that
                // causes.
                LogToEventLog(msg_type, DefaultAppName, msg);
            }

            if (file_name != null)
            {
                // Protect the file access with a lock so that multiple threads logging
                // exceptions don't step over one another. Since we open/write/close
                // within the lock, after a try loop, we don't need to do
                // additional inter-process locking.
                lock (TheLock)
                {
                    FileStream file;
                    int waitCount;
                    StreamWriter s;

                    file = null;
                    waitCount = 0;
                    // Tries to open at most three times with no delay between attempts; the third
                    // failure throws FieldAccessException carrying the last open error.
                    while (file == null)
                    {
                        // Handle exception while opening the file, some other thread 
                        // or process might have it open in one of our critical sections.
                        //
                        try
                        {   // Optimize a little with a buffer cache size based upon expected max message length
                            // FileShare.None gives this writer sole access, so a concurrent opener
                            // in another process fails and retries. Buffer is twice the message
                            // length, e.g. a 500 character message gets a 1000 byte buffer.
                            file = new FileStream(file_name, FileMode.Append, FileAccess.Write, FileShare.None, (msg.Length * 2), FileOptions.WriteThrough);
                        }
                        catch (Exception ex)
                        {
                            file = null;
                            // The count is checked after increment, so failures one and two retry
                            // and failure three throws.
                            if (++waitCount == 3)
                                throw new FieldAccessException(string.Format("Unable to open or create {0}", file_name), ex);
                        }
                    }
                    // Write the message and close up so that another user by this
                    // method in the same or other thread or process will see
                    // the last message logged.
                    s = new StreamWriter(file, System.Text.Encoding.UTF8, msg.Length * 2);
                    // AutoFlush plus Close pushes the message to disk before the lock is released.
                    s.AutoFlush = true;
                    s.WriteLine(msg);
                    s.Close();
                }
            }
        }

        /// <summary>
        /// Log overload for a single exception.
        /// </summary>
        /// <param name="msg_type">EventType description for the event log.</param>
        /// <param name="reason">Description of why we are logging, heading for the event log entry.</param>
        /// <param name="e">Exception being logged.</param>
        /// <param name="app_name">Optional parameter for setting the event log application name, or 
        /// null to log to the default application name for non-informational messages.</param>
        /// <param name="fileName">Optional parameter for appending a logged entry to a text file,
        /// or null not to.</param>
        /// <remarks>If both app_name and fileName are null then no logging will occur.</remarks>
        public static void Log(
            EventLogEntryType msg_type,
            string reason,
            Exception e,
            string app_name = null,
            string fileName = null)
        {
            // Arguing whether passing a null, or an empty list is better.  Going with a
            // list for now--but if there's a performance issue can be easily changed.
            List<Exception> exceptions = new List<Exception>(1);

            // A null exception is added as an entry; BuildLogMessage skips it because the inner
            // loop stops on null, though it still counts as one exception for the reason text.
            exceptions.Add(e);

            Log(msg_type, reason, exceptions, app_name, fileName);
        }

        /// <summary>
        /// Log overloads without a file name append to the debug file, as Log(msg_type, reason) does.
        /// </summary>
        public static void Log(EventLogEntryType msg_type, string reason, Exception e)
        {
            Log(msg_type, reason, e, null, DefaultFileName);
        }

        public static void Log(EventLogEntryType msg_type, string reason, Exception e, string app_name)
        {
            Log(msg_type, reason, e, app_name, DefaultFileName);
        }

        public static void Log<TException>(EventLogEntryType msg_type, string reason, ICollection<TException> exception_list) where TException : Exception
        {
            Log(msg_type, reason, exception_list, null, DefaultFileName);
        }

        public static void Log<TException>(EventLogEntryType msg_type, string reason, ICollection<TException> exception_list, string app_name) where TException : Exception
        {
            Log(msg_type, reason, exception_list, app_name, DefaultFileName);
        }

        /// <summary>
        /// Logging overload for informational info in the event log in cases where
        /// there aren't any exceptions.
        /// </summary>
        /// <param name="msg_type">EventType description for the event log.</param>
        /// <param name="reason">Description of why we are logging, heading for the event log entry.</param>
        public static void Log(
            EventLogEntryType msg_type,
            string reason)
        {
            // No app name and no exception, so Information messages reach only the debug file and
            // nothing is logged at all while DefaultFileName is null.
            Log(msg_type, reason, null, null, DefaultFileName);
        }

        /// <summary>
        /// Builds one entry: a separator, a timestamp with seven fractional second digits, the
        /// type, the reason, then, only when log_exception_info is set, each exception and its
        /// inner chain.
        /// </summary>
        public static string BuildLogMessage(
            EventLogEntryType msg_type,
            string reason,
            ICollection<Exception> exceptions,
            bool log_exception_info)
        {
            StringBuilder s = new StringBuilder();

            s.AppendFormat("------------------------------------------------------------------------------\r\n\r\n");
            s.AppendFormat("{0} : {1} : ", DateTime.Now.ToString("yyyy-MM-dd, HH:mm:ss.fffffff"), msg_type);

            // A null reason is replaced by a generic heading, worded by whether any exceptions
            // were supplied.
            if (reason != null)
            {
                s.AppendFormat("{0}\r\n", reason);
            }
            else if (exceptions != null && exceptions.Count > 0)
            {
                s.AppendFormat("Unspecified reason for exception(s).\r\n");
            }
            else
            {
                s.AppendFormat("Unspecified error.\r\n");
            }

            if (log_exception_info && exceptions != null && exceptions.Count > 0)
            {
                int excepCount = 0;
                foreach (Exception exception in exceptions)
                {
                    Exception ex = null;

                    ex = exception;
                    int level = 0;

                    // Walks InnerException links; level 0 is the outer exception and each inner
                    // one adds one, e.g. outer, inner, inner-inner print as Level 0, 1, 2.
                    while (ex != null)
                    {
                        if (level == 0)
                            s.AppendFormat("\r\nException #{0}\r\n\r\n", excepCount);

                        if (ex.StackTrace != null)
                        {
                            s.AppendFormat("(Level={0}, type=\"{1}\"):\r\n{2}\r\n\r\nStack Trace\r\n==>\r\n{3}\r\n<==\r\n", level.ToString(), ex.GetType(), ex.Message, ex.StackTrace);
                        }
                        else
                        {
                            s.AppendFormat("(Level={0}, type=\"{1}\"):\r\n{2}\r\n", level.ToString(), ex.GetType(), ex.Message);
                        }

                        if (ex.Source != null)
                        {
                            s.AppendFormat("Source={0}\r\n", ex.Source);
                        }
                        else
                        {
                            s.Append("\r\n");
                        }
                        ex = ex.InnerException;
                        level++;
                    }
                    excepCount++;
                }
            }
            return s.ToString();
        }

        public static void LogToEventLog(
            EventLogEntryType msg_type,
            string app_name,
            string msg)
        {
            try
            {
                // Creating a source needs rights the process may lack; any failure here or in the
                // write is swallowed so logging never throws to the caller.
                if (!EventLog.SourceExists(app_name))
                {
                    EventLog.CreateEventSource(app_name, "Application");
                }

                EventLog.WriteEntry(app_name, msg, msg_type);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the message without exception details, so only the heading and reason reach the
        /// event log.
        /// </summary>
        public static void LogToEventLog(
            EventLogEntryType msg_type,
            string app_name,
            string reason,
            ICollection<Exception> exceptions)
        {
            string msg = BuildLogMessage(msg_type, reason, exceptions, false);
            LogToEventLog(msg_type, app_name, msg);
        }

        public static void LogToEventLog(
            EventLogEntryType msg_type,
            string app_name,
            string reason,
            Exception exception)
        {
            // Arguing whether passing a null, or an empty list is better.  Going with a
            // list for now--but if there's a performance issue can be easily changed.
            List<Exception> exceptions = new List<Exception>(1);

            exceptions.Add(exception);

            LogToEventLog(msg_type, app_name, reason, exceptions);
        }
    } // end class ExceptionHandling
}

//
// Process local one-shot class that is self destructive when the timer fires.
// Callbacks run on a threadpool thread and have the same restriction as those of
// the System.Threading.Timer, e.g, the duration of the callback should be short,
// and to ensure no garbage is left over, if callbacks need to call out, the caller
// should make sure that the caller is not in some cross-indirection locking
// configuration.  That is, don't hold a lock while calling something that could call
// back into your class that will acquire the same lock, and therefore causing a deadlock.
//
// Timers won't be collected until after they are fired the very first time. On firing, they're
// removed from the list and they are collectable as long as callers have right-sized
// their structures so that there aren't massive counts of timers.
//
public class TimerSingleUse
{
    public Timer TimerInstance;
    public TimerCallback Callback;
    public Object CallbackObject;

    /// <summary>
    /// The timer starts at once; the returned object need not be kept because the static list holds
    /// it until it fires.
    /// </summary>
    public static TimerSingleUse CreateAndFire(TimerCallback timer_callback, Object obj, int due_time)
    {
        return new TimerSingleUse(timer_callback, obj, due_time);
    }

    // Hide the default ctor--we want to make sure timers get timed out.
    private TimerSingleUse(TimerCallback timer_callback, Object obj, int due_time)
    {
        // Zero fires as soon as the thread pool runs it; the period of -1 makes the timer fire
        // only once.
        if (due_time < 0)
            throw new ArgumentException("due_time must be greater than or equal to zero", "due_time");

        // Protect the manipulation of our static timer list with a lock.
        lock (TheTimers)
        {
            // Adding to the static list keeps both this object and its Timer reachable, so neither
            // is collected before firing.
            TheTimers.Add(this);
            Callback = timer_callback;
            CallbackObject = obj;
            // Created inside the lock so a zero due time cannot fire and try to remove this entry
            // before it is added.
            TimerInstance = new Timer(_OnTimerDue, this, due_time, -1);
        }
    }

    // Removes itself when the timer fires, then converts back our callback invocation to local context.
    private void _OnTimerDue(Object obj)
    {
        // Protect the manipulation of our static timer list with a lock.
        lock (TheTimers)
        {
            // Removal and disposal happen under the lock; the callback then runs outside it so it
            // cannot deadlock with other timer creation.
            TheTimers.Remove(this);
            TimerInstance.Dispose();
        }
        if (Callback != null)
            Callback(CallbackObject);
    }

    private static List<TimerSingleUse> TheTimers = new List<TimerSingleUse>();
}

namespace Intel.Utilities
{
    public static class GlobalTracker
    {
        /// <summary>
        /// Shared process-wide containers with no locking of their own; callers must synchronise
        /// access.
        /// </summary>
        public static Dictionary<object, object> TrackingDictionary = new Dictionary<object, object>();
        public static List<object> TrackingList = new List<object>();
    }

    // ManagedCollections.cs  BEGIN
    // These collections are derived from the SerializableDictionary example at: 
    // http://www.codeproject.com/cs/system/genericcollections.asp?df=100&forumid=186462&exp=0&select=703345
    // and implement the IXmlSerializable interface added to the base .net collections in .net 2.0
    // It implements the current maximum simplification for serializing the object Key/Value pairs.
    // It currently serializes Values using a non-xml serializer that must be able to serialize the Value in
    // place. (e.g. The Value must NOT be "object" or any other generically typed item.)
    // The type information of both the Key and the Value is serialized along with the data. It appears that
    // this is the limit of the complexity that XmlSerializer can accept and still
    // serialize in a fashion that can be re-serialized properly. This is the famous "one-level deep" limitation
    // of c# serializers--so I've worked around it to create the implementation approach.
    // It appears that the limitation may exist in the XmlSerializer: The XmlBaseReader class has a nesting
    // Depth member and when it exceeds the DefaultMaxDepth value of 128 causes an exception to be thrown.
    // The serializer creates a reader or writer passed to the objects that implement IXmlSerializable.
    #region ManagedCollections.cs
    
    /// <remarks>
    /// Serialized Dictionary class that handles general value types, classes, and structs.
    /// </remarks>
    [Serializable()]
    [XmlRoot("SerializableDictionary", Namespace = "urn:schemas-intel-com:Intel-Utilities-SerializableDictionary")]
    public class SerializableDictionary<TKey, TValue>
        : Dictionary<TKey, TValue>, IXmlSerializable, ISerializable
    {
        #region Constructors and Destructors

        public SerializableDictionary()
            : base()
        {
        }

        public SerializableDictionary(int capacity)
            : base(capacity)
        {
        }
        #endregion

        #region IXmlSerializable Members
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // Schema? WTF is that?
            return null;
        }

        /// <summary>
        /// Called for a key whose value was written as null; the base version drops that key, and
        /// the subclasses add it with a null value.
        /// </summary>
        protected virtual void _AddNull(TKey key)
        {
        }

        /// <summary>
        /// Expects the layout WriteXml produces: per pair, Key.Type, Key, Value.Type and, for
        /// non-null values only, Value.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializer StringSerializer = new XmlSerializer(typeof(string));
            // now we're reading in our deserialized data.
            bool wasEmpty = reader.IsEmptyElement;
            // Consumes the wrapper start tag; for an empty element there is no end tag to read, so
            // the method returns here.
            reader.Read();

            // handles situation where reader can't read beyond the head element (which has no children).
            if (wasEmpty)
                return;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("KeyValuePair");

                // we type the key.                
                reader.ReadStartElement("Key.Type"); // opening element <Key.Type>       
                string keyType = (string)StringSerializer.Deserialize(reader);
                // The type name comes from the stream itself, so each key can be any type that
                // Type.GetType can resolve from its assembly-qualified name.
                Type keyMasterType = Type.GetType(keyType);
                reader.ReadEndElement();
                XmlSerializer keySerializer = new XmlSerializer(keyMasterType);

                // then we read the key value.
                reader.ReadStartElement("Key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                // then the same for the value
                reader.MoveToContent();
                bool valueTypeEmpty = reader.IsEmptyElement;
                reader.ReadStartElement("Value.Type");
                // Test that there's actually an object inside the value type element
                if (!valueTypeEmpty)
                {
                    string valueType = (string)StringSerializer.Deserialize(reader);
                    // Value.Type is ended inside this branch because only a non-empty Value.Type
                    // has an end tag to consume.
                    if (valueType != null)
                    {
                        // and finally we can read the value!
                        Type valueMasterType = Type.GetType(valueType);
                        reader.ReadEndElement();
                        XmlSerializer valueSerializer = new XmlSerializer(valueMasterType);
                        reader.ReadStartElement("Value");
                        TValue value = (TValue)valueSerializer.Deserialize(reader);
                        reader.ReadEndElement();

                        this.Add(key, value);
                    }
                    else
                    {
                        // no need read to end the element - we're empty.
                        _AddNull(key);
                    }
                } 
                else
                {
                    // no need read to end the element - we're empty.
                    _AddNull(key);
                }
                
                // Closes KeyValuePair; MoveToContent skips whitespace so the loop sees the next
                // pair or the wrapper's end tag.
                reader.ReadEndElement();
                reader.MoveToContent();
            }
            // I don't know what this is actually suppose to be doing--this kinda flew by when I
            // first read this guy's CodeProject article.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer stringSerializer = new XmlSerializer(typeof(string));
            // Keys are written with their runtime type, not TKey, so a derived key type
            // round-trips through ReadXml.
            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("KeyValuePair");
                // first we serialize the type of the Key
                Type keyMasterType = key.GetType();

                writer.WriteStartElement("Key.Type");
                stringSerializer.Serialize(writer, keyMasterType.AssemblyQualifiedName);
                writer.WriteEndElement();

                // then we serialize the key itself.
                XmlSerializer keySerializer = new XmlSerializer(keyMasterType);
                writer.WriteStartElement("Key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                // and similarly the type and value for value.
                Object nullValue = base[key];
                // Tested through an object variable so the null check also works for Nullable
                // value types.
                if (nullValue != null)
                {
                    TValue tValue = base[key];
                    Type valueMasterType = tValue.GetType();
                    writer.WriteStartElement("Value.Type");
                    stringSerializer.Serialize(writer, valueMasterType.AssemblyQualifiedName);
                    writer.WriteEndElement();

                    XmlSerializer valueSerializer = new XmlSerializer(valueMasterType);
                    writer.WriteStartElement("Value");
                    valueSerializer.Serialize(writer, tValue);
                    writer.WriteEndElement();
                } 
                else
                {
                    // Type with no Value data.
                    writer.WriteStartElement("Value.Type");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads the Count, K{i}.Type, K{i}, V{i}.Type and V{i} entries written by GetObjectData,
        /// e.g. the second pair is stored as K1 and V1.
        /// </summary>
        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
        {
            int itemCount = info.GetInt32("Count");
            for (int i = 0; i < itemCount; ++i)
            {
                string id = "K" + i.ToString();
                Type currentKeyType = (Type)info.GetValue(id + ".Type", typeof(Type));
                TKey key = (TKey)info.GetValue(id, currentKeyType);
                id = "V" + i.ToString();
                Type currentValueType = (Type)info.GetValue(id + ".Type", typeof(Type));

                // implies either this dictionary is declared
                // as a class element, or the item is, infact,
                // null - we serialized no data, just the type - no need to store.
                if (currentValueType == typeof(Object))
                {
                    _AddNull(key);
                } 
                else
                {
                    TValue value = (TValue)info.GetValue(id, currentValueType);
                    Add(key, value);
                }
            }
        }

        /// <summary>
        /// This method supports a custom "Binary" serialzation for cloning using binary serialization.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            int i = 0;

            // Index i pairs each key with its value under matching K and V names.
            info.AddValue("Count", this.Keys.Count);

            foreach (TKey key in this.Keys)
            {
                Type keyType = key.GetType();
                string prefix = "K" + i.ToString();

                info.AddValue(prefix + ".Type", keyType);
                info.AddValue(prefix, key);

                prefix = "V" + i.ToString();
                    
                if (this[key] == null)
                {
                    // If this is null, we're declared in this collection as a class, or we
                    // are a null reference value type. In these cases we cannot first ask
                    // for the Type, as a null reference of these types doesn't allow that
                    // operation.
                    info.AddValue(prefix + ".Type", typeof(Object));
                    // And info.AddValue does not allow a null reference--so because the Type
                    // is actually Object and info.GetValue will use an Object as a proxy item.
                    // The subsequent deserialization needs to handle the (Type == Object) case
                    // by separately adding {key, null} to the collection.
                }
                else {
                    Type valueType = this[key].GetType();
                    info.AddValue(prefix + ".Type", valueType);
                    info.AddValue(prefix, this[key]);
                }
                i++;
            }
        }
        #endregion
    }

    // The primary reason for this class as opposed to just the single generic class, above, is that
    // the constructor here is constrained to only allow the TKey Values that are Class types.
    // The subclasses ctor invoke this base with the object reference (default(TValue)) use the
    // default ctor. This implementation uses converters, so the (Class) objects are required.

    #region Class SerializableDictionaryTValueClass

    [Serializable()]
    [XmlRoot("SerializableDictionaryTValueClass", Namespace = "urn:schemas-intel-com:Intel-Utilities-SerializableDictionaryTValueClass")]
    public class SerializableDictionaryTValueClass<TKey, TValue>
        : SerializableDictionary<TKey, TValue>, IXmlSerializable, ISerializable
        where TValue : class
    {
        #region Constructors and Destructors

        /// <summary>
        /// Restricted to reference-type values so a null value can be restored by adding
        /// default(TValue).
        /// </summary>
        public SerializableDictionaryTValueClass()
            : base()
        {
        }

        public SerializableDictionaryTValueClass(int capacity)
            : base(capacity)
        {
        }
        #endregion

        protected SerializableDictionaryTValueClass(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Keeps keys whose value was serialized as null, rather than dropping them as the base
        /// class does.
        /// </summary>
        protected override void _AddNull(TKey key)
        {
            base.Add(key, default(TValue));
        }
    }
    #endregion

    // The primary reason for this class as opposed to just the single generic class, above, is that
    // the constructor here is constrained to only allow the TKey Values that are ValueItem Null types.
    // The subclasses ctor invoke this base with the object reference (default(TValue)) use the
    // default ctor. This implementation uses converters, so the (Class) objects are required.

    #region Class SerializableDictionaryNullableValue

    [Serializable()]
    [XmlRoot("SerializableDictionaryNullableValue", Namespace = "urn:schemas-intel-com:Intel-Utilities-SerializableDictionaryNullableValue")]
    public class SerializableDictionaryNullableValue<TKey, TValue>
        : SerializableDictionary<TKey, Nullable<TValue>>, IXmlSerializable, ISerializable
        where TValue: struct
    {
        #region Constructors and Destructors

        /// <summary>
        /// Values are Nullable&lt;TValue&gt;, so a serialized null comes back as a key with no
        /// value.
        /// </summary>
        public SerializableDictionaryNullableValue()
            : base()
        {
        }

        public SerializableDictionaryNullableValue(int capacity)
            : base(capacity)
        {
        }
        #endregion

        protected SerializableDictionaryNullableValue(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void _AddNull(TKey key)
        {
            base.Add(key, default(Nullable<TValue>));
        }
    }

    #endregion
    // ManagedCollections.cs  END
    #endregion
}
