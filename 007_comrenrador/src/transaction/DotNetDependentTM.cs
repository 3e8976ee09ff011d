using System;
using System.Diagnostics;
using System.Threading;
using System.Transactions;  //VERY IMPORTANT: .NET dependent transaction support

using com.renrador.obrabex;
using com.renrador.solmeno;

namespace com.renrador.transaction
{
	/// <summary>
	/// This is the central object for all transaction-aware activity where
	/// the initiation of a distributed transaction originates in .NET first.  This
	/// class should not be used by clients. It is higly interconnected with the
	/// DependentResourceManager class, it's local RM.
	/// </summary>
	public class DotNetDependentTM
	{
		private string javaSideThreadID;
		private CommittableTransaction myTransaction;
		private bool isOnePhase = false;
		private System.Transactions.Transaction oldCurrentTransaction;

		private TransactionStatus dotNetStatus = TransactionStatus.Active;
		private String jtaStatus;

		private TransactionCompletedEventHandler transactionCompletedHandler;

		public static TraceSwitch traceSwitch = new TraceSwitch("transTrace", "transaction tracing");

		private int timeoutInSeconds;
		// this is raised when the JTA side is in the "doRollback" method
		private bool isJTARollbackInProgess = false;
		// this is raised when .NET rollback has been invoked
		private bool isDotNetRollbackInProgress = false;
        private bool jtaTransactionCompleted = false;
        private bool dotNetTransactionCompleted = false;
        private readonly object completionLock = new object();

		private ManualResetEvent blockDotNetPrepare;
		private ManualResetEvent blockJTAPrepare;

		/// <summary>
		/// This is c created after the JTA side has been prepared. When
		/// this happens, the JTA TM creates a DotNetDependentTM object on the .NET side. 
		/// </summary>
		/// <param name="threadID">the originating thread (JTA side) that care started all this</param>
		public DotNetDependentTM(string threadID, int timeoutInSeconds)
		{
			javaSideThreadID = threadID;
			this.timeoutInSeconds = timeoutInSeconds;
			// The timeout is fixed here; a later setDotNetTransactionTimeout changes the stored
			// value but not this transaction.
			myTransaction = new CommittableTransaction(new TimeSpan(0, 0, this.timeoutInSeconds));
           
			// Saved so dotNetForget and transactionComplete can restore the ambient transaction
			// this one replaced.
			oldCurrentTransaction = System.Transactions.Transaction.Current;

			System.Transactions.Transaction.Current = myTransaction;

			transactionCompletedHandler =
				new TransactionCompletedEventHandler(transactionCompleteHandler);

			// transactionComplete runs only after both this event and setJTATransactionCompleted
			// have fired, whichever comes second.
			System.Transactions.Transaction.Current.TransactionCompleted += transactionCompletedHandler;

			dotNetStatus = System.Transactions.Transaction.Current.TransactionInformation.Status;

            isJTARollbackInProgess = false;
            isDotNetRollbackInProgress = false;

            jtaTransactionCompleted = false;
            dotNetTransactionCompleted = false;

			// Both events start unsignalled; each side of the two-phase handshake waits on one
			// while the other side sets it.
			blockDotNetPrepare = new ManualResetEvent(false);
			blockJTAPrepare = new ManualResetEvent(false);
		}

		public CommittableTransaction GetTxn 
		{
			get { return myTransaction; }
		}

		public ManualResetEvent BlockDotNetPrepare 
		{
			get { return blockDotNetPrepare; }
		}

		public ManualResetEvent BlockJTAPrepare 
		{
			get { return blockJTAPrepare; }
		}

		public int TimeoutInSeconds 
		{
			get { return timeoutInSeconds; }
		}

		/// <summary>
		/// This is raised when the JTA side is in the "doRollback" method.
		/// It will cause the .NET side to rollback the transaction when it prepares
		/// for the two-phase commit.
		/// </summary>
		public bool IsJTARollback
		{
			get { return isJTARollbackInProgess; }
			set { isJTARollbackInProgess = value; } 
		} // end property

		/// <summary>
		/// This is raised by the DependentResourceRM class when the
		/// Rollback event is invoked by the TransactionScope. It will cause
		/// this class to invoke the rollback operation in the JTA TM and return
		/// back to the .NET side that a rollback has been invoked.
		/// </summary>
		public bool IsDotNetRollback 
		{
			get { return isDotNetRollbackInProgress; }
			set { isDotNetRollbackInProgress = value; }
		}

		public bool IsRollback
		{
			get { return isJTARollbackInProgess|| isDotNetRollbackInProgress; }
		}

		//
		// new API for interfacing with the java side
		//

		public void dotNetStart(int flags) 
		{
			Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.dotNetStart invoked by JTA side with flags: " + Enum.GetName(typeof(XAFlags), (XAFlags)flags));
		}

		private void doCommit ()
		{

            try
            {
                myTransaction.Commit();
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.doCommit(): commit thread exception: " + e.Message);
            }
			
		}

		public void dotNetEnd(int flags) 
		{
			switch ((XAFlags)flags) 
			{
				case XAFlags.TMSUCCESS:
					{
						Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.dotNetEnd: TMSUCCESS");
						DotNetDependentTM.EnlistmentNotificationDummy enlistmentDummy = new DotNetDependentTM.EnlistmentNotificationDummy(this);
						// EnlistDuringPrepareRequired allows the dummy's Prepare to add the
						// DependentResourceManager during the prepare phase.
						myTransaction.EnlistVolatile(enlistmentDummy, EnlistmentOptions.EnlistDuringPrepareRequired);
						ThreadStart ts = new ThreadStart(doCommit);
						Thread thr = new Thread(ts);
						// Commit runs on its own thread because DependentResourceManager.Prepare
						// blocks until the JTA side calls dotNetCommit or dotNetRollback;
						// committing inline would block this caller.
						thr.Start();

					}
					break;
				case XAFlags.TMFAIL:
					{
						Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.dotNetEnd: TMFAIL");
						// The flag is raised before Rollback so the resource manager's Rollback
						// sees IsRollback and does not mark a .NET-initiated rollback.
						this.IsJTARollback = true;
						myTransaction.Rollback();
					}
					break;
				case XAFlags.TMSUSPEND:
					{
						Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.dotNetEnd(): TMSUSPEND");
						this.IsJTARollback = true;
						myTransaction.Rollback();
					}
					break;
			} // end case
		}

		public void dotNetCommit(bool onePhase) 
		{
			Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.dotNetCommit invoked with onePhase = " + onePhase);
			this.isOnePhase = onePhase;
			// Releases DependentResourceManager.Prepare, which then reports Prepared because no
			// JTA rollback flag is set.
			this.BlockDotNetPrepare.Set();
		}

		public String dotNetPrepare() 
		{
			Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.dotNetPrepare before BlockJTAPrepare.WaitOne()");
			// Blocks until the .NET resource manager has either reached Prepare or rolled back.
			this.BlockJTAPrepare.WaitOne();
			Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.dotNetPrepare after BlockJTAPrepare.WaitOne()");
			if (this.IsDotNetRollback) 
			{
				Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.dotNetPrepare reporting to JTA side that .NET did rollback)");
				// On a .NET rollback the transaction identifier is returned in place of "XA_OK";
				// the distributed ID is used once the transaction has been promoted, otherwise the
				// local ID.
				if (Guid.Empty == myTransaction.TransactionInformation.DistributedIdentifier) 
				{
					return myTransaction.TransactionInformation.LocalIdentifier;
				} 
				else 
				{
					return myTransaction.TransactionInformation.DistributedIdentifier.ToString();
				}
			} 
			else 
			{
				Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.dotNetPrepare reporting to JTA side that .NET is prepared)");
				return "XA_OK";
			}
				
		}

		public void dotNetRollback() 
		{
			Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.dotNetRollback invoked");
			// Ignored when a rollback is already under way from either side, so the flags and the
			// event are set at most once.
			if (! this.IsRollback)
			{
				this.IsJTARollback = true;
				// Wakes a Prepare that is waiting, so that it forces a rollback.
				this.BlockDotNetPrepare.Set();
			}
		}


		public void dotNetForget()
		{
			Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.dotNetForget invoked");
			myTransaction.TransactionCompleted -= transactionCompletedHandler;
			System.Transactions.Transaction.Current = oldCurrentTransaction;

		}

		public void setDotNetTransactionTimeout(int timeoutInSeconds) 
		{
			Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.setDotNetTransactionTimeout invoked with timeoutInSeconds = " + timeoutInSeconds);
			this.timeoutInSeconds = timeoutInSeconds;
		}

		// called by JTA side to conclude this transaction
		public void setJTATransactionCompleted(String status) 
		{
            bool runComplete;
            lock (completionLock)
            {
                jtaTransactionCompleted = true;
                jtaStatus = status;
                runComplete = dotNetTransactionCompleted;
            }
			Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.setJTATransactionCompleted() invoked");
			// Whichever completion arrives second triggers the status check.
			if (runComplete)
			{
				transactionComplete();
			}
		}

		// called by .NET side to inform us of its transaction status at resolution...
		private void transactionCompleteHandler(object sender, TransactionEventArgs e)
		{
            bool runComplete;
            lock (completionLock)
            {
                dotNetTransactionCompleted = true;
                dotNetStatus = e.Transaction.TransactionInformation.Status;
                runComplete = jtaTransactionCompleted;
            }
			Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.transactionCompleteHandler() invoked");
			if (runComplete)
			{
				transactionComplete();
			}
		} // end transactionCompleteHandler

		private void transactionComplete()
		{
			Trace.WriteLineIf(traceSwitch.TraceWarning, "DotNetDependentTM.transactionComplete invoked");
			// The check requires both sides to agree, with .NET Committed matched only by
			// STATUS_COMMITTED and Aborted only by STATUS_ROLLEDBACK; any other pairing throws
			// before the ambient transaction is restored.
			if (dotNetStatus == TransactionStatus.Committed && jtaStatus != "STATUS_COMMITTED")
			{
				throw new BELTATRATransactionException(
					String.Format(Messages.getMessage("TRANSACTION_2"), "Commited", jtaStatus));
			} 
			else if (dotNetStatus == TransactionStatus.Aborted && jtaStatus != "STATUS_ROLLEDBACK") 
			{
				throw new BELTATRATransactionException(
					String.Format(Messages.getMessage("TRANSACTION_2"), TransactionStatus.Aborted.ToString(), jtaStatus));
			} 
			else if (dotNetStatus != TransactionStatus.Committed && dotNetStatus != TransactionStatus.Aborted)
			{
				throw new BELTATRATransactionException(
					string.Format(Messages.getMessage("TRANSACTION_2"), dotNetStatus, jtaStatus));
					
			}
			else if (jtaStatus != "STATUS_COMMITTED" &&
				jtaStatus != "STATUS_ROLLEDBACK") 
			{
				throw new BELTATRATransactionException(
					string.Format(Messages.getMessage("TRANSACTION_2"), dotNetStatus, jtaStatus));
			} 

			myTransaction.TransactionCompleted -= transactionCompletedHandler;
			System.Transactions.Transaction.Current = oldCurrentTransaction;
			myTransaction = null;
		} // end transactionComplete

		private class EnlistmentNotificationDummy : IEnlistmentNotification
		{
			/// <summary>
			/// The dummy's only job is to enlist the DependentResourceManager during prepare and
			/// then vote Prepared itself.
			/// </summary>
			DotNetDependentTM myTM;

			public EnlistmentNotificationDummy(DotNetDependentTM tm) 
			{
				myTM = tm;
			}

			public void Commit(Enlistment enlistment) 
			{
				enlistment.Done();
			}

			public void InDoubt(Enlistment enlistment) 
			{
				enlistment.Done();
			}

			public void Prepare(PreparingEnlistment preparingEnlistment) 
			{
				myTM.GetTxn.EnlistVolatile(new DependentResourceManager(myTM), EnlistmentOptions.None);
				preparingEnlistment.Prepared();
			}

			public void Rollback(Enlistment enlistment) 
			{
				enlistment.Done();
			}

		} // end class EnlistmentNotificationDummy

		/// <summary>
		/// This is an internal class used only by this TM library. Do not use this class -- it should
		/// only be used by other objects in this package. It is a local Resource Manager,
		/// that the .NET client will usually instantiate to participate in the distributed
		/// transaction.
		/// </summary>
		private class DependentResourceManager : IEnlistmentNotification
		{

			private DotNetDependentTM myTM;

			/// <summary>
			/// 
			/// This is an internal constructor -- it should only be called by the DotNetDependentTM
			/// class.
			/// </summary>
			public DependentResourceManager(DotNetDependentTM aDepTM) 
			{
				myTM = aDepTM;
			}

			/// <summary>
			/// This is an implementation of the IEnlistmentNotification.Commit function.
			/// Since resources are synchronized by the JTA TM, this does nothing
			/// but return an "OK" XA exit code.
			/// </summary>
			public void Commit(Enlistment enlistment) 
			{
				enlistment.Done();
			}

			public void InDoubt(Enlistment enlistment) 
			{
				Trace.WriteLineIf(traceSwitch.TraceWarning, "DependentResourceManager.InDoubt was invoked");
				enlistment.Done();
			}

			/// <summary>
			/// This is an implementation of the IEnlistmentNotification.Prepare function.
			/// It is only place where some synchronization is done with the prepare/rollback
			/// actions of the JTA TM. New semantics here allow the JTA thread to "proceed"
			/// to its Prepare actions when the .NET thread is ready to also commit, and then,
			/// both try to commit -- the JTA thread is blocked on Java since it committed via its XA interface---thus
			/// two levels of blocking.
			/// </summary>
			public void Prepare(PreparingEnlistment preparingEnlistment) 
			{
				Trace.WriteLineIf(traceSwitch.TraceWarning, "DependentResourceManager.Prepare was invoked");
				// Lets the JTA side's dotNetPrepare return "XA_OK"; this thread then waits for the
				// JTA decision.
				myTM.BlockJTAPrepare.Set();
				Trace.WriteLineIf(traceSwitch.TraceWarning, "DependentResourceManager.Prepare: before BlockDotNetPrepare.WaitOne()");
				// No timeout: this blocks until dotNetCommit or dotNetRollback sets the event.
				myTM.BlockDotNetPrepare.WaitOne();
				Trace.WriteLineIf(traceSwitch.TraceWarning, "DependentResourceManager.Prepare: after BlockDotNetPrepare.WaitOne()");
				if (myTM.IsJTARollback) 
				{
					Trace.WriteLineIf(traceSwitch.TraceWarning, "DependentResourceManager.Prepare: forcing a rollback");
					preparingEnlistment.ForceRollback();
				}
				else 
				{
					Trace.WriteLineIf(traceSwitch.TraceWarning, "DependentResourceManager.Prepare: prepared");
					preparingEnlistment.Prepared();
				}
			}

			/// <summary>
			/// This is an implementation of the IEnlistmentNotification.Rollback function.
			/// Each "mini-transaction" has a rollback-end transaction
			/// whose return value is stored in the TransactionTable object.
			/// In addition, this is 
			/// the rollback of the transaction JTA is waiting on in .INVOKE_TRANSACTION in BELTATRAWorker.
			/// ***
			/// *** IMPORTANT: This is only used to wake up a JTA transaction that was in Prepare but
			/// *** was told to rollback BEFORE it completed its prepare function
			/// ***
			/// </summary>
			public void Rollback(Enlistment enlistment) 
			{
				// Marks a .NET-initiated rollback only if neither side has flagged one yet, then
				// wakes a dotNetPrepare that is waiting so it reports the rollback.
				if (! myTM.IsRollback) 
				{
					Trace.WriteLineIf(traceSwitch.TraceWarning, "DependentResourceManager.Prepare: Rollback invoked");
					myTM.IsDotNetRollback = true;
					myTM.BlockJTAPrepare.Set();
				}
				enlistment.Done();
			}
		} // end class DependentResourceManager
	}
}
