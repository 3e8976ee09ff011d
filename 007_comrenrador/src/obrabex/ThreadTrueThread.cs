/*
 * Owns one background thread that executes ThreadTrueCallObject requests by reflection and hands
 * control back to the requester. doCall publishes a request under callObjectLock and pulses the
 * worker, then waits on returnObjectLock until didntReturn turns false. ThreadTrueProc waits for a
 * non-null theCallObject and performs the action its code selects. It writes results or the caught
 * exception into that same object, then clears theCallObject, sets didntReturn false and pulses
 * the caller. The loop ends when interrupt raises ThreadInterruptedException, which is caught and
 * ignored.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;

using System.Diagnostics.CodeAnalysis;

namespace com.renrador.obrabex 
{
    internal class ThreadTrueThread
    {
        private Thread theThread;
        /// <summary>
        /// The pending request: set by doCall and cleared by the worker after it finishes, with
        /// null meaning no work.
        /// </summary>
        private ThreadTrueCallObject theCallObject = null;
        private object callObjectLock = new Object();
        private object returnObjectLock = new Object();
        /// <summary>
        /// Completion flag guarded by returnObjectLock. The worker sets it false when a request is
        /// done, and doCall sets it back to true afterwards. Because doCall waits on the flag
        /// rather than on the pulse alone, a completion pulsed before doCall reaches Wait is not
        /// lost.
        /// </summary>
        private Boolean didntReturn = true;

        public ThreadTrueThread(){
            theThread = new Thread(new ThreadStart(ThreadTrueProc));
            // As a background thread the worker does not keep the process alive while it sits
            // blocked waiting for requests.
            theThread.IsBackground = true;
            theThread.Name = "threadTrueThread";
        }

        public void start()
        {
            theThread.Start();
        }

        /// <summary>
        /// Interrupting the worker while it is blocked raises ThreadInterruptedException in
        /// ThreadTrueProc, which ends its loop.
        /// </summary>
        public void interrupt()
        {
            theThread.Interrupt();
        }

        public void ThreadTrueProc() {
            try 
            {
                while(true)
                {
                    lock(callObjectLock)
                    {
                        // Testing the field before waiting means a request published before the
                        // worker first reached Wait is still picked up.
                        while (theCallObject == null)
                            Monitor.Wait(callObjectLock);

                        try 
                        {
							// The worker keeps callObjectLock for the whole action, so a doCall
							// from another thread blocks on that lock until the action has
							// finished.
							switch(theCallObject.action){
							case ThreadTrueConstants.TT_INVOKE:
								Type theType = theCallObject.theType;
								Object target = theCallObject.target;
								// A set theType means a lookup by memberName; otherwise theMember
								// must be a MethodInfo. On either path a null target selects the
								// static call.
								if (theType != null)
								{
									if (target != null)
										theCallObject.objValue = theType.InvokeMember(theCallObject.memberName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, target, theCallObject.args);
									else
										theCallObject.objValue = theType.InvokeMember(theCallObject.memberName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, null, theCallObject.args);
								}
								else if (target != null)
								{
                                    MethodInfo mi = (MethodInfo) theCallObject.theMember;
									theCallObject.objValue = mi.Invoke(target, theCallObject.args);
								}
								else
								{
                                    MethodInfo mi = (MethodInfo) theCallObject.theMember;
									theCallObject.objValue = mi.Invoke(null, theCallObject.args);
								}
								break;
							case ThreadTrueConstants.TT_CONSTRUCT:
								theType = theCallObject.theType;
            					theCallObject.objValue = theType.InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, null, theCallObject.args);
								break;
							// Each typed getter unboxes with an exact cast; a field of a different
							// type throws InvalidCastException, which the general catch below
							// stores in exception.
							case ThreadTrueConstants.TT_GETBOOL:
                                FieldInfo fi = (FieldInfo)theCallObject.theMember;
                                theCallObject.boolValue = (Boolean)fi.GetValue(theCallObject.target);
								break;
							case ThreadTrueConstants.TT_GETBYTE:
                                fi = (FieldInfo)theCallObject.theMember;
                                theCallObject.byteValue = (SByte)fi.GetValue(theCallObject.target);
								break;
							case ThreadTrueConstants.TT_GETCHAR:
                                fi = (FieldInfo)theCallObject.theMember;
                                theCallObject.charValue = (Char)fi.GetValue(theCallObject.target);
								break;
							case ThreadTrueConstants.TT_GETSHORT:
                                fi = (FieldInfo)theCallObject.theMember;
                                theCallObject.shortValue = (Int16)fi.GetValue(theCallObject.target);
								break;
							case ThreadTrueConstants.TT_GETINT:
                                fi = (FieldInfo)theCallObject.theMember;
                                theCallObject.intValue = (Int32)fi.GetValue(theCallObject.target);
								break;
							case ThreadTrueConstants.TT_GETLONG:
                                fi = (FieldInfo)theCallObject.theMember;
                                theCallObject.longValue = (Int64)fi.GetValue(theCallObject.target);
								break;
							case ThreadTrueConstants.TT_GETFLOAT:
                                fi = (FieldInfo)theCallObject.theMember;
                                theCallObject.floatValue = (Single)fi.GetValue(theCallObject.target);
								break;
							case ThreadTrueConstants.TT_GETDOUBLE:
                                fi = (FieldInfo)theCallObject.theMember;
                                theCallObject.doubleValue = (Double)fi.GetValue(theCallObject.target);
								break;
							case ThreadTrueConstants.TT_GETOBJECT:
                                fi = (FieldInfo)theCallObject.theMember;
                                theCallObject.objValue = fi.GetValue(theCallObject.target);
								break;
							case ThreadTrueConstants.TT_SETFIELD:
                                fi = (FieldInfo)theCallObject.theMember;
                                fi.SetValue(theCallObject.target, theCallObject.objValue);
								break;
							case ThreadTrueConstants.TT_GETPROPERTY:
								theType = theCallObject.theType;
							    if (theCallObject.target != null)
                                    theCallObject.objValue = theType.InvokeMember(theCallObject.memberName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, theCallObject.target, theCallObject.args);
								else
                                    theCallObject.objValue = theType.InvokeMember(theCallObject.memberName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, null, theCallObject.args);
								break;
							case ThreadTrueConstants.TT_SETPROPERTY:
								theType = theCallObject.theType;
							    if (theCallObject.target != null)
                                    theCallObject.objValue = theType.InvokeMember(theCallObject.memberName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty, null, theCallObject.target, theCallObject.args);
								else
                            		theCallObject.objValue = theType.InvokeMember(theCallObject.memberName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty, null, null, theCallObject.args);
								break;
							// Accessors are fetched with nonPublic true, so events whose add or
							// remove methods are not public can still be reached.
							case ThreadTrueConstants.TT_ADDEVENT:
								EventInfo ei = (EventInfo)(theCallObject.theMember);
								MethodInfo meth = ei.GetAddMethod(true);
                                meth.Invoke(theCallObject.target, new object[] { theCallObject.objValue });
								break;
							case ThreadTrueConstants.TT_REMOVEEVENT:
								ei = (EventInfo)(theCallObject.theMember);
								meth = ei.GetRemoveMethod(true);
                                meth.Invoke(theCallObject.target, new object[] { theCallObject.objValue });
								break;
							// An unknown action code ends up in exception through the general
							// catch and is rethrown to the caller, while the worker keeps running.
							default:
								throw new ArgumentException ("invalid thread-true action requested");
							}
                        } 
                        catch (System.Reflection.TargetInvocationException e)
                        {
                            // Reflection wraps an exception thrown inside the invoked member in
                            // TargetInvocationException; keeping it in its own field lets the
                            // caller tell it apart from binding or cast failures.
                            theCallObject.taException = e;
                        }
                        catch (Exception e) 
                        {
                            // let's put it on our thread true object
                            theCallObject.exception = e;
                        }
                    }

                    // This block runs after callObjectLock is released, so the waiting caller is
                    // woken only after every result and exception field has been written.
                    lock(returnObjectLock)
                    {
                        // Clearing the request before the next loop iteration stops the worker
                        // from running the same call object twice.
                        theCallObject = null;
                        didntReturn = false;
                        Monitor.Pulse(returnObjectLock);
                    }
                } // end while
            } // try
            catch (ThreadInterruptedException)
            {
            }
        }

        /// <summary>
        /// Blocks the calling thread until the worker has finished ttco; all outputs are read from
        /// ttco afterwards.
        /// </summary>
        public void doCall(ThreadTrueCallObject ttco) 
        {
            lock(callObjectLock)
            {
                theCallObject = ttco;
                Monitor.Pulse(callObjectLock);

            }

            lock(returnObjectLock)
            {
                while (didntReturn)
                    Monitor.Wait(returnObjectLock);

                // Resetting the flag under the same lock makes the next doCall wait for its own
                // completion instead of seeing this one.
                didntReturn = true;
            }
        }

    }
}
