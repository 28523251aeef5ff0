// Stand-in for SautinSoft's UseOffice (a converter that drives an installed Office; not served by any
// registry). The CSV writer keeps one in a field that nothing fills and only disposes it, so the
// stand-in holds nothing to release.
using System;

namespace SautinSoft
{
    public class UseOffice : IDisposable
    {
        public void Dispose() { }
    }
}
