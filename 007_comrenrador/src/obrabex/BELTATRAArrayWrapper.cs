/*
 * Pairs a name with an arbitrary array object so both travel together through .NET serialization.
 * GetObjectData writes them under the keys "m_arrayName" and "m_array", and the protected
 * constructor reads those same keys back.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace com.renrador.obrabex
{
    [Serializable()]
    class BELTATRAArrayWrapper:ISerializable
    {
        string m_arrayName;
        Object m_array;
        public string ArrayName
        {
            get
            {
                return m_arrayName;
            }

        }
        public object Array
        {
            get
            {
                return m_array;
            }

        }

        public BELTATRAArrayWrapper(string arrayName, Object array)
        {
            m_arrayName = arrayName;
            m_array = array;
        }

        [SecurityPermission(SecurityAction.Demand,
        SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info,
                                  StreamingContext context) {
            info.AddValue("m_arrayName", m_arrayName, typeof(string));
            info.AddValue("m_array", m_array, typeof(Object));
        }
        /// <summary>
        /// This is the deserialization constructor. If either key here is renamed without the same
        /// change in GetObjectData, SerializationInfo throws SerializationException because the
        /// entry is not found.
        /// </summary>
        protected BELTATRAArrayWrapper(SerializationInfo info, StreamingContext context) {
            m_arrayName = info.GetString("m_arrayName");
            m_array  = info.GetValue("m_array", typeof(Object));
        }
    }
}
