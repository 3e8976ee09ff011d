/*
 * Marks a class with the name of a listener interface, exposed through ICallbackAttribute. A class
 * may carry several of these attributes, one per name.
 */
using System;

namespace com.renrador.obrabex
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class AsyncCallbackAttribute : Attribute, ICallbackAttribute
    {
        private string listenerInterface;

        public AsyncCallbackAttribute(string listenerInterface)
        {
            this.listenerInterface = listenerInterface;
        }

        public string ListenerInterface
        {
            get
            {
                return listenerInterface;
            }
        }
    }
}
