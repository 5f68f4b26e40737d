using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using System.Runtime.Remoting.Lifetime;
using System.Security.Cryptography;

namespace Intel.Utilities
{
    public class RemotedObjectScavenger:IDisposable
    {
        /// <summary>
        /// Weak references let registered objects be collected while still listed; dead entries are
        /// purged on each timer tick.
        /// </summary>
        List<WeakReference> m_Objects=new List<WeakReference> ();

        System.Timers.Timer m_Timer = new System.Timers.Timer();
        public delegate void DelegateOnScavenged(RemotedObjectScavenger sender, MarshalByRefObject scavenged);

        /// <summary>
        /// OnScavenged is fired once for the .NET MarshalByRefObject object only when one
        /// of these objects is scavenged.
        /// </summary>
        public event DelegateOnScavenged OnScavenged
        {
            // Synchronized accessors lock this instance, guarding the delegate field against
            // concurrent add and remove.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { d += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { d -= value; }
        }
        DelegateOnScavenged d; // Required for multi-cast events
        /// <summary>
        /// The System.Timers.Timer repeats by default, so scavenging runs every interval until
        /// Dispose.
        /// </summary>
        public RemotedObjectScavenger(float polling_interval_ms)
        {
            m_Timer.Interval =polling_interval_ms;
            m_Timer.Elapsed += new ElapsedEventHandler(_HandleTimerElapsed);
            m_Timer.Start();
        }


        public void RegisterObject(MarshalByRefObject mbr)
        {
            lock (m_Objects) { m_Objects.Add(new WeakReference(mbr)); }
        }

        // We may not disable the MarshalByRefObject because the lease monitor may be making
        // final calls on those objects that have expired leases.
        // On the next time around the timer event, we'll check for those that are still around
        // and are weak and expired--that's a second strike and we're deleting the node. There
        // really isn't anything to be done about it in a .NET Framework application--the best
        // that we can do is not have a memory leak. In the case of the GC trying to collect an
        // AppDomain under certain conditions, the GC will actually block on this timer code completion.
        void _HandleTimerElapsed(Object sender, ElapsedEventArgs args)
        {
            List<WeakReference> marked_for_deletion = new List<WeakReference>();
            lock (m_Objects)
            {
                foreach (WeakReference wr in m_Objects)
                {
                    // IsAlive can change right after this check, so Target is read and null-tested
                    // again below.
                    if (wr.IsAlive)
                    {
                        MarshalByRefObject mbr = (MarshalByRefObject)wr.Target;
                        if (mbr != null)
                        {
                            ILease lease = (ILease)mbr.GetLifetimeService();
                            if (lease != null)
                            {
                                // Only one expired object is handled per tick: the break leaves
                                // the loop, so later entries wait for the next tick.
                                if (lease.CurrentState == LeaseState.Expired)
                                {
                                    marked_for_deletion.Add(wr);

                                    //
                                    // A well-behaved object will implement IDisposable.
                                    //

                                    IDisposable d = mbr as IDisposable;
                                    if (d != null)
                                        d.Dispose();
                                    break;
                                }

                                // Not expired, or no lifetime service therefore not expired either! We cannot scavenge the object.
                            }
                            // The target is null, you should never get this to happen, but if you do, we may as well consider
                            // the dead node to be scavenged too so that you don'have infinite orphans that cannot ever be collected.
                        }
                        else
                        {
                            // Just delete the zombie--it isn't anything to us in the future.
                            marked_for_deletion.Add(wr);
                        }
                    }
                    else // Deleted but we haven't seen it yet.
                    {
                        marked_for_deletion.Add(wr);
                    }
                }
                // The killing loop--remove the dereferenced items.
                foreach (WeakReference wr in marked_for_deletion)
                    m_Objects.Remove(wr);
            } // lock (m_Objects ...
            // Subscribers are called outside the lock so a handler can register objects without
            // deadlocking.
            foreach (WeakReference wr in marked_for_deletion)
            {
                MarshalByRefObject mbr = (MarshalByRefObject)wr.Target;
                // Entries dropped because their target was collected have a null target and raise
                // no event.
                if (mbr != null && d!=null)
                {
                    d(this, mbr); // Subscriber has to deal with the now null mbr.
                }

            }
        }
        public void Dispose()
        {
            // Unhooking the handler stops new ticks, but a tick already running can overlap this
            // cleanup; the list lock serialises them.
            m_Timer.Stop();
            m_Timer.Elapsed -= new ElapsedEventHandler(_HandleTimerElapsed);
            // Final cleanup. The registered object's whose leases have expired, we'll nuke, the implication
            // there being the so is, of course, also implying that those that haven't expired are allowed to live.
            lock (m_Objects)
            {
                foreach (WeakReference wr in m_Objects)
                {
                    if (wr.IsAlive)
                    {
                        MarshalByRefObject mbr = (MarshalByRefObject)wr.Target;
                        if (mbr != null)
                        {
                            ILease lease = (ILease)mbr.GetLifetimeService();
                            // Only expired objects are disposed; live ones are simply forgotten
                            // when the list is cleared.
                            if (lease != null && lease.CurrentState == LeaseState.Expired)
                            {
                                //
                                // A well-behaved object will implement IDisposable.
                                //
                                IDisposable d = mbr as IDisposable;
                                if (d != null)
                                    d.Dispose();
                            }
                        }
                    }
                }
                // Kill the remaining references because it will be pointless to lock() the list on a dying object.
                m_Objects.Clear();
            } // lock (m_Objects ...
        }
    }
}
