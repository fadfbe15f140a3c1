/*
 * Keeps detail-table state in static fields that every caller in the process shares: five int
 * state values, twelve float values and the column label constants. MXState holds the same values
 * per instance. SetMXState copies the statics into an MXState and SetMXFieldState copies one back,
 * so a caller can save the shared state and restore it later. The two Init methods zero either the
 * statics or an MXState, and their flag limits the reset to the HWMC and GGXH values.
 */
using System;

namespace PelnoRen
{
    class MXFieldState
    {
        public static int hwmcstate;
        public static int ggxhstate;
        public static int jldwstate;
        public static int slstate;
        public static int djstate;
        /// <summary>
        /// hwmcQSX and hjse are copied by both Set methods, but neither Init method zeros them, so
        /// they keep their last value across resets.
        /// </summary>
        public static float hwmcQSX;
        public static float hwmcX;
        public static float ggxhX;
        public static float ggxhW;
        public static float jldwX;
        public static float slX;
        public static float slW;
        public static float djX;
        public static float djW;
        public static float jeX;
        public static float slvX;
        public static float hjse;

        /// <summary>
        /// Label texts for the detail section and its columns; the column labels use the same
        /// wording as FPPage's table-item comments.
        /// </summary>
        public const String MXFIELDNAME = "明细";
        public const String MXHWMCFIELDNAME = "货物或应税劳务、服务名称";
        public const String MXGGXHFIELDNAME = "规格型号";
        public const String MXDWFIELDNAME = "单位";
        public const String MXSLFIELDNAME = "数量";
        public const String MXDJFIELDNAME = "单价";
        public const String MXJEFIELDNAME = "金额";
        public const String MXRATEFIELDNAME = "税率";
        public const String MXSEFIELDNAME = "税额";

        /// <summary>
        /// With bHWMCFlag true, only hwmcstate, ggxhstate, hwmcX, ggxhX and ggxhW go to zero, and
        /// the jldw, sl, dj, je and slv values survive. With false, the default, fifteen fields are
        /// zeroed.
        /// </summary>
        public static void InitMXFieldState(Boolean bHWMCFlag = false)
        {
            if (bHWMCFlag)
            {
                hwmcstate = 0;
                ggxhstate = 0;
                hwmcX = 0.0f;
                ggxhX = 0.0f;
                ggxhW = 0.0f;
                return;
            }


            hwmcstate = 0;
            ggxhstate = 0; 
            jldwstate = 0;
            slstate = 0;
            djstate = 0;
            hwmcX = 0.0f;
            ggxhX = 0.0f;
            ggxhW = 0.0f;
            jldwX = 0.0f;
            slX = 0.0f;
            slW = 0.0f;
            djX = 0.0f;
            djW = 0.0f;
            jeX = 0.0f;
            slvX = 0.0f; 
        }
        /// <summary>
        /// Overwrites all seventeen shared fields from mxState, so any value held only in the
        /// statics is lost; mxState must be non-null.
        /// </summary>
        public static void SetMXFieldState(MXState mxState)
        {
            hwmcstate = mxState.HWMCSTATE;
            ggxhstate = mxState.GGXHSTATE;
            jldwstate = mxState.JLDWSTATE;
            slstate = mxState.SLSTATE;
            djstate = mxState.DJSTATE;
            hwmcQSX = mxState.HWMCQSX;
            hwmcX = mxState.HWMCX;
            ggxhX = mxState.GGXHX;
            ggxhW = mxState.GGXHW;
            jldwX = mxState.JLDWX;
            slX = mxState.SLX;
            slW = mxState.SLW;
            djX = mxState.DJX;
            djW = mxState.DJW;
            jeX = mxState.JEX;
            slvX = mxState.SLVX;
            hjse = mxState.HJSE;
        }
        /// <summary>
        /// Performs the same reset as InitMXFieldState, but on the given MXState instead of the
        /// statics, which stay untouched. Writes go to the object mxState refers to, which must be
        /// non-null.
        /// </summary>
        public static void InitMXState(Boolean bHWMCFlag, ref MXState mxState)
        {

            if (bHWMCFlag)
            {
                mxState.HWMCSTATE = 0;
                mxState.GGXHSTATE = 0;
                mxState.HWMCX = 0.0f;
                mxState.GGXHX = 0.0f;
                mxState.GGXHW = 0.0f;
                return;
            }


            mxState.HWMCSTATE = 0;
            mxState.GGXHSTATE = 0;
            mxState.JLDWSTATE = 0;
            mxState.SLSTATE = 0;
            mxState.DJSTATE = 0;
            mxState.HWMCX = 0.0f;
            mxState.GGXHX = 0.0f;
            mxState.GGXHW = 0.0f;
            mxState.JLDWX = 0.0f;
            mxState.SLX = 0.0f;
            mxState.SLW = 0.0f;
            mxState.DJX = 0.0f;
            mxState.DJW = 0.0f;
            mxState.JEX = 0.0f;
            mxState.SLVX = 0.0f;
        }
        /// <summary>
        /// Snapshots all seventeen shared fields into mxState; passing that object to
        /// SetMXFieldState later restores exactly these values.
        /// </summary>
        public static void SetMXState(ref MXState mxState)
        {
            mxState.HWMCSTATE = hwmcstate;
            mxState.GGXHSTATE = ggxhstate;
            mxState.JLDWSTATE = jldwstate;
            mxState.SLSTATE = slstate;
            mxState.DJSTATE = djstate;
            mxState.HWMCQSX = hwmcQSX;
            mxState.HWMCX = hwmcX;
            mxState.GGXHX = ggxhX;
            mxState.GGXHW = ggxhW;
            mxState.JLDWX = jldwX;
            mxState.SLX = slX;
            mxState.SLW = slW;
            mxState.DJX = djX;
            mxState.DJW = djW;
            mxState.JEX = jeX;
            mxState.SLVX = slvX;
            mxState.HJSE = hjse;
        }
    }
}
