using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ValteVex
{
    /// <summary>
    /// Declared with ComImport and an IUnknown base, so the GUID and the method order fix the
    /// vtable layout. Reordering or renaming-by-reordering breaks native callers.
    /// </summary>
    [ComImport]
    [Guid("39BD9A1F-557F-49D1-8C1D-5A164FB9D0FA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>
        /// PreserveSig keeps the native signature as declared instead of mapping a failure HRESULT
        /// to an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
            void GetInterfacceSafyOptions(int riid, out int pdwSupportedOptions, out int pdwEnabledOptions);
        [MethodImpl(MethodImplOptions.PreserveSig)]
            void SetInterfaceSafetyOptions(int riid, int dwOptionsSetMask, int dwEnabledOptions);
    }
}
