/*
 * Serializable holder for a thread ID byte array that flows with the logical call context, because
 * it implements ILogicalThreadAffinative.
 */
namespace com.renrador.obrabex
{
	using System.Runtime.Remoting.Messaging;

	[System.Serializable]
	internal class ThreadIDWrapper : ILogicalThreadAffinative
	{
		private byte[] m_threadID;

		public ThreadIDWrapper(byte[] threadID)
		{
			m_threadID = threadID;
		}

		public byte[] ThreadID
		{
			get { return m_threadID; }
		}
	}
}
