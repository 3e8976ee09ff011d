using System;
using System.Collections.Generic;
using System.Transactions;  //VERY IMPORTANT: .NET dependent transaction support

using com.renrador.obrabex;
using com.renrador.solmeno.proxym;
using com.renrador.solmeno;

namespace com.renrador.transaction
{
	/// <summary>
	/// This class is used in the .NET assembly to manually register two-phase commit
	/// objects with a JTA TM (via the DotNetTransactionRM). The reference to the transaction 
	/// can be achieved through static callbacks from the .NET API.  This class
	/// would not be necessary if Java/JTA allowed for the migration
	/// commit protocol within the TM (but this is not allowed).
	/// 
	/// This class should be called only once for any number of resource managers
	/// that need to be associated with the two-phase commit of a JTA transaction.
	/// </summary>
	public class DotNetTM
	{
		// the following decalared objects implement a singleton pattern to serialize
		// the creation of multiple resource managers to the same distributed JTA transaction

		/// <summary>
		/// This maps a symbol based on the IP and the thread identifier of the originating
		/// thread that started the JTA transaction - it helps guarantee that the transaction were are 
		/// dealing with is a two-phase commit between a particular Java thread client and
		/// it's .NET callback.
		/// </summary>
		static Dictionary<string, IEnlistmentNotification> threadToRM;
		static Dictionary<IEnlistmentNotification, Transaction> rmToTransaction;
		// synchronize on accessing the static variables above
		static Dictionary<string, Object> threadToLock ;
		// guards creation of and every access to the dictionaries above
		private static readonly Object mapLock = new Object();

		static TransactionCompletedEventHandler transactionCompletedHandler;
		
		/// <summary>
		/// Use this method to enable the registration of the current transaction on the .NET side
		/// with its originating RenraDor client in Java.
		/// 
		/// This should generally be called only once - preferably in the .NET object that initiates
		/// the transaction (the RenraDord server object).
		/// </summary>
		/// <param name="currentTransaction"></param>
		/// <param name="timeoutInSeconds"></param>
		public static void enable(Transaction currentTransaction, int timeoutInSeconds) 
		{
			ProxyManager proxyMgr = ProxyMFactory.getInstance("PProxyManager");
			// Only a server or trial proxy manager may enable transactions.
			if (!proxyMgr.isServer() && !proxyMgr.isTrial())
			{
				throw new InvalidLicenseException(Messages.getMessage("OBJECT_7"));
			}
			
			// Rejects a CommittableTransaction, and also a null or inactive transaction, before
			// any registration.
			if (currentTransaction is CommittableTransaction)
			{
				throw new BELTATRATransactionException(Messages.getMessage("TRANSACTION_3"));
			}
			else if (currentTransaction == null)
			{
				throw new BELTATRATransactionException(Messages.getMessage("TRANSACTION_4"));
			}
			else if (currentTransaction.TransactionInformation.Status != TransactionStatus.Active)
			{
				throw new BELTATRATransactionException(Messages.getMessage("TRANSACTION_4"));
			}

			// The key is the decimal values of the thread ID bytes run together, e.g. {1, 23}
			// gives "123".
			String threadID = convertToString(ThreadID.getThreadID());

			// The dictionaries are created on first use under mapLock;
			// areTransactionsEvenEnabled reports true from then on.
			lock (mapLock)
			{
				if (threadToRM == null) 
				{
					threadToRM = new Dictionary<string,System.Transactions.IEnlistmentNotification>();
					rmToTransaction = new Dictionary<System.Transactions.IEnlistmentNotification, System.Transactions.Transaction>();
					threadToLock = new Dictionary<string,object>();
				}
				// A second call from the same thread ID while its transaction is still open enlists no
				// new resource manager.
				if (!threadToRM.ContainsKey(threadID)) 
				{
					DotNetTransactionRM rm = new DotNetTransactionRM(threadID, timeoutInSeconds, currentTransaction);
					threadToRM.Add(threadID, rm);
					rmToTransaction.Add(rm, currentTransaction);
					Object threadLock = new Object();
					threadToLock.Add(threadID, threadLock);
					lock (threadLock) 
					{
						try 
						{
							currentTransaction.EnlistVolatile(rm, EnlistmentOptions.None);
						} 
						catch (Exception e) 
						{
							// A failed enlistment removes every mapping it added, so a later call can
							// try again.
							threadToRM.Remove(threadID);
							rmToTransaction.Remove(rm);
							threadToLock.Remove(threadID);
							throw e;
						}
					}
				}
			}
		}

		public static void transactionComplete (string threadID, DotNetTransactionRM aRM) 
		{
			// Called from the transaction's completion event, which frees the thread ID for a new
			// transaction.
			lock (mapLock)
			{
				threadToRM.Remove(threadID);
				rmToTransaction.Remove(aRM);
				threadToLock.Remove(threadID);
			}
		}

		public static bool areTransactionsEvenEnabled() 
		{
			return (threadToRM != null);
		}

		public static bool isWithinTransactionScope(byte[] threadID) 
		{
			// Throws if enable has never run, because the dictionary is still null.
			lock (mapLock)
			{
				return threadToRM.ContainsKey(convertToString(threadID));
			}
		}

		private static String convertToString(byte [] threadID) 
		{
			String keyStr = "";
			for (int i = 0; i < threadID.Length; i++) 
			{
				int thisByte = (int)threadID[i];
				keyStr += thisByte;
			} // end for
			return keyStr;
		} // end method convertToString
	} // end class DotNetTM

	/// <summary>
	/// This object implements the IEnlistmentCommit required interface to participate
	/// in a two-phase commit within a distributed transaction managed by the .NET
	/// System.Transactions framework. It has to pass all calls to the Prepare, Commit, and Rollback
	/// methods to its corresponding JTA TM in the Java client.
	/// </summary>

	public class DotNetTransactionRM : IEnlistmentNotification 
	{
		// each RM becomes associated with a particular Java client thread
		private string myThreadID;
		// this is the representative Java object for this two-phase commit
		private JavaDependentTM myJavaTM;
		// indicates that the transaction as concluded either by commit or rollback
		private TransactionCompletedEventHandler transactionCompletedHandler;
		// this will put a cap on the JTA TM (600 seconds default)
		private int timeoutInSeconds = 600;

		/// <summary>
		/// This construct is called internally by this library - it should not be
		/// used by clients.
		/// </summary>
		public DotNetTransactionRM (string aThreadID, int timeoutInSeconds, Transaction aTransaction) 
		{
			this.myThreadID = aThreadID;
			// The timeout parameter is not used; the Java TM always receives the field's value of
			// 600.
			this.myJavaTM = new JavaDependentTM(aThreadID, this.timeoutInSeconds);
			this.transactionCompletedHandler =
				new TransactionCompletedEventHandler(transactionComplete);
			aTransaction.TransactionCompleted += this.transactionCompletedHandler;
		}

		public void Commit(Enlistment enlistment) 
		{
			myJavaTM.javaCommit(myThreadID);
			enlistment.Done();
		}

		public void InDoubt(Enlistment enlistment) 
		{
			enlistment.Done();
		}

		public void Prepare(PreparingEnlistment preparingEnlistment) 
		{
			// Prepared is voted only after javaPrepare returns; if it throws, Prepared is never
			// called.
			myJavaTM.javaPrepare(myThreadID);
			preparingEnlistment.Prepared();
		}

		public void Rollback(Enlistment enlistment) 
		{
			myJavaTM.javaRollback(myThreadID);
			enlistment.Done();
		}

		public void transactionComplete(object sender, TransactionEventArgs e) 
		{
			if (sender is Transaction) 
			{
				Transaction txn = (Transaction)sender;
				TransactionStatus status = txn.TransactionInformation.Status;
				// Unhooks itself first so completion cleanup runs once per transaction.
				txn.TransactionCompleted -= this.transactionCompletedHandler;
				DotNetTM.transactionComplete(this.myThreadID, this);
			}
		}
	} // end class DotNetTransactionRM
} // end namespace com.renrador.transaction
