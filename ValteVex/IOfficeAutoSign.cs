/*
 * Dual COM interface for automatic signing: an invisible signature, a Word seal placed by keyword,
 * or an Excel seal placed by sheet, row and column.
 */
using System;
using System.Runtime.InteropServices;
namespace ValteVex
{
    [Guid("EC816A17-6024-4434-A8F6-545268259C69")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IOfficeAutoSign
    {
        /// <summary>
        /// The signing methods take no source file, so the source and output come from
        /// SetSignParameter.
        /// </summary>
        long AutoSignInitialize();
        void SetSignParameter(string srcFile, string savePath, string hashAlgo, bool revInfoIncludeFlag, string tsaURL, string tsaHashAlgo);
        void AutoSignatureInvisibility();
        long AutoSealWord(string selMode, int sealNum, string keyWord, int width, int height);
        long AutoSealExcel(string selMode, int sealNum, string sheetName, int rowNum, int colNum, int width, int height);
    }
}
