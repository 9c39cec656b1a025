namespace ObroVik.Projects.Common
{
    using System;
    using Microsoft.Win32;

    /// <summary>
    /// A registry key opened in one view (32-bit or 64-bit) of a hive. CurrentKey is null when the
    /// key could not be opened. SwapPlatform reopens the same path in the other view, so code that
    /// writes both views repeats its writes after the swap.
    /// </summary>
    internal class ADXRegistry : IDisposable
    {
        private readonly RegistryHive hive;
        private readonly string path;
        private readonly bool writable;
        private ADXTargetRegistryHive target;
        private RegistryKey currentKey;

        private ADXRegistry(RegistryHive hive, ADXTargetRegistryHive target, string path, bool writable, bool create)
        {
            this.hive = hive;
            this.target = target;
            this.path = path;
            this.writable = writable;
            this.currentKey = Open(create);
        }

        public static ADXRegistry CurrentUser { get { return Root(RegistryHive.CurrentUser, Environment.Is64BitProcess ? ADXTargetRegistryHive.trh64Bits : ADXTargetRegistryHive.trh32Bits); } }
        public static ADXRegistry CurrentUser32 { get { return Root(RegistryHive.CurrentUser, ADXTargetRegistryHive.trh32Bits); } }
        public static ADXRegistry CurrentUser64 { get { return Root(RegistryHive.CurrentUser, ADXTargetRegistryHive.trh64Bits); } }
        public static ADXRegistry LocalMachine { get { return Root(RegistryHive.LocalMachine, Environment.Is64BitProcess ? ADXTargetRegistryHive.trh64Bits : ADXTargetRegistryHive.trh32Bits); } }
        public static ADXRegistry LocalMachine32 { get { return Root(RegistryHive.LocalMachine, ADXTargetRegistryHive.trh32Bits); } }
        public static ADXRegistry LocalMachine64 { get { return Root(RegistryHive.LocalMachine, ADXTargetRegistryHive.trh64Bits); } }
        public static ADXRegistry ClassesRoot { get { return Root(RegistryHive.ClassesRoot, Environment.Is64BitProcess ? ADXTargetRegistryHive.trh64Bits : ADXTargetRegistryHive.trh32Bits); } }
        public static ADXRegistry ClassesRoot32 { get { return Root(RegistryHive.ClassesRoot, ADXTargetRegistryHive.trh32Bits); } }
        public static ADXRegistry ClassesRoot64 { get { return Root(RegistryHive.ClassesRoot, ADXTargetRegistryHive.trh64Bits); } }

        private static ADXRegistry Root(RegistryHive hive, ADXTargetRegistryHive target)
        {
            return new ADXRegistry(hive, target, string.Empty, true, false);
        }

        /// <summary>The opened key, or null.</summary>
        public RegistryKey CurrentKey { get { return this.currentKey; } }

        /// <summary>The view this key was opened in.</summary>
        public ADXTargetRegistryHive TargetRegistryHive { get { return this.target; } }

        private RegistryKey Open(bool create)
        {
            try
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(this.hive,
                    this.target == ADXTargetRegistryHive.trh64Bits ? RegistryView.Registry64 : RegistryView.Registry32);
                if (string.IsNullOrEmpty(this.path))
                    return baseKey;
                using (baseKey)
                {
                    return create ? baseKey.CreateSubKey(this.path) : baseKey.OpenSubKey(this.path, this.writable);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string Combine(string name)
        {
            return string.IsNullOrEmpty(this.path) ? name : this.path + "\\" + name;
        }

        /// <summary>Opens a key below this one in the same view.</summary>
        public ADXRegistry OpenKey(string name, bool writable)
        {
            return new ADXRegistry(this.hive, this.target, Combine(name), writable, false);
        }

        /// <summary>Opens or creates a writable key below this one in the same view.</summary>
        public ADXRegistry CreateKey(string name)
        {
            return CreateSubKey(name);
        }

        /// <summary>Opens a key below this one in the same view; null when it does not exist.</summary>
        public ADXRegistry OpenSubKey(string name, bool writable)
        {
            ADXRegistry key = OpenKey(name, writable);
            if (key.CurrentKey != null)
                return key;
            key.Dispose();
            return null;
        }

        /// <summary>Opens or creates a writable key below this one in the same view.</summary>
        public ADXRegistry CreateSubKey(string name)
        {
            return new ADXRegistry(this.hive, this.target, Combine(name), true, true);
        }

        /// <summary>Opens a key below the given one; a null parent gives null.</summary>
        public static ADXRegistry OpenSubKey(ADXRegistry parent, string name, bool writable)
        {
            return parent == null ? null : parent.OpenKey(name, writable);
        }

        /// <summary>Opens or creates a key below the given one; a null parent gives null.</summary>
        public static ADXRegistry CreateSubKey(ADXRegistry parent, string name)
        {
            return parent == null ? null : parent.CreateSubKey(name);
        }

        public void SetValue(string name, object value)
        {
            if (this.currentKey != null)
                this.currentKey.SetValue(name, value);
        }

        public object GetValue(string name)
        {
            return this.currentKey == null ? null : this.currentKey.GetValue(name);
        }

        /// <summary>Deletes a key below this one (with everything below it when subTree); a missing key is skipped.</summary>
        public void DeleteSubKey(string name, bool subTree)
        {
            if (this.currentKey == null)
                return;
            if (subTree)
                this.currentKey.DeleteSubKeyTree(name, false);
            else
                this.currentKey.DeleteSubKey(name, false);
        }

        /// <summary>Reopens the same path in the other view.</summary>
        public void SwapPlatform()
        {
            if (this.currentKey != null)
                this.currentKey.Close();
            this.target = this.target == ADXTargetRegistryHive.trh64Bits ? ADXTargetRegistryHive.trh32Bits : ADXTargetRegistryHive.trh64Bits;
            this.currentKey = Open(false);
        }

        public void Dispose()
        {
            if (this.currentKey != null)
            {
                this.currentKey.Close();
                this.currentKey = null;
            }
        }
    }
}
