using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ValteVex
{
    /// <summary>
    /// Declared with ComImport and an IUnknown base, so the GUID and the method order fix the
    /// vtable layout. Reordering or renaming-by-reordering breaks native callers. The GUID is the
    /// system's IID_IObjectSafety, which scripting hosts query for.
    /// </summary>
    [ComImport]
    [Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>
        /// PreserveSig keeps the native signature as declared: the HRESULT is the int returned,
        /// and riid is the interface ID passed by reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions);
        [MethodImpl(MethodImplOptions.PreserveSig)]
            int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionsSetMask, int dwEnabledOptions);
    }
}
