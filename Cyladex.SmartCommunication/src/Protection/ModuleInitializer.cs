/*
 * The static constructor, instance constructor and Initialize all have empty bodies, and
 * NoInlining keeps each one a separate method that the JIT does not inline.
 */
using System.Runtime.CompilerServices;

namespace Protection;

internal class ModuleInitializer
{
    private static bool initialized;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static ModuleInitializer()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ModuleInitializer()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void Initialize()
    {
    }
}
