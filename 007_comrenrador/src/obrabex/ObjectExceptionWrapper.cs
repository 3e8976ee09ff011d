/*
 * Exception type whose Message and StackTrace come from Java-side fields: Message returns
 * javaExceptionMessage directly, and StackTrace joins two localized headings with the .NET trace
 * and the Java trace. The three Java* properties fill those fields lazily through setExceptionInfo
 * on first access and throw InvalidOperationException when that fails.
 */
using System;
using com.renrador.solmeno;

namespace com.renrador.obrabex
{
    public class ObjectExceptionWrapper : ApplicationException
    {
        /// <summary>
        /// These internal fields start empty, and Message never triggers setExceptionInfo, so it
        /// returns an empty message until they are filled.
        /// </summary>
        internal string javaExceptionMessage = "";
        internal string javaExceptionClass = "";
        internal string javaStackTrace = "";
        /// <summary>
        /// Once true, the Java* properties return the stored fields without calling
        /// setExceptionInfo again.
        /// </summary>
        internal bool exceptionInfoSet = false;
        
        public override string Message {
            get {
                return javaExceptionMessage;
            }
        }
        
        public override string StackTrace {
            get {
                return Messages.getMessage("OBJECT_1") + "\n\n" +
                    base.StackTrace + "\n\n" +
                    Messages.getMessage("OBJECT_2") + "\n\n" +
                    javaStackTrace;
            }
        }
        
        public string JavaExceptionMessage {
            get {
                if (exceptionInfoSet) {
                    return javaExceptionMessage;
                }
                else if (setExceptionInfo()) {
                    return javaExceptionMessage;
                }
                else {
                    throw new InvalidOperationException(
                        Messages.getMessage("OBJECT_10"));
                }
            }
        }

        public string JavaExceptionClass {
            get {
                if (exceptionInfoSet) {
                    return javaExceptionClass;
                }
                else if (setExceptionInfo()) {
                    return javaExceptionClass;
                }
                else {
                    throw new InvalidOperationException(
                        Messages.getMessage("OBJECT_10"));
                }
            }
        }
        
        public string JavaStackTrace {
            get {
                if (exceptionInfoSet) {
                    return javaStackTrace;
                }
                else if (setExceptionInfo()) {
                    return javaStackTrace;
                }
                else {
                    throw new InvalidOperationException(
                        Messages.getMessage("OBJECT_10"));
                }
            }
        }
        
        /// <summary>
        /// Succeeds only when the ClassInfo built from the runtime type's full name reports
        /// isThrowable and that type has a public parameterless getMessage. It then fills all three
        /// fields and sets exceptionInfoSet; otherwise it returns false with the fields unchanged.
        /// </summary>
        private bool setExceptionInfo()
        {
            Type t = this.GetType();
            ClassInfo c = new ClassInfo(t.FullName);

            if (c.isThrowable) {
                System.Reflection.MethodInfo mi = t.GetMethod("getMessage", Type.EmptyTypes);
                if (mi == null) {
                    return false;
                }
                javaExceptionMessage = (string)mi.Invoke(this, new object [] { });
                javaStackTrace = StackTraceReporter.getStackTrace(this);
                javaExceptionClass = t.FullName;
                exceptionInfoSet = true;
                return true;
            }
            return false;
        }
    }
    
}
