/*
 * Serializes a Hashtable of results so several objects can be returned at once. GetObjectData
 * writes the entry count, then walks the entries, numbering them from 1. Each key and value is
 * registered with the shared ObjectRegistry, and the ID it returns is stored under "keyN" or
 * "valueN" with the object's runtime type. Primitive types also get a short type name from
 * typeMap.
 */
using System;
using System.Collections;
using com.renrador.obrabex;
using System.Runtime.Serialization;


namespace com.renrador.obrabex {
    // serialize to send multiple java proxies as a return value
    [Serializable]
    internal class BELTATRADotNetMultiResult: Hashtable, ISerializable {
        private static readonly ObjectRegistry objectRegistry = ObjectRegistry.instance;

        public BELTATRADotNetMultiResult() : base() {}

        protected BELTATRADotNetMultiResult(SerializationInfo info, StreamingContext context) {
            throw new System.NotImplementedException("Deserializer for BELTATRADotNetMultiResult has not been implemented");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            int size = this.Count;
            // The count tells the reader how many numbered key/value pairs follow.
            info.AddValue("numEntries", size, typeof(int));
            int i = 1; // is needed so that entry names start at 1
            foreach (Object key in this.Keys) {
                Type keyType = getValueType(key);
                Object keyID = objectRegistry.register(key);
                // For the third entry the names are "key3" and "value3".
                info.AddValue("key" + i, keyID, keyType);
                if (keyType.IsPrimitiveNotPtr()) {
                    // For example, a System.Int32 key adds "keyType1" = "int".
                    info.AddValue("keyType" + i, convertToDotNetType(keyType.FullName));
                }
                Object dataObj = this[key];
                Type dataType = getValueType(dataObj);
                Object dataID = objectRegistry.register(dataObj);
                info.AddValue("value" + i, dataID, dataType);
                if (dataType.IsPrimitiveNotPtr()) {
                    info.AddValue("valueType" + i, convertToDotNetType(dataType.FullName));
                }
                i++;
            }
        }

        private Type getValueType (Object val) {
            // A null value gets typeof(Object) so AddValue still receives a type.
            if (val != null) return val.GetType();
            return typeof(Object);
        }

        // static class initializer
        static BELTATRADotNetMultiResult() {
            typeMap["System.Int16"] = "short";
            typeMap["System.Int32"] = "int";
            typeMap["System.Int64"] = "long";
            typeMap["System.Single"] = "float";
            typeMap["System.Double"] = "double";
            typeMap["System.SByte"] = "byte";
            typeMap["System.Char"] = "char";
            typeMap["System.Boolean"] = "boolean";
        }
        /// <summary>
        /// C# runs static field initializers before the static constructor body, so the constructor
        /// can fill typeMap.
        /// </summary>
        private static Hashtable typeMap = new Hashtable();
        private String convertToDotNetType(String dotNetType) {
            // Names not in the map return null, for example "System.Byte".
            return (String)typeMap[dotNetType];
        }
    }
}
