/*
 * Class attribute, repeatable on one class, that stores a listener interface name and exposes it
 * read-only as ListenerInterface.
 */
using System;

namespace com.renrador.obrabex
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CallbackAttribute : System.Attribute, ICallbackAttribute
    {
        private string listenerInterface;

        public string ListenerInterface
        {
            get {
                return listenerInterface;
            }
        }
        
        public CallbackAttribute(string listenerInterface)
        {
            this.listenerInterface = listenerInterface;
        }
    }
}
