/*
 * Declares the read-only launch settings a client channel supplies: location strings, a classpath,
 * JVM options and JavaEntry.
 */
using System;
using System.Collections;

namespace TelleRel
{
    public interface ISharedMemClientChannel
    {
        String JvmLocation { get; }
        String ObrabexLocation { get; }
        String BcelLocation { get; }
        String PropertiesLocation { get; }
        String Classpath { get; }
        ArrayList JvmOptions { get; }
        String JavaEntry { get; }
    }
}
