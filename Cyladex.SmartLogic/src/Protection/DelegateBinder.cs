/*
 * Fills the static fields of the type at TypeDef row typemdt with delegates of that type, each
 * bound to the method whose token shares the field's row.
 */
using System;
using System.Reflection;

namespace Protection
{
    internal class DelegateBinder
    {
        internal static Module ManifestModule;

        internal delegate void ObjectCallback(object o);

        static DelegateBinder()
        {
            ManifestModule = typeof(DelegateBinder).Assembly.ManifestModule;
        }

        internal static void BindDelegates(int typemdt)
        {
            Type t = ManifestModule.ResolveType(0x2000000 + typemdt);
            foreach (FieldInfo fi in t.GetFields())
            {
                // Adding 0x6000000 to a 0x04 field token gives a 0x0A member-reference token.
                MethodInfo md = (MethodInfo)ManifestModule.ResolveMethod(fi.MetadataToken + 0x6000000);
                fi.SetValue(null, Delegate.CreateDelegate(t, md));
            }
        }
    }
}
