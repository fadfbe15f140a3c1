/*
 * Holds nine Chinese label strings and a routine that sets fifteen static fields of MXFieldState
 * back to zero.
 */
using org.apache.pdfbox.pdmodel.font;
using org.apache.pdfbox.util;

namespace PelnoRen
{
class QDFieldState
    {
        public const string QDFIELDNAME = "清单";
        public const string QDHWMCFIELDNAME = "货物(劳务)名称";
        public const string QDGGXHFIELDNAME = "规格型号";
        public const string QDDWFIELDNAME = "单位";
        public const string QDSLFIELDNAME = "数量";
        public const string QDDJFIELDNAME = "单价";
        public const string QDJEFIELDNAME = "金额";
        public const string QDRATEFIELDNAME = "税率";
        public const string QDSEFIELDNAME = "税额";
        /// <summary>
        /// These are shared static fields, not per-instance state. Any code that reads them sees
        /// zeros until it fills them again, and every caller in the process shares the same values.
        /// </summary>
        public static void InitQDFieldState()
        {
            MXFieldState.hwmcstate = 0;
            MXFieldState.ggxhstate = 0;
            MXFieldState.jldwstate = 0;
            MXFieldState.slstate = 0;
            MXFieldState.djstate = 0;
            MXFieldState.hwmcX = 0;
            MXFieldState.ggxhX = 0;
            MXFieldState.ggxhW = 0;
            MXFieldState.jldwX = 0;
            MXFieldState.slX = 0;
            MXFieldState.slW = 0;
            MXFieldState.djX = 0;
            MXFieldState.djW = 0;
            MXFieldState.jeX = 0;
            MXFieldState.slvX = 0;
        }
  }
}
