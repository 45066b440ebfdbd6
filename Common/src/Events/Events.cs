using System;
using System.Collections.Generic;
using System.Threading;
using Common.Defines;
using DevComponents.DotNetBar;

namespace Common.Events
{
    /// <summary>
    /// One queued unit of work. Handlers of TCEEventHandler get EventObject as sender and EventData
    /// as arguments.
    /// </summary>
    class Event
    {
        //Events
        public event EventHandler<EventArgs> TCEEventHandler;
        public event ErrorHandlerDelegate EventError;
        int eventID;
        object evtObj;
        EventArgs evtData;

        //Properties
        public int EventID
        {
            get { return eventID; }
            set { eventID = value; }
        }
        public object EventObject
        {
            get { return evtObj; }
            set { evtObj = value; }
        }
        public EventArgs EventData
        {
            get { return evtData; }
            set { evtData = value; }
        }

        /// <summary>
        /// Runs on its own worker thread, so handlers that touch Windows Forms controls must
        /// marshal back to the UI thread. A handler exception goes to EventError and is dropped
        /// when nothing subscribes, so it never ends the thread.
        /// </summary>
        public void Run()
        {
            try
            {
                //invoke the event
                if (TCEEventHandler != null)
                    TCEEventHandler(EventObject, EventData);

            }
            catch (Exception err)
            {
                if (EventError != null)
                    EventError(err);
            }
        }
    }

    /// <summary>
    /// Queue drained by one dispatcher thread, which starts a fresh thread for each event. Events
    /// can therefore run concurrently and finish out of order.
    /// </summary>
    class EventPool : IDisposable
    {
        Queue<Event> evtQueue = new Queue<Event>();

        Thread threadEvtPool;
        Thread threadEvt;

        // flag to terminate all threads 
        bool bTerminated = false;

        //private properties
 
        private Queue<Event> EventQueue { get { return evtQueue; } }

        private Thread EventPoolThread { get { return threadEvtPool; } set { threadEvtPool = value; } }
        private Thread EventThread { get { return threadEvt; } set { threadEvt = value; } }

        //private events implementation for Queue
        private EventWaitHandle _hQueueFlush = new EventWaitHandle(false, EventResetMode.AutoReset);
        private EventWaitHandle FlushQueue { get { return _hQueueFlush; } set { _hQueueFlush = value; } }

        //Object for synchronization 
        private Mutex _Sync = new Mutex();
        private Mutex SyncAccess { get { return _Sync; } }

        private bool Terminated
        {
            set { bTerminated = value; }
            get { return bTerminated; }
        }

        //public methods
        // Activate the Event Thread
        public void Activate()
        {
            // Each call starts another dispatcher thread, so call this once per pool.
            try
            {
                EventPoolThread = new Thread(new ThreadStart(this.Run));
                EventPoolThread.Start();
            }
            catch (Exception err)
            {
                MessageBoxEx.Show(err.Message);
            }
        }

        // add the Event
        public void Enqueue(Event evt)
        {
            // request exclusive access to synchronized object
            SyncAccess.WaitOne();

            // add object
            EventQueue.Enqueue(evt);

            // release object
            SyncAccess.ReleaseMutex();

            // signal thread to run
            FlushQueue.Set();
        }

        // stop the threads and terminate events thread
        public void Stop()
        {

            // Abort raises ThreadAbortException in the target thread. EventThread holds only the
            // most recently started event thread, so earlier event threads are not reached here.
            if (EventPoolThread != null)
                EventPoolThread.Abort();

            if (EventThread != null)
                EventThread.Abort();

            // set terminate flag
            Terminated = true;
        }

        // have to release the resources
        public void Dispose()
        {
            Stop();
            EventQueue.Clear();
        }


        //Private methods 

       //to Dequeue Event from the Queue     
        private Event Dequeue()
        {
            // Queue<T> is not thread-safe, so removals share the mutex that Enqueue takes. A Mutex
            // must be released by the thread that acquired it, which holds because both steps
            // happen in this one call.
            Event evt;
            // request exclusive access to synchronized object
            SyncAccess.WaitOne();

            // remove object
            evt = EventQueue.Count > 0 ? EventQueue.Dequeue() : null;

            // release object
            SyncAccess.ReleaseMutex();

            return evt;

        }

    
        private void Run()
        {

            Event evt = null;
            // Terminated is checked only after a wake-up. A dispatcher blocked in WaitOne is ended
            // by the Abort in Stop, not by this flag.
            while (!Terminated)
            {
                // wait until something is added to the queue
                FlushQueue.WaitOne();

                while ((evt = Dequeue()) != null)
                {

                    //Create a thread to run the Event object
                    EventThread = new Thread(new ThreadStart(evt.Run));

                    // start the thread
                    EventThread.Start();

                }

            }
        }

    }
}
