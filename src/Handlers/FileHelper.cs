/*
 * Looks up the current user's LocalLow folder through the Windows shell known-folder API. It
 * returns the path, or an empty string when the lookup fails.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Systool3.Handlers
{
    class FileHelper {

        // Known folder ID of the LocalLow folder.
        private static Guid localLowGUID = new Guid("A520A1A4-1780-4FF6-BD18-167343C5AF16");

        [DllImport("shell32.dll", EntryPoint = "SHGetKnownFolderPath")]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags,
            IntPtr hToken, out IntPtr pszPath);

        // The Windows system drive (C:\): the SystemDrive environment variable with a separator.
        public static string GetSystemDrive() {
            return (Environment.GetEnvironmentVariable("SystemDrive") ?? "C:") + Path.DirectorySeparatorChar;
        }

        public static string GetLocalLowDirectory() {
            IntPtr path = IntPtr.Zero;
            try {
                // A non-negative HRESULT means success. The path is copied into a managed string
                // before the finally block frees the shell-allocated buffer, and that buffer is
                // freed whenever a pointer came back.
                if (SHGetKnownFolderPath(localLowGUID, 0, new IntPtr(0), out path) >= 0) { // vista
                    return Marshal.PtrToStringAuto(path);
                }
                else { // xp
                    return "";
                }

            }
            finally {
                if (path != IntPtr.Zero) {
                    Marshal.FreeCoTaskMem(path);
                }
            }
        }

    }
}
