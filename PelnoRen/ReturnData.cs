/*
 * Carries the result of analysing one document: a status code, a message and twelve other string
 * fields. Program passes it by ref to the file analysers and then serialises it through
 * CommonFun.GetReturnJsonData. Its field names parallel elements of XmlFPData.
 */
using System;
namespace PelnoRen
{
    class ReturnData
    {
        /// <summary>
        /// All fields start null; InitData gives most of them empty strings.
        /// </summary>
        String _strCode = null;
        String _strFPLX = null;
        String _strTSPZ = null;
        String _strSDFPHM = null;
        String _strFPDM = null;
        String _strFPHM = null;
        String _strGFMC = null;
        String _strGFSH = null;
        String _strXFMC = null;
        String _strXFSH = null;
        String _strJQBH = null;
        String _strKPRQ = null;
        String _strXmlData = null;
        String _strMsg = null;
        public string strCode { get => _strCode; set => _strCode = value; }
        public string strFPLX { get => _strFPLX; set => _strFPLX = value; }
        public string strTSPZ { get => _strTSPZ; set => _strTSPZ = value; }
        public string strSDFPHM { get => _strSDFPHM; set => _strSDFPHM = value; }
        public string strFPDM { get => _strFPDM; set => _strFPDM = value; }
        public string strFPHM { get => _strFPHM; set => _strFPHM = value; }
        public string strGFMC { get => _strGFMC; set => _strGFMC = value; }
        public string strGFSH { get => _strGFSH; set => _strGFSH = value; }
        public string strXFMC { get => _strXFMC; set => _strXFMC = value; }
        public string strXFSH { get => _strXFSH; set => _strXFSH = value; }
        public string strJQBH { get => _strJQBH; set => _strJQBH = value; }
        public string strKPRQ { get => _strKPRQ; set => _strKPRQ = value; }
        public string strXmlData { get => _strXmlData; set => _strXmlData = value; }
        public string strMsg { get => _strMsg; set => _strMsg = value; }

        /// <summary>
        /// Sets strCode to "0" and eleven fields to empty strings. strFPLX and strTSPZ are not
        /// touched, so after the call they stay null or keep earlier values. Program's early error
        /// replies do not call this method; they carry strCode "1".
        /// </summary>
        public void InitData()
        {
            strCode = "0";
            strSDFPHM = String.Empty;
            strFPDM = String.Empty;
            strFPHM = String.Empty;
            strGFMC = String.Empty;
            strGFSH = String.Empty;
            strXFMC = String.Empty;
            strXFSH = String.Empty;
            strJQBH = String.Empty;
            strKPRQ = String.Empty;
            strXmlData = String.Empty;
            strMsg = String.Empty;
         }
    }
}
