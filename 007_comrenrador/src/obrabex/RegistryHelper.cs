/*
 * Copies a registry tree once from a source key into a destination key, then writes a flag value
 * in the destination so later calls skip the copy. checkMigration moves the fixed product key from
 * LocalMachine to CurrentUser under the Migrated flag. checkMigration2 moves a caller-named
 * ClassesRoot key to a caller-named LocalMachine key under the Migrated2 flag. Both use the
 * recursive copyKeys helper. When neither the source nor the destination exists, neither method
 * creates the destination or writes a flag.
 */
using System;
using Microsoft.Win32;

namespace com.renrador.obrabex
{
	/// <summary>
	/// Migrates stored registry settings between keys.
	/// </summary>
	public abstract class RegistryHelper
	{
		/// <summary>
		/// The same path is the source under LocalMachine and the destination under CurrentUser.
		/// </summary>
		private const string RENRADORPROKEYNAME = @"SOFTWARE\RENRADOR\RENRADORPRO\V3.1"; 
		private const string MIGRATED = "Migrated"; 
        private const string MIGRATED2 = "Migrated2";

        /// <summary>
        /// With a private constructor on an abstract class, no instance can exist, so callers use
        /// only the static methods.
        /// </summary>
        private RegistryHelper()
		{
        }

        /// <summary>
        /// Do a one-time migration of all registry data from the LocalMachine (NT style) key
        /// to the CurrentUser (NT style) key.
        /// </summary>
        public static void checkMigration() {
            // The key is opened writable because the else branch writes the flag directly on it.
            RegistryKey ourKey = Registry.CurrentUser.OpenSubKey(RENRADORPROKEYNAME, true);
            bool migrated = false;

            if (ourKey == null) {
                RegistryKey sourceKey = Registry.LocalMachine.OpenSubKey(RENRADORPROKEYNAME);
                if (sourceKey == null)  // nothing to migrate, don't create, don't mark
                    return; 
                ourKey = Registry.CurrentUser.CreateSubKey(RENRADORPROKEYNAME);
                copyKeys(ourKey, sourceKey);
                ourKey.SetValue(MIGRATED, true);
                ourKey.Close();
                sourceKey.Close();
            }
            else {
                // SetValue with a bool stores its text form "True", so the flag reads back as a
                // string for bool.Parse; a missing value counts as not migrated.
                Object o = ourKey.GetValue(MIGRATED);
                if (o == null)
                    migrated = false;
                else
                    migrated = bool.Parse((string)o);
                if (!migrated)  {
                    RegistryKey sourceKey = Registry.LocalMachine.OpenSubKey(RENRADORPROKEYNAME);
                    // The destination exists but there is no source, so only the flag is set and
                    // the check does not run again.
                    if (sourceKey == null)  { // nothing to migrate, just mark
                        ourKey.SetValue(MIGRATED, true);
                        ourKey.Close();
                        return;
                    }
                    copyKeys(ourKey, sourceKey);
                    ourKey.SetValue(MIGRATED, true);
                    ourKey.Close();
                    sourceKey.Close();
                }
            }
        }

        /// <summary>
        /// Do a one-time migration of all registry data from the ClassesRoot key
        /// (the one-time destination key) to the newly-renamed key
        /// </summary>
        public static void checkMigration2(String destKeyName, String sourceKeyName) {
            RegistryKey ourKey = Registry.LocalMachine.OpenSubKey(destKeyName);
            bool migrated = false;

            if (ourKey == null) {
                RegistryKey sourceKey = Registry.ClassesRoot.OpenSubKey(sourceKeyName);
                if (sourceKey == null)  // nothing to migrate, don't create, don't mark
                    return; 
                ourKey = Registry.LocalMachine.CreateSubKey(destKeyName);
                copyKeys(ourKey, sourceKey);
                ourKey.SetValue(MIGRATED2, true);
                ourKey.Close();
                sourceKey.Close();
            }
            else {
                Object o = ourKey.GetValue(MIGRATED2);
                if (o == null)
                    migrated = false;
                else
                    migrated = bool.Parse((string)o);
                if (!migrated)  {
                    ourKey.Close();
                    ourKey = Registry.LocalMachine.OpenSubKey(destKeyName, true);
                    RegistryKey sourceKey = Registry.ClassesRoot.OpenSubKey(sourceKeyName);
                    if (sourceKey == null)  { // nothing to migrate, just mark
                        ourKey.SetValue(MIGRATED2, true);
                        ourKey.Close();
                        return;
                    }
                    copyKeys(ourKey, sourceKey);
                    ourKey.SetValue(MIGRATED2, true);
                    ourKey.Close();
                    sourceKey.Close();
                }
            }
        }

        /// <summary>
        /// Copies depth-first: each source subkey is created or opened under the target, filled
        /// recursively and closed, and then the source's own values are written. Same-named target
        /// values are overwritten and other target entries stay; for example, source A\B with value
        /// x yields target A\B with x.
        /// </summary>
        private static void copyKeys(RegistryKey target, RegistryKey source) {
            String[] names = source.GetSubKeyNames();
            foreach(String s in names) {
                RegistryKey subSource = source.OpenSubKey(s);
                RegistryKey subTarget = target.CreateSubKey(s);
                copyKeys(subTarget, subSource);
                subSource.Close();
                subTarget.Close();
            }
            names = source.GetValueNames();
            foreach(String s in names) {
                Object o = source.GetValue(s);
                target.SetValue(s, o);
            }
        }
    }
}
