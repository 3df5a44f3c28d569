/*
 * Writes a minidump of the current process to a file through dbghelp's MiniDumpWriteDump. It
 * returns an OperationResult whose Success is the native call's result and whose Obj holds any
 * caught exception.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;

using RENBEMEX.OMS.Common;

namespace RENBEMEX.OMS.Common
{
    public class ProcessDumpGenerator
    {
        /// <summary>
        /// SetLastError is not set on this import, so the native failure reason cannot be read
        /// afterwards through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("dbghelp.dll")]
        private static extern bool MiniDumpWriteDump(
            IntPtr hProcess,
            int ProcessId,
            IntPtr hFile,
            MINIDUMP_TYPE DumpType,
            IntPtr ExceptionParam,
            IntPtr UserStreamParam,
            IntPtr CallbackParam);

        public static unsafe OperationResult GenerateDumpFile(string fileName)
        {
            OperationResult iResult = new OperationResult();

            try
            {
                // FileMode.Create overwrites an existing file at fileName.
                FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);

                // The combined flags are 1+2+4+64+256+512+2048+4096 = 6983. With full memory
                // included, the file can be as large as the process's memory. The exception, user
                // stream and callback arguments are all passed as zero.
                iResult.Success = MiniDumpWriteDump(
                    Process.GetCurrentProcess().Handle,
                    Process.GetCurrentProcess().Id,
                    fs.SafeFileHandle.DangerousGetHandle(),
                    MINIDUMP_TYPE.MiniDumpWithDataSegs |
                    MINIDUMP_TYPE.MiniDumpWithFullMemory |
                    MINIDUMP_TYPE.MiniDumpWithHandle |
                    MINIDUMP_TYPE.MiniDumpWithIndirectlyReferenced |
                    MINIDUMP_TYPE.MiniDumpWithProcessThreadData |
                    MINIDUMP_TYPE.MiniDumpWithPrivateReadWriteMemory |
                    MINIDUMP_TYPE.MiniDumpWithFullMemoryInfo |
                    MINIDUMP_TYPE.MiniDumpWithThreadInfo, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                // The stream is closed whatever Success is, so a failed dump can leave an empty or
                // partial file behind.
                fs.Close();
            }
            catch (Exception exp)
            {
                iResult.Success = false;
                // Failures in opening the file or loading dbghelp end up here, carried in Obj.
                iResult.Obj = exp;
            }

            return iResult;
        }

        /// <summary>
        /// Each value is a distinct power of two, so values combine with | as in GenerateDumpFile.
        /// </summary>
        [Flags]
        public enum MINIDUMP_TYPE
        {
            MiniDumpNormal = 0,
            MiniDumpWithDataSegs = 1,
            MiniDumpWithFullMemory = 2,
            MiniDumpWithHandle = 4,
            MiniDumpFilterMemory = 8,
            MiniDumpScanMemory = 16,
            MiniDumpWithUnloadedModules = 32,
            MiniDumpWithIndirectlyReferenced = 64,
            MiniDumpFilterModulePaths = 128,
            MiniDumpWithProcessThreadData = 256,
            MiniDumpWithPrivateReadWriteMemory = 512,
            MiniDumpWithoutOptionalData = 1024,
            MiniDumpWithFullMemoryInfo = 2048,
            MiniDumpWithThreadInfo = 4096,
            MiniDumpWithCodeSegs = 8192
        }
    }
}
