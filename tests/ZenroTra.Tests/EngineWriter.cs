using TORTEZA.Writer;
using Xunit;
using ZenroTra.Model;

namespace ZenroTra.Tests
{
    /// <summary>A writer plug-in as the engine gets it: MMWriterManager looks the target up in
    /// XML\WriterList.xml beside the program and loads the DLL and factory it names.</summary>
    internal static class EngineWriter
    {
        internal static IWriter Get(string p_strTarget, object p_objParams)
        {
            MMWriterManager objManager = new MMWriterManager();
            Assert.True(objManager.GetWriter(new[] { p_objParams }, p_strTarget, null));
            return objManager.m_WriterObj;
        }
    }
}
