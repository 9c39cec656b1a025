namespace ObroVik.Projects.Common
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;
    using ObroVik.MSO;

    /// <summary>
    /// The framework's string, version and host helpers, and (through Instance) the COM class
    /// registration of the add-in's types. Strings are compared without regard to case, the way
    /// Office names, ProgIDs and message classes are compared.
    /// </summary>
    internal class Utilities
    {
        private static readonly Utilities instance = new Utilities();

        private Utilities() { }

        /// <summary>The registration helper.</summary>
        public static Utilities Instance { get { return instance; } }

        /// <summary>True when both strings are equal ignoring case; null equals only null.</summary>
        public static bool CompareADXStrings(string a, string b)
        {
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>The position of value in s ignoring case, or -1 (also when either is null).</summary>
        public static int IndexOfADXString(string s, string value)
        {
            if (s == null || value == null)
                return -1;
            return s.IndexOf(value, StringComparison.OrdinalIgnoreCase);
        }

        public static string ToUpperADXString(string s)
        {
            return s == null ? null : s.ToUpper(CultureInfo.InvariantCulture);
        }

        public static bool IsNullOrEmpty(string s)
        {
            return string.IsNullOrEmpty(s);
        }

        /// <summary>The major part of a host version such as "16.0.0.4266"; 0 when there is none.</summary>
        public static int GetMajorHostVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
                return 0;
            int dot = version.IndexOf('.');
            int major;
            return int.TryParse(dot < 0 ? version : version.Substring(0, dot), NumberStyles.Integer, CultureInfo.InvariantCulture, out major) ? major : 0;
        }

        /// <summary>
        /// The index of the host in ADXConstants' application arrays, which follow the declaration
        /// order of ADXOfficeHostApp's fields; -1 for a value that is not one host.
        /// </summary>
        public static int IndexOfApp(ADXOfficeHostApp app)
        {
            FieldInfo[] fields = typeof(ADXOfficeHostApp).GetFields(BindingFlags.Public | BindingFlags.Static);
            for (int i = 0; i < fields.Length; i++)
                if ((ADXOfficeHostApp)fields[i].GetValue(null) == app)
                    return i;
            return -1;
        }

        /// <summary>
        /// True on a 64-bit system, where the 32-bit and 64-bit registry views both need writing.
        /// view32First is set to true when this process sees the 32-bit view by default.
        /// </summary>
        public static bool CheckSystemWow64Support(ref bool view32First)
        {
            view32First = !Environment.Is64BitProcess;
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// Points the class's InprocServer32 key at the add-in loader when the loader DLL lies next
        /// to the assembly; returns whether it did. The key gets the loader path, the threading
        /// model and the loader's class ID.
        /// </summary>
        public static bool SetInprocServer(ADXRegistry clsidKey, Type t, string loaderClsid, string loaderName, bool view32)
        {
            if (clsidKey == null || clsidKey.CurrentKey == null)
                return false;
            string folder = Path.GetDirectoryName(new Uri(t.Assembly.CodeBase).LocalPath);
            string loader = Path.Combine(folder, string.IsNullOrEmpty(loaderName) ? (view32 ? "adxloader.dll" : "adxloader64.dll") : loaderName);
            if (!File.Exists(loader))
                return false;
            using (RegistryKey inproc = clsidKey.CurrentKey.CreateSubKey("InprocServer32"))
            {
                inproc.SetValue(string.Empty, loader);
                inproc.SetValue("ThreadingModel", "Both");
                inproc.SetValue("LoaderClsid", loaderClsid);
            }
            return true;
        }

        /// <summary>
        /// Writes the COM registration of a type (CLSID, InprocServer32 for the runtime, ProgID)
        /// under the classes root: the machine's when admin, else the user's, in the given view.
        /// </summary>
        public void RegisterType(Type t, bool codeBase, bool admin, ADXTargetRegistryHive hive, bool throwOnError)
        {
            try
            {
                string progID = Marshal.GenerateProgIdForType(t);
                string clsid = t.GUID.ToString("B").ToUpperInvariant();
                using (RegistryKey root = OpenClassesRoot(admin, hive))
                {
                    using (RegistryKey key = root.CreateSubKey("CLSID\\" + clsid))
                    {
                        key.SetValue(string.Empty, t.FullName);
                        using (RegistryKey inproc = key.CreateSubKey("InprocServer32"))
                        {
                            inproc.SetValue(string.Empty, "mscoree.dll");
                            inproc.SetValue("ThreadingModel", "Both");
                            inproc.SetValue("Class", t.FullName);
                            inproc.SetValue("Assembly", t.Assembly.FullName);
                            inproc.SetValue("RuntimeVersion", t.Assembly.ImageRuntimeVersion);
                            if (codeBase)
                                inproc.SetValue("CodeBase", t.Assembly.CodeBase);
                        }
                        using (RegistryKey pid = key.CreateSubKey("ProgId"))
                            pid.SetValue(string.Empty, progID);
                    }
                    using (RegistryKey key = root.CreateSubKey(progID))
                    {
                        key.SetValue(string.Empty, t.FullName);
                        using (RegistryKey cls = key.CreateSubKey("CLSID"))
                            cls.SetValue(string.Empty, clsid);
                    }
                }
            }
            catch (Exception)
            {
                if (throwOnError)
                    throw;
            }
        }

        /// <summary>Removes what RegisterType wrote.</summary>
        public void UnregisterType(Type t, bool admin, ADXTargetRegistryHive hive, bool throwOnError)
        {
            try
            {
                using (RegistryKey root = OpenClassesRoot(admin, hive))
                {
                    root.DeleteSubKeyTree("CLSID\\" + t.GUID.ToString("B").ToUpperInvariant(), false);
                    root.DeleteSubKeyTree(Marshal.GenerateProgIdForType(t), false);
                }
            }
            catch (Exception)
            {
                if (throwOnError)
                    throw;
            }
        }

        private static RegistryKey OpenClassesRoot(bool admin, ADXTargetRegistryHive hive)
        {
            RegistryView view = hive == ADXTargetRegistryHive.trh64Bits ? RegistryView.Registry64 : RegistryView.Registry32;
            if (admin)
                return RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, view);
            using (RegistryKey user = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, view))
                return user.CreateSubKey("Software\\Classes");
        }
    }
}
