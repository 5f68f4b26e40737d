/*
 * Wraps a set of underlying parameter objects for remote clients and keeps a two-way map between
 * each underlying object and its wrapper. The _Get helpers turn underlying objects and collections
 * into their wrappers after checking input permission. Each instance is recorded under its
 * RemotingClient in a static table guarded by TheLock. A one-shot timer started by the constructor
 * renews client leases, disposes the wrappers of clients whose lease access throws, and rearms
 * itself while any client remains. Scavenged instances are disposed through a static handler that
 * is subscribed once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using System.Runtime.Remoting.Lifetime;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;
using Intel.GenericParameters.Input;
using Intel.Utilities;

namespace Intel.PerfTune.RemotingServer
{
	internal abstract class BaseMultiObjectWrapper: RemotableObjectWithEvents, 
        IManualTuneReaderProperty, IDisposable
	{
		#region STATICS

		/// <summary>
		/// Interval in milliseconds (60 * 1000, one minute). It is read only when the timer is
		/// first created, and cleanup also renews leases by this interval.
		/// </summary>
		public static float TheTimeout = 60 * 1000;

		protected static object TheLock = new object();
		/// <summary>
		/// Each wrapper built for a client is appended to that client's list, and
		/// CleanupWrapperObjects disposes and removes the whole list at once.
		/// </summary>
		protected static Dictionary<RemotingClient, List<IDisposable>> TheRemotingClientToWrappers = 
			new Dictionary<RemotingClient, List<IDisposable>>();
		protected static System.Timers.Timer TheDisposerTimer = null;

		/// <summary>
		/// Only ever grows and supplies InstanceNumber, so the first instance gets 1;
		/// TheInstanceCount instead rises in the constructor and falls in Dispose.
		/// </summary>
		private static long TheInstancesCreated = 0;
		private static long TheInstanceCount = 0;

		private static bool Subscribed = false;

		public static long GetInstanceCount()
		{
			return Interlocked.Read(ref TheInstanceCount);
		}

		#endregion

		#region MEMBERS
		protected bool m_InputSupported;
		/// <summary>
		/// Dispose sets this to null, and that null marks the instance as disposed.
		/// </summary>
		protected List<IDisposable> m_DisposableWrappers = new List<IDisposable>();
		/// <summary>
		/// _Wrap adds each pair to both maps or to neither, so a lookup from either side finds its
		/// counterpart.
		/// </summary>
		protected Dictionary<object, object> m_WrapperToUnderlying = new Dictionary<object, object>();
		protected Dictionary<object, object> m_UnderlyingToWrapper = new Dictionary<object, object>();
		protected float? m_RemotingTimeout = null;

		protected RemotingClient m_ClientObject;
		public readonly long InstanceNumber;
		#endregion

		#region INTERNAL

		#region UNWRAPPING HELPERS
		/// <summary>
		/// Tries the direct map first. On a miss it recurses depth-first into any keys that are
		/// themselves multi-wrappers and returns the first non-null match, or null.
		/// </summary>
		protected object TraverseGetUnderlying(object key)
		{
			object underlying = null;
			if(!this.m_WrapperToUnderlying.TryGetValue(key, out underlying))
			{
				BaseMultiObjectWrapper multi_wrapper;

				foreach(object o in this.m_WrapperToUnderlying.Keys)
				{
					multi_wrapper = o as BaseMultiObjectWrapper;
					if(multi_wrapper != null)
					{
						underlying = multi_wrapper.TraverseGetUnderlying(key);
						if(underlying != null)
							break;
					}
				}
			}
			return underlying;
		}
		#endregion

		#region WRAPPING HELPERS
		/// <summary>
		/// Adds the pair only when neither side is mapped yet, so wrapping the same underlying
		/// twice keeps the first wrapper. Disposable wrappers are recorded for Dispose.
		/// </summary>
		protected void _Wrap<T>(T underlying, T wrapper) where T: class
		{
			IDisposable disposable_wrapper = wrapper as IDisposable;
			if(!m_WrapperToUnderlying.ContainsKey(wrapper) &&
				!m_UnderlyingToWrapper.ContainsKey(underlying))
			{
				m_WrapperToUnderlying.Add(wrapper, underlying);
				m_UnderlyingToWrapper.Add(underlying, wrapper);
				if(disposable_wrapper != null)
					m_DisposableWrappers.Add(disposable_wrapper);
			}
		}

		/// <summary>
		/// With input support the parameter must also be an IParameterInput&lt;DT&gt;, or the cast
		/// throws InvalidCastException. Without it, a meter reader gets the meter wrapper and
		/// anything else the plain reader wrapper. Null parameters are skipped.
		/// </summary>
		protected void _Wrap<IT, DT>(IT parameter, bool input_supported)
			where IT: IParameterReader<DT>
			where DT: IComparable
		{
			if(parameter != null)
			{
				if(input_supported)
					_Wrap(
						(IParameterInput<DT>)parameter,
						new ParameterWrapper<DT>((IParameterInput<DT>)parameter));
				else
				{
					IMeterReader<DT> as_meter = parameter as IMeterReader<DT>;
					if(as_meter != null)
						_Wrap(
							as_meter,
							new ParameterWrapper<DT>(as_meter));
					else
						_Wrap(
							(IParameterReader<DT>)parameter,
							new ParameterWrapper<DT>(parameter));
				}
			}

		}

		/// <summary>
		/// Only the values are wrapped; the keys are not mapped.
		/// </summary>
		protected void _Wrap<KT, IT, DT>(IDictionary<KT, IT> src, bool input_supported)
			where IT: IParameterReader<DT>
			where DT: IComparable
		{
			foreach(KT key in src.Keys)
			{
				_Wrap<IT, DT>(src[key], input_supported);
			}
		}

		/// <summary>
		/// Blocks only input-requiring calls on an instance built without input support; overrides
		/// may add checks.
		/// </summary>
		protected virtual void _GeneralPreconditionTests(bool with_input_support)
		{
			if(with_input_support &&
				m_InputSupported == false)
				throw new Exception("Caller does not have access to call this method or property.");
		}

		protected T _GetWrapper<T>(bool supports_input, object underlying)
			where T: class
		{
			_GeneralPreconditionTests(supports_input);
			if(underlying == null)
				return default(T);
            // Throws KeyNotFoundException if this underlying was never wrapped.
            return (T)m_UnderlyingToWrapper[underlying];
		}

		/// <summary>
		/// Returns this object in place of a non-null interface, so callers reach it through the
		/// wrapper.
		/// </summary>
		protected BaseMultiObjectWrapper _GetThis<T>(bool supports_input, object the_interface)
			where T: class
		{
			_GeneralPreconditionTests(supports_input);
			if(the_interface == null)
				return null;
			return this;
		}

		protected List<T> _GetList<T>(bool supports_input, ICollection<T> underlying_collection)
		{
			_GeneralPreconditionTests(supports_input);
			List<T> newList = new List<T>(underlying_collection.Count);
			// Keeps the source order, and each element must already be mapped or a
			// KeyNotFoundException ends the call.
			foreach(T param in underlying_collection)
				newList.Add((T)m_UnderlyingToWrapper[param]);
			return newList;
		}

		protected Dictionary<KT, VT> _GetDictionary<KT, VT>(bool supports_input, IDictionary<KT, VT>underlying_src)
		{
			_GeneralPreconditionTests(supports_input);
			Dictionary<KT, VT> new_dictionary = new Dictionary<KT, VT>(underlying_src.Count);
			foreach(KT key in underlying_src.Keys)
			{
				new_dictionary.Add(key, (VT)m_UnderlyingToWrapper[underlying_src[key]]);
			}
			return new_dictionary;
		}

		protected Dictionary<KT, VT> _GetDictionaryWrapperKeys<KT, VT>(bool supports_input, IDictionary<KT, VT>underlying_src)
		{
			_GeneralPreconditionTests(supports_input);
			Dictionary<KT, VT> new_dictionary = new Dictionary<KT, VT>(underlying_src.Count);
			foreach(KT key in underlying_src.Keys)
			{
				// Translates both the keys and the values, so both must have been wrapped.
				new_dictionary.Add((KT)m_UnderlyingToWrapper[key], (VT)m_UnderlyingToWrapper[underlying_src[key]]);
			}
			return new_dictionary;
		}
		#endregion
		#endregion

		#region PUBLIC INTERFACE
		/// <summary>
		/// A second call returns early and does not decrement the count again. Cleanup can call
		/// this again for wrappers still listed under their client.
		/// </summary>
		public virtual void Dispose()
		{
			lock(m_Lock)
			{
				if(m_DisposableWrappers == null)
					return;
				foreach(IDisposable disposable in m_DisposableWrappers)
				{
					disposable.Dispose();
				}
				m_DisposableWrappers.Clear();
				m_DisposableWrappers = null;
				Interlocked.Decrement(ref TheInstanceCount);

			}
		}
		#endregion

		/// <summary>
		/// Throws on a null client. The first lock registers the instance and the scavenger
		/// handler; the second records the client and starts the timer if it is idle.
		/// </summary>
		protected BaseMultiObjectWrapper(
			bool input_supported,
			RemotingClient client_object)
		{
			if(client_object == null)
				throw new ArgumentNullException("client_object", "client_object must be non-null");
			
			lock(TheLock)
			{
				if(!Subscribed)
				{
					PerfTuneRemotingServer.TheObjectScavenger.OnScavenged +=
						TheObjectScavenger_OnScavenged;
					Subscribed = true;
				}
				Interlocked.Increment(ref TheInstanceCount);
				this.InstanceNumber = Interlocked.Increment(ref TheInstancesCreated);

				PerfTuneRemotingServer.TheObjectScavenger.RegisterObject(this);
			}

			m_InputSupported = input_supported;
			m_ClientObject = client_object;
			lock(TheLock)
			{
				if(TheDisposerTimer == null)
				{
					TheDisposerTimer = new System.Timers.Timer(TheTimeout);
					// Fires only once; _TheDisposerTimer_Elapsed decides whether to run it again.
					TheDisposerTimer.AutoReset = false;
					TheDisposerTimer.Elapsed += _TheDisposerTimer_Elapsed;
				}

				if(!TheRemotingClientToWrappers.ContainsKey(client_object))
					TheRemotingClientToWrappers.Add(client_object, new List<IDisposable>());
				TheRemotingClientToWrappers[client_object].Add(this);
				if(!TheDisposerTimer.Enabled)
					TheDisposerTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Being static, this one subscription serves every instance. Scavenged objects of other
		/// types are ignored.
		/// </summary>
		private static void TheObjectScavenger_OnScavenged(RemotedObjectScavenger sender, MarshalByRefObject scavenged)
		{
			BaseMultiObjectWrapper scavenged_
				= scavenged as BaseMultiObjectWrapper;

			if(scavenged_ != null)
			{
				ExceptionHandling.Log(
					EventLogEntryType.Information,
					string.Format("BaseMultiObjectWrapper #{0} scavenged.", scavenged_.InstanceNumber));
				scavenged_.Dispose();
			}
		}

		/// <summary>
		/// Renews each client's lease by the timer interval. A client counts as good when
		/// ClientObject is non-null and the calls succeed, and as bad when they throw. A client
		/// with a null ClientObject is neither. Removed clients have their wrappers disposed one by
		/// one (each failure is logged), their entry dropped, and are marked disconnected.
		/// </summary>
		public static List<RemotingClient> CleanupWrapperObjects()
		{
			List<RemotingClient> removed_clients = new List<RemotingClient>();
			try
			{
				lock(TheLock)
				{
					ILease lease;
					List<RemotingClient> bad_keys = new List<RemotingClient>();
					int good_key_counter_for_sanity_check = 0;
					foreach(RemotingClient key in TheRemotingClientToWrappers.Keys)
					{
						lease = null;
						try
						{
							if(key.ClientObject != null)
							{
								lease = (ILease)key.ClientObject.GetLifetimeService();
								if(lease != null)
									lease.Renew(TimeSpan.FromMilliseconds(TheDisposerTimer.Interval));
								good_key_counter_for_sanity_check++;
							}
						}
						catch
						{
							bad_keys.Add(key);
						}
					}
					removed_clients = new List<RemotingClient>(TheRemotingClientToWrappers.Count);

					// With no good client, every client is removed. Example: one client throws and
					// two have null ClientObject, so the counter stays 0 and all three are
					// removed.
					if(good_key_counter_for_sanity_check <= 0)
						removed_clients.AddRange(TheRemotingClientToWrappers.Keys);
					else
						removed_clients.AddRange(bad_keys);


					List<IDisposable> wrapper_list;
					foreach(RemotingClient client_key in removed_clients)
					{
						wrapper_list = TheRemotingClientToWrappers[client_key];
						foreach(IDisposable disposable in wrapper_list)
						{
							try
							{
								disposable.Dispose();
							}
							catch(Exception e)
							{
								ExceptionHandling.Log(EventLogEntryType.Error,
									string.Format("BaseMultiObjectWrapper.CleanupWrapperObjects(Failed to dispose object for client #{0}.)", client_key.ClientNumber),
									e);
							}
						}
						wrapper_list.Clear();
						TheRemotingClientToWrappers.Remove(client_key);
						client_key.SetAsDisconnected();
					}
				}
			}
			catch(Exception e)
			{
				ExceptionHandling.Log(EventLogEntryType.Information,
					"BaseMultiObjectWrapper.CleanupWrapperObjects:UNCAUGHT ERROR",
					e);
			}
			// Empty if an error occurs before the list is rebuilt; partly filled if an error
			// occurs during disposal.
			return removed_clients;
		}

		/// <summary>
		/// The nested lock in CleanupWrapperObjects is taken again on the same thread, which
		/// Monitor allows.
		/// </summary>
		private static void _TheDisposerTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			lock(TheLock)
			{
				List<RemotingClient> removed_clients;
				try
				{
					removed_clients = CleanupWrapperObjects();
					PerfTuneRemotingServer.FireNumberClientsChanged(null, removed_clients.AsReadOnly());
				}
				finally
				{
					// Rearms the timer only while clients remain, even after a failure. Once the
					// table empties, the timer stays off until a constructor enables it again.
					TheDisposerTimer.Enabled = TheRemotingClientToWrappers.Count > 0;
				}
			}
		}

		/// <summary>
		/// Returns a snapshot holding only the wrappers that implement IParameterReader, in the
		/// map's enumeration order.
		/// </summary>
		public ReadOnlyCollection<IParameterReader> GetParameters()
		{
			List<IParameterReader> new_list = new List<IParameterReader>(m_UnderlyingToWrapper.Count);
			IParameterReader param;
			foreach(object value in m_UnderlyingToWrapper.Values)
			{
				param = value as IParameterReader;
				if(param != null)
					new_list.Add(param);
			}
			return new_list.AsReadOnly();
		}
	}
}
