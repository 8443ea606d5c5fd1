/*
 * Queries WMI for all logical devices and checks whether a USB device, matched by a vendor and
 * product ID substring in its DeviceID, is attached, present and bound to an expected driver
 * service. Both check methods take a fresh snapshot through GetLogicalDevices, scan it in order
 * and return 1 on success or a negative code: -92 for no match, -91 for not present, -99 for a
 * wrong service and -98 for no service. TryGetProperty lets them probe properties that a device
 * class may not define.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows.Forms;

namespace MysteryFastlyForward
{
    class USBDevices
    {

        /// <summary>
        /// Copies the results into a list so callers get a plain list after the collection is
        /// disposed. Each call runs a new query, so the result reflects the devices attached at
        /// that moment.
        /// </summary>
        private List<ManagementBaseObject> GetLogicalDevices()
        {
            List<ManagementBaseObject> mbolist = new List<ManagementBaseObject>();
            ManagementObjectCollection mbocUSBdata;
            using (ManagementObjectSearcher mbosUSBdata = new ManagementObjectSearcher(@"root\CIMV2", "Select * From CIM_LogicalDevice"))
            {
                mbocUSBdata = mbosUSBdata.Get();
            }

            foreach (ManagementBaseObject tmpmbo in mbocUSBdata)
            {
                mbolist.Add(tmpmbo);
            }
            mbocUSBdata.Dispose();
            return mbolist;
        }


        public int CheckNetworkUSB()
        {
            bool DeviceFound = false;
            List<ManagementBaseObject> mbolist = GetLogicalDevices();


            foreach (ManagementBaseObject tmpmbo in mbolist)
            {
                if (tmpmbo.GetPropertyValue("DeviceID") != null)
                {
                    // This is a substring match, so every entry whose ID contains this pair is
                    // checked, a composite gadget's parent entry too, whose generic usbccgp service passes.
                    // The first one that fails returns at once.
                    if (tmpmbo.GetPropertyValue("DeviceID").ToString().Contains("VID_1D6B&PID_0104"))
                    {
                        //this is it, testing for properties of network port
                        DeviceFound = true;
                        // The Service check is nested inside this block, so a null Present skips
                        // it and still counts as found, as does a class that lacks Present.
                        if (TryGetProperty(tmpmbo, "Present") != null)
                        {
                            if (!bool.Parse(tmpmbo.GetPropertyValue("Present").ToString()))
                            {
                                return -91;
                            }
                            if (tmpmbo.GetPropertyValue("Service") != null)
                            {
                                // Contains is case-sensitive and either substring passes, so a
                                // service named in another casing returns -99.
                                if (!tmpmbo.GetPropertyValue("Service").ToString().Contains("usbrndis6") && !tmpmbo.GetPropertyValue("Service").ToString().Contains("usbccgp"))
                                {
                                    return -99;
                                }
                            }
                            else
                            {
                                return -98;
                            }
                        }
                    }
                }
            }
            // DeviceFound stays false only when no DeviceID matched. A matching entry that passes
            // every check doesn't end the scan, so later matches are still checked.
            if(DeviceFound) return 1;
            else return -92;

        }

        /// <summary>
        /// Returns null both when the property is absent from the object's class, where
        /// GetPropertyValue throws, and when it exists with a null value. Callers can't tell these
        /// cases apart.
        /// </summary>
        public object TryGetProperty(System.Management.ManagementBaseObject wmiObj, string propertyName)
        {
            object value;

            try
            {
                value = wmiObj.GetPropertyValue(propertyName);
            }
            catch (Exception)
            {
                value = null;
            }

            return value;
        }



        public int CheckPCBUSB()
        {
            bool DeviceFound = false;
            List<ManagementBaseObject> mbolist = GetLogicalDevices();


            foreach (ManagementBaseObject tmpmbo in mbolist)
            {
                if (TryGetProperty(tmpmbo, "DeviceID") != null)
                {
                    if (tmpmbo.GetPropertyValue("DeviceID").ToString().Contains("VID_1F3A&PID_EFE8"))
                    {
                        DeviceFound = true;
                        // Unlike CheckNetworkUSB, the Service check sits outside this block, so a
                        // matching entry without Present still needs a WinUSB service.
                        if (TryGetProperty(tmpmbo,"Present")!=null)
                        {
                            if (!bool.Parse(tmpmbo.GetPropertyValue("Present").ToString()))
                            {
                                return -91;
                            }
                        }
                            if (TryGetProperty(tmpmbo,"Service")!=null)
                            {
                                // This is a case-sensitive substring test. For example, an entry
                                // with service "usbccgp" returns -99 here even though the network
                                // check accepts it.
                                if (!tmpmbo.GetPropertyValue("Service").ToString().Contains("WinUSB"))
                                {
                                    return -99;
                                }
                            }
                            else
                            {
                                return -98;
                            
                        }
                    }
                }
                else
                {
                    // Reached for entries whose DeviceID is missing or null. It only writes to the
                    // console, and scanning goes on.
                    System.Console.WriteLine("Just here for testing");
                }
            }
            if (DeviceFound) return 1;
            else return -92;
        }
    }
}
