// Stand-in for the maker's SYSLocalLibrary (not served by any registry): reads the program's
// localised strings from an embedded .resources file. The framework's ResourceManager does the work.
using System.Reflection;
using System.Resources;

namespace SYSLocalLibrary
{
    public class ClassResourceManager : ResourceManager
    {
        public ClassResourceManager(string p_strBaseName, Assembly p_objAssembly)
            : base(p_strBaseName, p_objAssembly)
        {
        }
    }
}
