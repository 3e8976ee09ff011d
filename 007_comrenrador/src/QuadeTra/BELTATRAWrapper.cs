/*
 * Hosts a Windows Forms control, or a control obtained for another UI object from a helper type
 * loaded by reflection, inside a native parent window on its own named thread. doForm stores the
 * parent handle and starts a thread running Run. Run marshals RunnerProc to the control's thread,
 * which creates the control, reparents it with SetParent and starts a message loop whose
 * ApplicationContext is recorded by thread name. undoForm aborts the current thread and those from
 * earlier calls, and releaseThreads ends or interrupts the threads in a static list shared by all
 * instances.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading;
using System.Collections;
using System.Windows.Forms;
using System.Timers;

namespace QuadeTra
{

    public class BELTATRAWrapper {
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOW = 5;

        [DllImport("user32", EntryPoint = "SetParent")]
        private static extern int SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        [DllImport("user32", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Native parent window handle, set by doForm before the hosting thread starts and read by
        /// RunnerProc when reparenting.
        /// </summary>
        public IntPtr pParent;
        delegate void Runner();
        public System.Windows.Forms.Control theWinFormsControl;
        /// <summary>
        /// Loaded once by the static constructor; both stay null when loading fails, because its
        /// exceptions are swallowed.
        /// </summary>
        private static Assembly beltatraWPFEmbedding_Assembly = null;
        private static Type beltatraWrapperWPFHelper_Class = null;
        private Object theBELTATRAWrapperWPFHelper = null;

        static BELTATRAWrapper() {
            try {
                beltatraWPFEmbedding_Assembly = Assembly.Load("JNBWPFEmbedding, Version=7.13.0.0, Culture=neutral, PublicKeyToken=b18a44fb28aea122");
                if (beltatraWPFEmbedding_Assembly != null)
                {
                    beltatraWrapperWPFHelper_Class = beltatraWPFEmbedding_Assembly.GetType("QuadeTra.BELTATRAWrapperWPFHelper");
                }
            } catch (System.Exception) {}
        }

        /// <summary>
        /// A WinForms control is used as given; any other object goes to the helper's public
        /// constructor, and the helper's getTheWinFormsControl supplies the control to host.
        /// Without the helper type, a non-control argument throws AssemblyLoadException.
        /// </summary>
        public BELTATRAWrapper(Object c) {
            theWinFormsControl = c as System.Windows.Forms.Control;
            if (theWinFormsControl == null) {
                if (beltatraWrapperWPFHelper_Class != null) {
                    theBELTATRAWrapperWPFHelper = beltatraWrapperWPFHelper_Class.InvokeMember(
                        "", BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.Public, null, null, new Object[] { c });

                    theWinFormsControl = (System.Windows.Forms.Control)beltatraWrapperWPFHelper_Class.InvokeMember(
                        "getTheWinFormsControl", 
                        BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, theBELTATRAWrapperWPFHelper, new Object[] { });
                }
                else {
                    throw new com.renrador.obrabex.AssemblyLoadException(com.renrador.obrabex.Messages.getMessage("JNBWRAPPER_1"));
                }
            }
        }

        /// <summary>
        /// Runs on the control's thread through Invoke in Run, or directly on the hosting thread
        /// when that thread has ended.
        /// </summary>
        private void RunnerProc()
        {
            try
            {
                if (beltatraWrapperWPFHelper_Class != null && theBELTATRAWrapperWPFHelper != null)
                {
                    beltatraWrapperWPFHelper_Class.InvokeMember("RunnerProcHelper",
                        BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, theBELTATRAWrapperWPFHelper, new Object[] { });
                }
                
                lock (runNumberLock)
                {
                    ++runNumberCounter;
                }

                // The control is created and shown before its Handle goes to SetParent, so the
                // window exists when it is moved into pParent; ShowWindow and Focus then display
                // and activate it there.
                theWinFormsControl.CreateControl();
                theWinFormsControl.Show();
                // IMPORTANT stuff here
                SetParent(theWinFormsControl.Handle, this.pParent);
                ShowWindow(theWinFormsControl.Handle, SW_SHOWNORMAL);
                theWinFormsControl.Focus();
                // ABOVE IS EXTREMELY IMPORTANT

                Application.EnableVisualStyles();
                // A loop starts only if none runs on this thread. Application.Run blocks until the
                // context exits, so the Invoke in Run does not return before then. The context is
                // stored under the thread name so releaseThreads can end it.
                if (!System.Windows.Forms.Application.MessageLoop)
                {                    
                    appContext = new ApplicationContext();
                    appContext.Tag = Thread.CurrentThread.Name;
                    appContext.ThreadExit += new EventHandler(appContext_ThreadExit);
                    appContextTable[Thread.CurrentThread.Name] = appContext;
                    Application.Run(appContext);
                }
            }
            catch (ThreadAbortException te)
            {
                bool resetAbort = false;
                if (te.ExceptionState != null)
                {
                    resetAbort = (bool)te.ExceptionState;
                }
                if (!resetAbort)
                    Thread.ResetAbort();
            }
            catch (ThreadInterruptedException) {}
            catch (System.Exception)
            {
                throw;
            }
        }

        private void appContext_ThreadExit(object sender, EventArgs e)
        {
            ApplicationContext appContext = (ApplicationContext)sender;
        }

        /// <summary>
        /// Body of the thread started by doForm. The loop retries at once on
        /// InvalidOperationException or Win32Exception, stops on ObjectDisposedException, and stops
        /// after one successful pass.
        /// </summary>
        public void Run()
        {
            try
            {
                while (true) {
                    try {
                        // This thread did not create the control, so cross-thread checking is off
                        // while the handle is read, then restored.
                        bool v = Control.CheckForIllegalCrossThreadCalls;
                        Control.CheckForIllegalCrossThreadCalls = false;
                        IntPtr handle = theWinFormsControl.Handle;
                        Control.CheckForIllegalCrossThreadCalls = v;
                        try {
                            theWinFormsControl.Invoke(new Runner(RunnerProc));
                        }
                        catch (System.ComponentModel.InvalidAsynchronousStateException) {
                            v = Control.CheckForIllegalCrossThreadCalls;
                            Control.CheckForIllegalCrossThreadCalls = false;
                            RunnerProc();
                            Control.CheckForIllegalCrossThreadCalls = v;
                        }
                        break;
                    }
                    catch (ObjectDisposedException) { break; }
                    catch (InvalidOperationException) {}
                    catch (System.ComponentModel.Win32Exception) {}
                }
            }
            catch (ThreadAbortException te)
            {
                bool resetAbort = false;
                if (te.ExceptionState != null)
                {
                    resetAbort = (bool)te.ExceptionState;
                }
                if (!resetAbort)
                    Thread.ResetAbort();
            }
            catch (ThreadInterruptedException) {}
            catch (System.Exception)
            {
                throw;
            }
        }

        Queue oldThreads = new Queue();

        /// <summary>
        /// Names come from a shared counter, so the first thread is "RunThread 0", the next
        /// "RunThread 1". The caller's apartment state is copied, so a single-threaded apartment
        /// caller gives the new thread one too.
        /// </summary>
        public void doForm(Int64 pHandle) {
            pParent = new IntPtr(pHandle);
            ThreadStart ts = new ThreadStart(this.Run);
            thread = new Thread(ts);
            lock (allThreads.SyncRoot) {
                allThreads.Add(thread);
                lock (allThreadsCountLock) {
                    allThreadsCount++;
                }
            }

            lock (threadNumLock) {
                thread.Name = "RunThread " + (threadNum++);
            }

            ApartmentState apartmentState = Thread.CurrentThread.GetApartmentState();
            thread.SetApartmentState(apartmentState);
            thread.Start();
        }

        /// <summary>
        /// Older queued threads are aborted with state true, the current one with false; the
        /// finally block queues the current thread so the next call aborts it again with true.
        /// </summary>
        public void undoForm() {
            lock (oldThreads.SyncRoot) {
                 while (oldThreads.Count > 0) {
                    Thread oldThread = (Thread) oldThreads.Dequeue();
                    oldThread.Abort(true);
                 }

            }

           try {
                thread.Abort(false);
            }
            catch (ThreadAbortException te)
            {
                bool resetAbort = false;
                if (te.ExceptionState != null)
                {
                    resetAbort = (bool)te.ExceptionState;
                }
                if (!resetAbort)
                    Thread.ResetAbort();
            }
            catch (System.Threading.ThreadInterruptedException) {}
            finally {
                oldThreads.Enqueue(thread);
            }
         }

        private static ArrayList allThreads = new ArrayList();
        private Thread thread;
        private ApplicationContext appContext;
        /// <summary>
        /// Binds one context to a timer callback; ExitThread ends that message loop, letting
        /// Application.Run in RunnerProc return.
        /// </summary>
        public class MessageThreadCanceller
        {
            private ApplicationContext appContext;
            public MessageThreadCanceller(ApplicationContext context)
            {
                appContext = context;
            }

            public void cancelThread(Object source, ElapsedEventArgs e)
            {
                appContext.ExitThread();
            }
        } // end: MessageThreadCanceller

        private static Hashtable appContextTable = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// ThreadState is compared for exact equality, so a state combining flags, such as a
        /// background thread's, matches neither branch and is only dropped. Waiting threads are
        /// interrupted and aborted but stay listed.
        /// </summary>
        public void releaseThreads()
        {
            lock (allThreads.SyncRoot)
            {
                ArrayList removeIndexes = new ArrayList();
                for (int i = 0; i < allThreads.Count; i++)
                {
                    Thread th = (Thread)allThreads[i];
                    if (th != null && th.ThreadState == System.Threading.ThreadState.Running)
                    {
                        removeIndexes.Add(i);
                        ApplicationContext appContext = (ApplicationContext) appContextTable[th.Name];
                        if (appContext != null)
                        {
                            appContextTable.Remove(th.Name);
                            // AutoReset false makes the timer fire once, 7000 ms later, before the
                            // message loop is told to exit.
                            System.Timers.Timer timer = new System.Timers.Timer(7000);
                            MessageThreadCanceller cancelThread = new MessageThreadCanceller(appContext);
                            timer.Elapsed += new ElapsedEventHandler(cancelThread.cancelThread);
                            timer.AutoReset = false;
                            timer.Enabled = true;
                        }
                    }
                    else if (th != null && th.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                    {
                        th.Interrupt();
                        th.Abort(true);
                    }
                    else
                    {
                        removeIndexes.Add(i);
                    }
                }
                // Indexes were collected in ascending order; removing from the end keeps the rest
                // valid, e.g. for 0 and 2, index 2 goes first.
                for (int i = removeIndexes.Count - 1; i >= 0; i--)
                {
                    allThreads.RemoveAt((int)removeIndexes[i]);
                }
            }
        }

        private static int runNumberCounter = 0;
        private static object runNumberLock = new object();

        private static int threadNum = 0;
        private static object threadNumLock = new object();

        private void threadDump() {
            Console.WriteLine("------ threadDump -----");
            Console.WriteLine("\tallThreads count = " + allThreads.Count);
            foreach (Object o in allThreads) {
                Thread th = (Thread) o;
                Console.WriteLine("\tName = " + th.Name +" state = " + th.ThreadState);
            }
            Console.WriteLine("------------------------");
        }

        private static int allThreadsCount = 0;
        private static object allThreadsCountLock  = new object();
    }
}
