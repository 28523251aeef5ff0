using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace ZenroTra.Tests.Parts
{
    public class LotusNotesInteropReaderTests
    {
        [Fact]
        public void CopiesTheShippedInteropThatMatchesTheRegisteredNotesVersion()
        {
            // The Assembly\<version> folders as the wizard's build ships them; Default is marked to tell it apart.
            string strDir = Path.Combine(Path.GetTempPath(), "nir_" + Guid.NewGuid().ToString("N"));
            string strShipped = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "ZenroTra", "bin", "Debug", "net48", "Assembly"));
            foreach (string strVersion in new[] { "6.5", "6.53", "7.0", "Default" })
            {
                Directory.CreateDirectory(Path.Combine(strDir, "Assembly", strVersion));
                File.Copy(Path.Combine(strShipped, strVersion, "Interop.Domino.dll"), Path.Combine(strDir, "Assembly", strVersion, "Interop.Domino.dll"));
            }
            File.WriteAllText(Path.Combine(strDir, "Assembly", "Default", "Interop.Domino.dll"), "Default");
            string strExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LotusNotesInteropReader.exe");
            File.Copy(strExe, Path.Combine(strDir, Path.GetFileName(strExe)));

            try
            {
                foreach (string strVersion in new[] { "6.5", "6.53", "7.0" })
                {
                    using (RegistryKey objKey = Registry.ClassesRoot.CreateSubKey(@"Lotus.NotesSession\CurVer"))
                        objKey.SetValue("", "Lotus.NotesSession." + strVersion);
                    Run(strDir, Path.GetFileName(strExe));
                    Assert.Equal(File.ReadAllBytes(Path.Combine(strShipped, strVersion, "Interop.Domino.dll")), File.ReadAllBytes(Path.Combine(strDir, "Interop.Domino.dll")));
                }
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("Lotus.NotesSession", false);
            }

            Run(strDir, Path.GetFileName(strExe));
            Assert.Equal("Default", File.ReadAllText(Path.Combine(strDir, "Interop.Domino.dll")));
        }

        private static void Run(string strDir, string strExe)
        {
            var objStart = new ProcessStartInfo("mono", strExe) { WorkingDirectory = strDir, UseShellExecute = false };
            objStart.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process objProcess = Process.Start(objStart))
                Assert.True(objProcess.WaitForExit(60000));
        }
    }
}
