// Stand-in for the SimplesNet helpers library: DWORD values under a key of HKEY_CURRENT_USER.
using Microsoft.Win32;

namespace SimplesNet
{
    public static class RegHelpers
    {
        /// <summary>
        /// Reads HKCU\path\name. Returns true with the stored value; when the key or value is
        /// missing (or not a DWORD), gives defaultValue and returns false.
        /// </summary>
        public static bool ReadRegistryDWORD(string path, string name, ref int value, int defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                if (key?.GetValue(name) is int stored)
                {
                    value = stored;
                    return true;
                }
            }
            value = defaultValue;
            return false;
        }

        /// <summary>Writes HKCU\path\name as a DWORD, creating the key when missing.</summary>
        public static void SaveRegistryDWORD(string path, string name, int value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
                key.SetValue(name, value, RegistryValueKind.DWord);
        }
    }
}
