/*
 * Groups one TextPoint per invoice field: header, buyer, seller, totals, signers and the
 * detail-table cells labelled in the comments below. The properties are plain get/set pairs with
 * no checks, so every field stays null until one of the two static initializers fills it.
 * InitFPPage fills the header, party, totals and signer fields, plus JE and Rate. InitMXPage fills
 * the detail-table fields, again including JE and Rate. A page that needs both groups must go
 * through both calls, and whichever runs second leaves its own new JE and Rate objects in place.
 */
namespace PelnoRen
{
    /// <summary>
    /// No constructor is defined, so new FPPage() leaves every property null; call InitFPPage
    /// and/or InitMXPage before reading any of them.
    /// </summary>
    class FPPage
    {
        /************************电子发票(专用发票、收据)*************************/
        //////////发票类型
        private TextPoint _FPLX;
        /// <summary>
        /// Each property only stores and returns its backing field, so assigning null is accepted
        /// and later readers have to expect it.
        /// </summary>
        public TextPoint FPLX
        {
            get { return _FPLX; }
            set { _FPLX = value; }
        }
        //////////特殊票种
        private TextPoint _TSPZ;
        public TextPoint TSPZ
        {
            get { return _TSPZ; }
            set { _TSPZ = value; }
        }
        //////////发票代码
        private TextPoint _FPDM;
        public TextPoint FPDM
        {
            get { return _FPDM; }
            set { _FPDM = value; }
        }
        //////////发票号码
        private TextPoint _FPHM;
        public TextPoint FPHM
        {
            get { return _FPHM; }
            set { _FPHM = value; }
        }
        //////////开票日期
        private TextPoint _KPRQ;
        public TextPoint KPRQ
        {
            get { return _KPRQ; }
            set { _KPRQ = value; }
        }
        //////////校验码
        private TextPoint _JYM;
        public TextPoint JYM
        {
            get { return _JYM; }
            set { _JYM = value; }
        }
        //////////机器编号
        private TextPoint _JQBH;
        public TextPoint JQBH
        {
            get { return _JQBH; }
            set { _JQBH = value; }
        }
        //////////购方抬头
        private TextPoint _GFMC;
        public TextPoint GFMC
        {
            get { return _GFMC; }
            set { _GFMC = value; }
        }
        //////////购方纳税人识别号
        private TextPoint _GFSH;
        public TextPoint GFSH
        {
            get { return _GFSH; }
            set { _GFSH = value; }
        }
        //////////购方地址、电话
        private TextPoint _GFDZDH;
        public TextPoint GFDZDH
        {
            get { return _GFDZDH; }
            set { _GFDZDH = value; }
        }
        //////////购方开户行及账号
        private TextPoint _GFYHZH;
        public TextPoint GFYHZH
        {
            get { return _GFYHZH; }
            set { _GFYHZH = value; }
        }
        //////////密文
        private TextPoint _MW;
        public TextPoint MW
        {
            get { return _MW; }
            set { _MW = value; }
        }
        //////////合计金额
        private TextPoint _HJJE;
        public TextPoint HJJE
        {
            get { return _HJJE; }
            set { _HJJE = value; }
        }
        //////////合计税额
        private TextPoint _HJSE;
        public TextPoint HJSE
        {
            get { return _HJSE; }
            set { _HJSE = value; }
        }
        //////////价税合计
        private TextPoint _JSHJ;
        public TextPoint JSHJ
        {
            get { return _JSHJ; }
            set { _JSHJ = value; }
        }
        //////////销方抬头
        private TextPoint _XFMC;
        public TextPoint XFMC
        {
            get { return _XFMC; }
            set { _XFMC = value; }
        }
        //////////销方纳税人识别号
        private TextPoint _XFSH;
        public TextPoint XFSH
        {
            get { return _XFSH; }
            set { _XFSH = value; }
        }
        //////////销方地址、电话
        private TextPoint _XFDZDH;
        public TextPoint XFDZDH
        {
            get { return _XFDZDH; }
            set { _XFDZDH = value; }
        }
        //////////销方开户行及账号
        private TextPoint _XFYHZH;
        public TextPoint XFYHZH
        {
            get { return _XFYHZH; }
            set { _XFYHZH = value; }
        }
        //////////备注
        private TextPoint _BZ;
        public TextPoint BZ
        {
            get { return _BZ; }
            set { _BZ = value; }
        }
        //////////收款人
        private TextPoint _SKR;
        public TextPoint SKR
        {
            get { return _SKR; }
            set { _SKR = value; }
        }
        //////////复核人
        private TextPoint _FHR;
        public TextPoint FHR
        {
            get { return _FHR; }
            set { _FHR = value; }
        }
        //////////开票人
        private TextPoint _KPR;
        public TextPoint KPR
        {
            get { return _KPR; }
            set { _KPR = value; }
        }
        ///////////////////////////Table item//////////////////////////////
        //////////货物或应税劳务、服务名称
        private TextPoint _HWMC;
        /// <summary>
        /// From here on the fields belong to the detail table; InitFPPage never sets them, so they
        /// stay null unless InitMXPage runs.
        /// </summary>
        public TextPoint HWMC
        {
            get { return _HWMC; }
            set { _HWMC = value; }
        }
        //////////规格型号
        private TextPoint _GGXH;
        public TextPoint GGXH
        {
            get { return _GGXH; }
            set { _GGXH = value; }
        }
        //////////单位
        private TextPoint _JLDW;
        public TextPoint JLDW
        {
            get { return _JLDW; }
            set { _JLDW = value; }
        }
        //////////数量
        private TextPoint _SL;
        public TextPoint SL
        {
            get { return _SL; }
            set { _SL = value; }
        }
        //////////单价
        private TextPoint _DJ;
        public TextPoint DJ
        {
            get { return _DJ; }
            set { _DJ = value; }
        }
        //////////金额
        private TextPoint _JE;
        /// <summary>
        /// JE and Rate are the only two fields set by both initializers, and each call replaces the
        /// existing object with a new TextPoint.
        /// </summary>
        public TextPoint JE
        {
            get { return _JE; }
            set { _JE = value; }
        }
        //////////税率
        private TextPoint _Rate;
        public TextPoint Rate
        {
            get { return _Rate; }
            set { _Rate = value; }
        }
        //////////税额
        private TextPoint _SE;
        public TextPoint SE
        {
            get { return _SE; }
            set { _SE = value; }
        }
        //////////合计
        private TextPoint _HJ;
        /// <summary>
        /// HJ and XJ, like SE, are assigned only by InitMXPage.
        /// </summary>
        public TextPoint HJ
        {
            get { return _HJ; }
            set { _HJ = value; }
        }
        //////////小计
        private TextPoint _XJ;
        public TextPoint XJ
        {
            get { return _XJ; }
            set { _XJ = value; }
        }

        /// <summary>
        /// Assigns a new TextPoint to 25 properties: every header, party, totals and signer field,
        /// plus JE and Rate. The detail fields HWMC, GGXH, JLDW, SL, DJ, SE, HJ and XJ keep
        /// whatever they held before. fpPage must be non-null; the method writes only through it
        /// and never assigns fpPage itself, so the caller's variable still refers to the same
        /// object afterwards.
        /// </summary>
        public static void InitFPPage(ref FPPage fpPage)
        {

            fpPage.FPLX = new TextPoint();
            fpPage.TSPZ = new TextPoint();
            fpPage.FPDM = new TextPoint();
            fpPage.FPHM = new TextPoint();
            fpPage.KPRQ = new TextPoint();
            fpPage.JYM = new TextPoint();
            fpPage.JQBH = new TextPoint();
            fpPage.GFMC = new TextPoint();
            fpPage.GFSH = new TextPoint();
            fpPage.GFDZDH = new TextPoint();
            fpPage.GFYHZH = new TextPoint();
            fpPage.MW = new TextPoint();
            fpPage.HJJE = new TextPoint();
            fpPage.HJSE = new TextPoint();
            fpPage.JSHJ = new TextPoint();
            fpPage.XFMC = new TextPoint();
            fpPage.XFSH = new TextPoint();
            fpPage.XFDZDH = new TextPoint();
            fpPage.XFYHZH = new TextPoint();
            fpPage.BZ = new TextPoint();
            fpPage.SKR = new TextPoint();
            fpPage.FHR = new TextPoint();
            fpPage.KPR = new TextPoint();
            // Any TextPoint already held in JE or Rate, for example one set by an earlier
            // InitMXPage, is dropped here.
            fpPage.JE = new TextPoint();
            fpPage.Rate = new TextPoint();
        }
        /// <summary>
        /// Assigns a new TextPoint to the ten detail-table properties and leaves every header field
        /// untouched, so calling it again on a page resets only those ten. As with InitFPPage,
        /// fpPage must be non-null and is never reassigned.
        /// </summary>
        public static void InitMXPage(ref FPPage fpPage)
        {
            fpPage.HWMC = new TextPoint();
            fpPage.GGXH = new TextPoint();
            fpPage.JLDW = new TextPoint();
            fpPage.SL = new TextPoint();
            fpPage.DJ = new TextPoint();
            // Replaces JE and Rate even if InitFPPage already set them; a reference taken from
            // either property before this call no longer matches what the page holds.
            fpPage.JE = new TextPoint();
            fpPage.Rate = new TextPoint();
            fpPage.SE = new TextPoint();
            fpPage.HJ = new TextPoint();
            fpPage.XJ = new TextPoint();
        }
    }
}
