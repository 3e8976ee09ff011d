/*
 * Pairs a result object with a flag marking it as an exception, for passing results in messages;
 * both are fixed at construction.
 */
namespace com.renrador.solmeno {
    /**
     * Simple class to wrap results for messaging
     */
    public class BELTATRAResult {
	private bool m_isException;
	private object m_resultObj;

	public BELTATRAResult(bool isException, object resultObj) {
	    m_isException = isException;
	    m_resultObj = resultObj;
	}
     
	public bool isException() {
	    return m_isException;
	}

	public object getResultObj() {
	    return m_resultObj;
	}
    }


}
