/*
 * A plain holder of fourteen string properties for one row of data, with no parsing or checks.
 * Every value is null until a caller sets it.
 */
using System;

namespace PelnoRen
{
    /// <summary>
    /// Every property is a string, so nothing here checks format. An assigned value keeps its exact
    /// text, and a value never set reads as null rather than an empty string.
    /// </summary>
    class QDXX
    {
        String _SPMC = null;
        String _GGXH = null;
        String _JLDW = null;
        String _SL = null;
        String _DJ = null;
        String _JE = null;
        String _SLV = null;
        String _SE = null;
        String _SPBM = null;
        String _QYSPBM = null;
        String _SYYHZCBZ = null;
        String _LSLBZ = null;
        String _YHZCSM = null;
        String _KCE = null;
        /// <summary>
        /// Each property forwards to the backing field of the same name with a leading underscore.
        /// </summary>
        public string SPMC { get => _SPMC; set => _SPMC = value; }
        public string GGXH { get => _GGXH; set => _GGXH = value; }
        public string JLDW { get => _JLDW; set => _JLDW = value; }
        public string SL { get => _SL; set => _SL = value; }
        public string DJ { get => _DJ; set => _DJ = value; }
        public string JE { get => _JE; set => _JE = value; }
        public string SLV { get => _SLV; set => _SLV = value; }
        public string SE { get => _SE; set => _SE = value; }
        public string SPBM { get => _SPBM; set => _SPBM = value; }
        public string QYSPBM { get => _QYSPBM; set => _QYSPBM = value; }
        public string SYYHZCBZ { get => _SYYHZCBZ; set => _SYYHZCBZ = value; }
        public string LSLBZ { get => _LSLBZ; set => _LSLBZ = value; }
        public string YHZCSM { get => _YHZCSM; set => _YHZCSM = value; }
        public string KCE { get => _KCE; set => _KCE = value; }
    }
}
