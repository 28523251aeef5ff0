using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader2;

namespace NSFReader
{
    /// <summary>Factory the reader manager finds by name in NSFReader.dll.</summary>
    public class NSFFactory : IReaderFactory
    {
        /// <summary>p_objArgs[0] is the NSFCreateParam; p_objArgs[1] (an identifier string) is not used.</summary>
        public override IReader2 CreateInstance(object[] p_objArgs)
        {
            return new NSFReader((NSFCreateParam)p_objArgs[0]);
        }
    }
}
