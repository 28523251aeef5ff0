using System;



namespace ZenroTra.Others
{
    class DelegateResolver
    {
        internal static System.Reflection.Module ManifestModule;
        internal delegate void ObjectHandler(object o);

        static DelegateResolver()
        {
            ManifestModule = typeof(DelegateResolver).Assembly.ManifestModule;
        }

        public DelegateResolver()
        {
        }

        /// <summary>
        /// Expects a row number in the type definition table: 0x02000000 is the metadata table
        /// prefix for TypeDef.
        /// </summary>
        internal static void ResolveDelegates(int typeToken)
        {
            Type type = ManifestModule.ResolveType(0x02000000 + typeToken);
            System.Reflection.FieldInfo[] fields = type.GetFields();
            foreach (System.Reflection.FieldInfo field in fields)
            {
                // Each field's row number is reused with the MethodDef prefix 0x06000000, so every
                // field must line up with a method of the same row number.
                System.Reflection.MethodInfo method = (System.Reflection.MethodInfo)ManifestModule.ResolveMethod(field.MetadataToken + 0x06000000);
                field.SetValue(null, Delegate.CreateDelegate(type, method));
            }
        }
    }
}
