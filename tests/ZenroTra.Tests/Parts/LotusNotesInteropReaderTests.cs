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
        public void CopiesTheInteropThatMatchesTheRegisteredNotesVersion()
        {
            string strDir = Path.Combine(Path.GetTempPath(), "nir_" + Guid.NewGuid().ToString("N"));
            foreach (string strVersion in new[] { "6.5", "7.0", "Default" })
            {
                Directory.CreateDirectory(Path.Combine(strDir, "Assembly", strVersion));
                File.WriteAllText(Path.Combine(strDir, "Assembly", strVersion, "Interop.Domino.dll"), strVersion);
            }
            string strExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LotusNotesInteropReader.exe");
            File.Copy(strExe, Path.Combine(strDir, Path.GetFileName(strExe)));
            File.WriteAllText(Path.Combine(strDir, "Interop.Domino.dll"), "old");

            using (RegistryKey objKey = Registry.ClassesRoot.CreateSubKey(@"Lotus.NotesSession\CurVer"))
                objKey.SetValue("", "Lotus.NotesSession.7.0");
            try
            {
                Run(strDir, Path.GetFileName(strExe));
                Assert.Equal("7.0", File.ReadAllText(Path.Combine(strDir, "Interop.Domino.dll")));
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
