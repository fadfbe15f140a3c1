/*
 * Holds one item row as fourteen string properties, each a plain get/set over its own private
 * field, with no validation, conversion or cross-field logic. Callers can fill the properties in
 * any order, and Clone gives a separate row object whose values can then be changed without
 * touching the source row.
 */
using System;

namespace PelnoRen
{
    /// <summary>
    /// Item-row record for output. SPMC through SE hold the table columns. SPBM through KCE are
    /// further per-item fields that have no matching column in FPPage or ItemData.
    /// </summary>
    class MXXX
    {
            /// <summary>
            /// Every backing field starts as null, so a property read before its setter runs
            /// returns null rather than an empty string. Setters store the value as given,
            /// unchecked.
            /// </summary>
            private String _SPMC;
            public String SPMC
            {
                get { return _SPMC; }
                set { _SPMC = value; }
            }
            private String _GGXH;
            public String GGXH
            {
                get { return _GGXH; }
                set { _GGXH = value; }
            }
            private String _JLDW;
            public String JLDW
            {
                get { return _JLDW; }
                set { _JLDW = value; }
            }
            private String _SL;
            public String SL
            {
                get { return _SL; }
                set { _SL = value; }
            }
            private String _DJ;
            public String DJ
            {
                get { return _DJ; }
                set { _DJ = value; }
            }
            private String _JE;
            public String JE
            {
                get { return _JE; }
                set { _JE = value; }
            }
            private String _SLV;
            public String SLV
            {
                get { return _SLV; }
                set { _SLV = value; }
            }
            private String _SE;
            public String SE
            {
                get { return _SE; }
                set { _SE = value; }
            }
            /// <summary>
            /// These follow the same pattern as the columns above, and nothing in this class ties
            /// them to or computes them from the column values.
            /// </summary>
            private String _SPBM;
            public String SPBM
            {
                get { return _SPBM; }
                set { _SPBM = value; }
            }
            private String _QYSPBM;
            public String QYSPBM
            {
                get { return _QYSPBM; }
                set { _QYSPBM = value; }
            }
            private String _SYYHZCBZ;
            public String SYYHZCBZ
            {
                get { return _SYYHZCBZ; }
                set { _SYYHZCBZ = value; }
            }
            private String _LSLBZ;
            public String LSLBZ
            {
                get { return _LSLBZ; }
                set { _LSLBZ = value; }
            }
            private String _YHZCSM;
            public String YHZCSM
            {
                get { return _YHZCSM; }
                set { _YHZCSM = value; }
            }
            private String _KCE;
            public String KCE
            {
                get { return _KCE; }
                set { _KCE = value; }
            }
            /// <summary>
            /// MemberwiseClone copies each field reference into a new object of the same runtime
            /// type, so the cast holds even for a subclass. Because strings are immutable and every
            /// field is a string, assigning a property on the copy replaces only the copy's
            /// reference and leaves the original unchanged.
            /// </summary>
            public MXXX Clone()
            {
                return (MXXX)MemberwiseClone();
            }

    }
}
