/*
 * Holds one copy of the detail-table state that MXFieldState keeps in static fields, as five int
 * and twelve float properties with matching names, so the state can be stored per object.
 * MXFieldState copies it in and out: SetMXState fills it from the statics, and SetMXFieldState
 * pushes it back. InitMXState zeros it fully or, with the flag set, only the HWMC and GGXH
 * entries.
 */
namespace PelnoRen
{
    /// <summary>
    /// A new instance starts with all seventeen values at zero, and the properties accept any value
    /// without checks.
    /// </summary>
    class MXState
    {
        public int HWMCSTATE
        {
            get { return hwmcstate_; }
            set { hwmcstate_ = value; }
        }
        public int GGXHSTATE
        {
            get { return ggxhstate_; }
            set { ggxhstate_ = value; }
        }

        public int JLDWSTATE
        {
            get { return jldwstate_; }
            set { jldwstate_ = value; }
        }

        public int SLSTATE
        {
            get { return slstate_; }
            set { slstate_ = value; }
        }

        public int DJSTATE
        {
            get { return djstate_; }
            set { djstate_ = value; }
        }

        /// <summary>
        /// InitMXState never clears HWMCQSX or HJSE, so a reused instance keeps these two from
        /// earlier use.
        /// </summary>
        public float HWMCQSX
        {
            get { return hwmcQSX_; }
            set { hwmcQSX_ = value; }
        }

        public float HWMCX
        {
            get { return hwmcX_; }
            set { hwmcX_ = value; }
        }
        public float GGXHX
        {
            get { return ggxhX_; }
            set { ggxhX_ = value; }
        }
        public float GGXHW
        {
            get { return ggxhW_; }
            set { ggxhW_ = value; }
        }

        public float JLDWX
        {
            get { return jldwX_; }
            set { jldwX_ = value; }
        }

        public float SLX
        {
            get { return slX_; }
            set { slX_ = value; }
        }

        public float SLW
        {
            get { return slW_; }
            set { slW_ = value; }
        }

        public float DJX
        {
            get { return djX_; }
            set { djX_ = value; }
        }

        public float DJW
        {
            get { return djW_; }
            set { djW_ = value; }
        }

        public float JEX
        {
            get { return jeX_; }
            set { jeX_ = value; }
        }

        public float SLVX
        {
            get { return slvX_; }
            set { slvX_ = value; }
        }

        public float HJSE
        {
            get { return hjse_; }
            set { hjse_ = value; }
        }

        /// <summary>
        /// Backing fields for the properties above, one each, named like MXFieldState's statics
        /// with a trailing underscore.
        /// </summary>
        private int hwmcstate_;
        private int ggxhstate_;
        private int jldwstate_;
        private int slstate_;
        private int djstate_;
        private float hwmcQSX_;
        private float hwmcX_;
        private float ggxhX_;
        private float ggxhW_;
        private float jldwX_;
        private float slX_;
        private float slW_;
        private float djX_;
        private float djW_;
        private float jeX_;
        private float slvX_;
        private float hjse_;
    }
}
