/*
 * Base for remotable objects that deliver events to each subscriber asynchronously through
 * BeginInvoke. Successive rounds of the same event token are paced by an OrderEnforcer, which
 * counts outstanding deliveries and holds a gate. _ExecuteMulticastDelegates waits at the gate,
 * starts a round, and closes the gate if any delivery is still outstanding. _HandleAsyncResult
 * completes each delivery, lowers the count, and opens the gate at zero. It also adds failing
 * subscribers to m_Removed, which later rounds skip.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;

using Intel.GenericParameters;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;
using Intel.PerfTune.Public;
using Intel.PerfTune.RemotingServer;

namespace Intel.PerfTune.RemotingServer
{
	public abstract class RemotableObjectWithEvents: MarshalByRefObject
	{
		#region MEMBERS

		/// <summary>
		/// Pending counts started but unfinished deliveries for one token. GoAhead starts
		/// signalled, so the first round does not wait.
		/// </summary>
		protected class OrderEnforcer
		{
			public int Pending = 0;
			public ManualResetEvent GoAhead = new ManualResetEvent(true);
		}

		/// <summary>
		/// Milliseconds a new round waits on the gate before forcing one pending delivery off the
		/// count.
		/// </summary>
		public int EventModerationInterval = 200;
		protected object m_Lock = new object();
		protected Utilities.SerializableDictionary<object, OrderEnforcer> m_Pending = new Utilities.SerializableDictionary<object, OrderEnforcer>();
		/// <summary>
		/// Subscribers removed after a failed delivery. The events are fields of the derived
		/// classes, so a removed subscriber stays in its event and each round passes it by.
		/// </summary>
		protected List<Delegate> m_Removed = new List<Delegate>();

		#endregion

		#region CONSTRUCTOR
		protected RemotableObjectWithEvents()
		{
		} 
		#endregion

		/// <summary>
		/// A null lease gives the object an unlimited remoting lifetime.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// The callback for each BeginInvoke; AsyncState carries the AsyncCallbackData. It frees
		/// this delivery's slot before collecting the outcome, so a slow or failing subscriber does
		/// not hold the gate shut.
		/// </summary>
		protected void _HandleAsyncResult<T1, T2, UserObjType>(IAsyncResult ar)
			where UserObjType: class
		{
			AsyncCallbackData<T1, T2, UserObjType> data = 
				(AsyncCallbackData<T1, T2, UserObjType>)ar.AsyncState;

			OrderEnforcer p;
			lock(m_Lock)
			{
				p = m_Pending[data.EventToken];
				if(p.Pending > 0)
					Interlocked.Decrement(ref p.Pending);
				if(p.Pending == 0)
					p.GoAhead.Set();
			}

			try
			{
				// A subscriber reached through a remoting proxy (a client's handler, a virtual
				// method of a generic class) has its outcome in the proxy's reply message; Mono
				// aborts in EndInvoke of such a delegate. A local subscriber has no reply message.
				IMethodReturnMessage reply = ((AsyncResult)ar).GetReplyMessage() as IMethodReturnMessage;
				if(reply == null)
					data.Delegate.EndInvoke(ar);
				else if(reply.Exception != null)
					throw reply.Exception;
			}
			catch(Exception e)
			{
				// Without a handler, any failure removes the subscriber; a handler that returns
				// false keeps it.
				bool remove_ = true;
				if(data.ExceptionHandler != null)
					remove_ = data.ExceptionHandler(data.UserObj, ar, e);
				if(remove_)
					lock(m_Lock)
					{
						Utilities.ExceptionHandling.Log(EventLogEntryType.Warning,
							string.Format(Properties.Resources.FailedToDeliverEvent, this.GetType()),
							e);
						m_Removed.Add(data.Delegate);
					}
			}
		}

		/// <summary>
		/// Returns how many subscribers had BeginInvoke succeed, and zero for a null delegate.
		/// </summary>
		protected long _ExecuteMulticastDelegates<T1, T2, UserObjType>(
			object event_token,
			MulticastDelegate multicast_delegate, T1 senderT1, 
            RemotableObjectWithEvents senderROWE, T2 value,
            AsyncCallbackData<T1, T2, UserObjType>.DelegateHandleException exception_handler,
            UserObjType exception_user_obj)
			where UserObjType: class
		{
			long num_delivered = 0;
			if(multicast_delegate == null)
				return num_delivered;

			OrderEnforcer p;

			lock (m_Pending)
			{
				if(!m_Pending.ContainsKey(event_token))
					m_Pending.Add(event_token, new OrderEnforcer());
				p = m_Pending[event_token];
			}

			// Each timeout lowers Pending by one even if that delivery has not finished. With
			// three outstanding and 200 ms, the round starts after about 600 ms at most.
			while(!p.GoAhead.WaitOne(EventModerationInterval, false))
			{
				lock(m_Lock)
				{
					if(p.Pending > 0)
						Interlocked.Decrement(ref p.Pending);
					if(p.Pending == 0)
						p.GoAhead.Set();
				}
			}

			Delegate[] delegates = null;
			try
			{
				delegates = multicast_delegate.GetInvocationList();
			}
			catch(Exception)
			{
				// Treated like having no subscribers, and logged below.
				delegates = null;
			}

			if(delegates != null)
			{
				DelegatePropertyChanged<T1, T2> evt_delegate;
				AsyncCallbackData<T1, T2, UserObjType> cb_data;
				IAsyncResult result;
				bool remove_;
				foreach(Delegate d in delegates)
				{
					// Skips subscribers removed in earlier rounds, matched by delegate equality.
					lock(m_Lock)
						if(m_Removed.Contains(d))
							continue;
					result = null;
					try
					{
						// A delegate of another type throws here and is handled like a failed
						// delivery, with a null IAsyncResult passed to the handler.
						evt_delegate = (DelegatePropertyChanged<T1, T2>)d;

						cb_data = new AsyncCallbackData<T1, T2, UserObjType>(
							event_token, 
							evt_delegate,
							senderROWE,
							senderT1,
							value,
							multicast_delegate,
							exception_handler,
							exception_user_obj);
						result = cb_data.Delegate.BeginInvoke(senderT1,
							value,
							_HandleAsyncResult<T1, T2, UserObjType>,
							cb_data);
					}
					catch(Exception e)
					{
						remove_ = true;
						if(exception_handler != null)
							remove_ = exception_handler(exception_user_obj, result, e);

						if(remove_)
							lock(m_Lock)
							{
								Utilities.ExceptionHandling.Log(EventLogEntryType.Warning,
									string.Format(Properties.Resources.FailedToDeliverEvent, this.GetType()),
									e);
								m_Removed.Add(d);
							}

						result = null;
					}
					// Only deliveries that actually started count toward Pending and the return
					// value.
					if(result != null)
					{
						Interlocked.Increment(ref p.Pending);
						num_delivered++;
					}
				}
			}
			else
				Utilities.ExceptionHandling.Log(EventLogEntryType.Information,
					string.Format("No delivery made. No subscribers for {0}.", event_token.ToString()));
			// Closes the gate only while deliveries remain, so the next round for this token waits
			// for them.
			if(p.Pending > 0)
				p.GoAhead.Reset();
			return num_delivered;
		}

		/// <summary>
		/// Carries everything the completion callback needs to finish one delivery and report its
		/// failure.
		/// </summary>
		protected class AsyncCallbackData<T1, T2, UserObjType>
			where UserObjType: class
		{
			public DelegatePropertyChanged<T1, T2> Delegate;
			public RemotableObjectWithEvents SenderAsROWE;
			public T1 SenderAsT1;
			public T2 Value;
			public object EventToken;
			public MulticastDelegate Event;
			public DelegateHandleException ExceptionHandler;
			public UserObjType UserObj;
			public delegate bool DelegateHandleException(UserObjType user_obj, IAsyncResult ar, Exception e);
			
			#region CONSTRUCTORS

			private void _Initialize(object event_token,
				DelegatePropertyChanged<T1, T2> evt_delegate, RemotableObjectWithEvents senderROWE,
				T1 senderT1, T2 value, MulticastDelegate the_event,
				DelegateHandleException exception_handler,
				UserObjType user_obj)

			{
				if(evt_delegate == null)
					throw new ArgumentNullException("evt_delegate", "Must be non-null.");
				// The user object reaches only the handler, so it is refused without one.
				if(user_obj != null && exception_handler == null)
					throw new ArgumentNullException("exception_handler", "Must be non-null if user_obj is non-null.");
				Delegate = evt_delegate;
				SenderAsT1 = senderT1;
				SenderAsROWE = senderROWE;
				Value = value;
				EventToken = event_token;
				Event = the_event;
				ExceptionHandler = exception_handler;
				UserObj = user_obj;
                
			}

			public AsyncCallbackData(object event_token,
                DelegatePropertyChanged<T1, T2> evt_delegate, RemotableObjectWithEvents senderROWE,
				T1 senderT1, T2 value, MulticastDelegate the_event,
				DelegateHandleException exception_handler,
				UserObjType user_obj)
			{
				_Initialize(event_token, evt_delegate, senderROWE, senderT1, value, the_event, 
				exception_handler,
				user_obj);

			}

			/// <summary>
			/// Having no handler, every failure removes the subscriber.
			/// </summary>
			public AsyncCallbackData(object event_token, 
				DelegatePropertyChanged<T1, T2> evt_delegate, RemotableObjectWithEvents senderROWE,
				T1 senderT1, T2 value, MulticastDelegate the_event)
			{
				_Initialize(event_token, evt_delegate, senderROWE, senderT1, value, the_event, null, default(UserObjType));
			}
			#endregion
		}
	}
}
