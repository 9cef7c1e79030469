/*
 * Writes one string value into a registry subkey, creating the path if needed, and removes a
 * subkey with everything under it, both relative to a caller-supplied base key.
 */
using Microsoft.Win32;

namespace manageApp
{
    public interface IRegistryWriter
    {
        void CreateRegistryKey(RegistryKey baseKey, string fullPath, string name, string value);
        void DeleteRegistryKey(RegistryKey baseKey, string fullPath);
    }

    class RegistryWriter : IRegistryWriter
    {
        public void CreateRegistryKey(RegistryKey baseKey, string fullPath, string name, string value)
        {
            using (RegistryKey regKey = baseKey.CreateSubKey(fullPath))
            {
                // A null key means nothing can be written, so the call ends quietly instead of
                // throwing.
                if (regKey == null) { return; }
                regKey.SetValue(name, value);
                regKey.Close();
            }
        }

        public void DeleteRegistryKey(RegistryKey baseKey, string fullPath)
        {
            // The subkey is opened read-only only to test that it exists; when absent, nothing is
            // deleted.
            using (RegistryKey regKey = baseKey.OpenSubKey(fullPath))
            {
                if (regKey != null)
                {
                    // The existence check and the deletion both run against baseKey.
                    // Passing false means a missing branch is ignored rather than throwing.
                    baseKey.DeleteSubKeyTree(fullPath, false);
                    regKey.Close();
                }
            }
        }
    }
}
