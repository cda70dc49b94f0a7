/*
 * Finds calibrator drivers by scanning the COM class registrations under HKEY_CLASSES_ROOT\CLSID
 * for classes that list a given component category. Each class that also has a ProgID becomes a
 * CalibratorListItem carrying the ProgID, this assembly's path, the class's default name and its
 * class ID. Driver.Open later uses that class ID to create the wrapper.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using BxCommonInterface;
using System.Reflection;
using Fcintf_wrapper;

namespace BxDriverFCINTF
{
    public static class FcintfHandler
    {
        /// <summary>
        /// The same category ID in upper and lower case.
        /// </summary>
        private static string m_fcintfGUID1 = "{FF5EFD40-7B15-11D1-B326-00001CBE02AA}";
        private static string m_fcintfGUID2 = "{ff5efd40-7b15-11d1-b326-00001cbe02aa}";

        public static CalibratorListItem[] ListCalibrators()
        {
            List<CalibratorListItem> calibratorList = new List<CalibratorListItem>();

            string filePath = Assembly.GetExecutingAssembly().Location;
            RegistryKey registryKey_CLSID = Registry.ClassesRoot.OpenSubKey("CLSID");

            // Each class key is opened and closed in turn; classes without an Implemented
            // Categories subkey are skipped.
            foreach (string subKeyName in registryKey_CLSID.GetSubKeyNames())
            {
                RegistryKey registryKey_classID = registryKey_CLSID.OpenSubKey(subKeyName);

                if (HasSubKey(registryKey_classID, "Implemented Categories"))
                {
                    RegistryKey registryKey_categories = registryKey_classID.OpenSubKey("Implemented Categories");

                    // HasSubKey already ignores case, so either spelling matches the same subkey.
                    if (HasSubKey(registryKey_categories, m_fcintfGUID1) || HasSubKey(registryKey_categories, m_fcintfGUID2))
                    {
                        RegistryKey registryKey_ImserverName = registryKey_classID.OpenSubKey("InprocServer32");
                        if (registryKey_ImserverName != null)
                            registryKey_ImserverName.Close();
                        RegistryKey registryKey_progID = registryKey_classID.OpenSubKey("ProgID");

                        // Classes without a ProgID are left out of the list, even when they carry
                        // the category.
                        if (registryKey_progID != null)
                        {
                            string progID = (string)registryKey_progID.GetValue("");
                            string name = (string)registryKey_classID.GetValue("");
                            // The class ID is cut from the categories key's full path. Its first
                            // braces enclose the class key name, so a path of the form
                            // HKEY_CLASSES_ROOT\CLSID\{X}\Implemented Categories yields {X}.
                            int linkStartIndex = registryKey_categories.Name.IndexOf('{');
                            int linkEndIndex = registryKey_categories.Name.IndexOf('}');
                            string clsid = registryKey_categories.Name.Substring(linkStartIndex, linkEndIndex - linkStartIndex + 1);

                            CalibratorListItem cli = new CalibratorListItem(progID, filePath, "", name, "", clsid);
                            calibratorList.Add(cli);

                            registryKey_progID.Close();
                        }

                    }
                    registryKey_categories.Close();
                }
                registryKey_classID.Close();
            }
            registryKey_CLSID.Close();

            return calibratorList.ToArray();
        }

        /// <summary>
        /// Scans the subkey names one by one with an ordinal, case-insensitive comparison. Returns
        /// false when the key has no subkeys.
        /// </summary>
        private static bool HasSubKey(RegistryKey key, string subKey)
        {
            foreach (string name in key.GetSubKeyNames())
            {
                if (string.Equals(name, subKey, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

    }
}
