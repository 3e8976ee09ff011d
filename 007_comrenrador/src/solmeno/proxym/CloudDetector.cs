/*
 * Reports whether the process runs on Azure or EC2 by checking the DNS suffixes of the network
 * interfaces. Both checks run once, in the private constructor, when the first Instance access
 * creates the single object, so the results stay fixed for the life of the process. Azure needs a
 * host name starting with "RD" and an interface suffix ending in "reddog.microsoft.com". EC2 needs
 * any interface suffix ending in "ec2.internal". A failure while reading any one interface is
 * ignored, and a failure in the outer enumeration reports false.
 */
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace com.renrador.solmeno.proxym
{
    internal class CloudDetector
    {
        private static CloudDetector instance = null;
        private bool onAzure = false;
        private bool onEC2 = false;
        private bool inCloud = false;


        private CloudDetector()
        {
            this.onAzure = isOnAzure();
            this.onEC2 = isOnEC2();
        }

        public static CloudDetector Instance
        {
            get
            {
                if (instance == null)
                {
                    // Built on the first access; later calls return the same object without
                    // probing again.
                    instance = new CloudDetector();
                }
                return instance;
            }
        }

        public bool OnAzure
        { 
            get
            {
                return this.onAzure;
            }
        }

        public bool OnEC2
        {
            get
            {
                return this.onEC2;
            }
        }

        public bool InCloud
        {
            get
            {
                // Derived from the two flags each time it is read, so Azure alone, EC2 alone or
                // both all give true.
                return this.OnAzure || this.OnEC2;
            }
        }

        /// <summary>
        /// Checks for Azure by the host name prefix and the DNS suffix of the network interfaces.
        /// </summary>
        private bool isOnAzure()
        {
            bool isAzure = false;

            try
            {
                IPGlobalProperties ipGlobalProperties =
                    IPGlobalProperties.GetIPGlobalProperties();

                // A host name without this prefix returns false without scanning the interfaces at
                // all.
                if (ipGlobalProperties.HostName.StartsWith("RD"))
                {
                    NetworkInterface[] networkInterfaces =
                        NetworkInterface.GetAllNetworkInterfaces();
                    foreach (NetworkInterface networkInterface in networkInterfaces)
                    {
                        // Each interface has its own try, so one interface that fails to report
                        // its properties does not end the scan.
                        try
                        {
                            IPInterfaceProperties ipProperties =
                                networkInterface.GetIPProperties();
                            // Lower-casing makes the suffix match case-insensitive; the first
                            // match stops the loop.
                            if (ipProperties.DnsSuffix.ToLower().EndsWith("reddog.microsoft.com"))
                            {
                                isAzure = true;
                                break;
                            }
                        }
                        catch (Exception e) { /* Ignore Errors */ }
                    }
                }
            }
            catch (Exception e)
            {
                isAzure = false;
            }

            return isAzure;
        }

        private bool isOnEC2()
        {
            bool isEC2 = false;
            try
            {
                NetworkInterface[] networkInterfaces =
                    NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface networkInterface in networkInterfaces)
                {
                    try
                    {
                        IPInterfaceProperties ipProperties =
                            networkInterface.GetIPProperties();
                        // Unlike the Azure check, this scans every interface with no host name
                        // test first.
                        if (ipProperties.DnsSuffix.ToLower().EndsWith("ec2.internal"))
                        {
                            isEC2 = true;
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        /* Ignore Errors */
                    }
                }
            }
            catch (Exception e)
            {
                isEC2 = false;
            }

            return isEC2;
        }
    }
}
