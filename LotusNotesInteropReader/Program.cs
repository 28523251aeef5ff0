using System;
using System.Runtime.CompilerServices;
using System.IO;
using Microsoft.Win32;
using System.Reflection;

namespace LotusNotesInteropReader
{
    class Program
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Main(string[] args)
        {
            checkRegistry();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void checkRegistry()
        {
            try
            {
                string location = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
                string interopAssemblyPath = null;
                string currInteropAssemblyPath = location + @"\Interop.Domino.dll";
                System.IO.File.Delete(currInteropAssemblyPath);
                string notesSessionProgID = readRegistry();
                switch (notesSessionProgID)
                {
                    case "Lotus.NotesSession.6.5":
                        interopAssemblyPath = location + @"\Assembly\6.5\Interop.Domino.dll";
                        System.IO.File.Copy(interopAssemblyPath, currInteropAssemblyPath);
                        break;
                    case "Lotus.NotesSession.6.53":
                        interopAssemblyPath = location + @"\Assembly\6.53\Interop.Domino.dll";
                        System.IO.File.Copy(interopAssemblyPath, currInteropAssemblyPath);
                        break;
                    case "Lotus.NotesSession.7.0":
                        interopAssemblyPath = location + @"\Assembly\7.0\Interop.Domino.dll";
                        System.IO.File.Copy(interopAssemblyPath, currInteropAssemblyPath);
                        break;
                    case "Lotus.NotesSession.8.0":
                    case "Lotus.NotesSession.8.5":
                    case "Lotus.NotesSession.9.0":
                        interopAssemblyPath = location + @"\Assembly\Default\Interop.Domino.dll";
                        System.IO.File.Copy(interopAssemblyPath, currInteropAssemblyPath);
                        break;
                    default:
                        interopAssemblyPath = location + @"\Assembly\Default\Interop.Domino.dll";
                        System.IO.File.Copy(interopAssemblyPath, currInteropAssemblyPath);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string readRegistry()
        {
            string resultValue = null;
            string curVerKeyPath = @"Lotus.NotesSession\CurVer";
            try
            {
                RegistryKey key = Registry.ClassesRoot.OpenSubKey(curVerKeyPath);
                if (key == null)
                {
                    return resultValue;
                }
                string[] names = key.GetValueNames();
                foreach (var value in names)
                {
                    resultValue = key.GetValue(value).ToString();
                    break;
                }
            }
            catch (Exception)
            {
            }
            return resultValue;
        }
    }
}
