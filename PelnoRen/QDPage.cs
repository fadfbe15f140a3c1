/*
 * Groups ten TextPoint slots, one per named column. They start as null, and InitQDPage gives them
 * empty TextPoint objects.
 */
namespace PelnoRen
{
    class QDPage
    {
        /// <summary>
        /// Each slot stays null until InitQDPage runs, so reading XH.LeftX on a page that was never
        /// initialised throws.
        /// </summary>
        TextPoint _XH = null;
        TextPoint _HWMC = null;
        TextPoint _GGXH = null;
        TextPoint _JLDW = null;
        TextPoint _SL = null;
        TextPoint _DJ = null;
        TextPoint _JE = null;
        TextPoint _Rate = null;
        TextPoint _SE = null;
        TextPoint _XJ = null;
        public TextPoint XH { get => _XH; set => _XH = value; }
        public TextPoint HWMC { get => _HWMC; set => _HWMC = value; }
        public TextPoint GGXH { get => _GGXH; set => _GGXH = value; }
        public TextPoint JLDW { get => _JLDW; set => _JLDW = value; }
        public TextPoint SL { get => _SL; set => _SL = value; }
        public TextPoint DJ { get => _DJ; set => _DJ = value; }
        public TextPoint JE { get => _JE; set => _JE = value; }
        public TextPoint Rate { get => _Rate; set => _Rate = value; }
        public TextPoint SE { get => _SE; set => _SE = value; }
        public TextPoint XJ { get => _XJ; set => _XJ = value; }
        /// <summary>
        /// qdPage must already be an instance because only its properties are assigned; a null
        /// argument throws NullReferenceException. Each call replaces all ten slots with fresh
        /// objects and discards any coordinates stored before.
        /// </summary>
        public static void InitQDPage(ref QDPage qdPage)
        {
            qdPage.XH = new TextPoint();
            qdPage.HWMC = new TextPoint();
            qdPage.GGXH = new TextPoint();
            qdPage.JLDW = new TextPoint();
            qdPage.SL = new TextPoint();
            qdPage.DJ = new TextPoint();
            qdPage.JE = new TextPoint();
            qdPage.Rate = new TextPoint();
            qdPage.SE = new TextPoint();
            qdPage.XJ = new TextPoint();
        }
    }
}
