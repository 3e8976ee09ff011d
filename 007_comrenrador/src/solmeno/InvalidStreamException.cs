using System;


namespace com.renrador.solmeno
{    
    /// <summary> 
    /// This class represents an InvalidStreamException for cases where the stream
    /// being created lacks the correct baseclass.
    /// </summary>
    [Serializable]
    public class InvalidStreamException : System.Exception
    {
        /// <summary>
        /// Thrown by the client sink when the request stream is not a CompressibleMemoryStream.
        /// </summary>
        public InvalidStreamException()
        {
        }
    }
}
