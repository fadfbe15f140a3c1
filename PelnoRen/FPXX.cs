/*
 * Holds one invoice's header-level values as strings: type, code and number, issue date, buyer and
 * seller details, the three totals, signers, remarks, machine number, cipher text and check code.
 * Every property is a plain get/set pair, so values are stored exactly as assigned, with no
 * trimming, parsing or validation, and unset ones stay null. HJJE, HJSE and JSHJ are text too, so
 * any arithmetic or comparison must parse them first. Names differ from FPPage: buyer and seller
 * use GMF_ and XSF_ prefixes, the cipher text is FPMW rather than MW, and SDFPHM has no
 * counterpart there.
 */
using System;

namespace PelnoRen
{
    /// <summary>
    /// There is no constructor and there are no methods, so a new instance has every property null;
    /// code reading it must handle missing values.
    /// </summary>
    class FPXX
    {

        ////////发票类型
        private String _FPLX;
        /// <summary>
        /// FPLX and TSPZ are free text here, while FPPage keeps TextPoint objects under the same
        /// names.
        /// </summary>
        public String FPLX
        {
            get { return _FPLX; }
            set { _FPLX = value; }
        }
        ////////特殊票种
        private String _TSPZ;
        public String TSPZ
        {
            get { return _TSPZ; }
            set { _TSPZ = value; }
        }
        ////////首段发票号码
        private String _SDFPHM;
        /// <summary>
        /// SDFPHM exists only in this class; FPPage has no field that corresponds to it.
        /// </summary>
        public String SDFPHM
        {
            get { return _SDFPHM; }
            set { _SDFPHM = value; }
        }
        ////////发票代码
        private String _FPDM;
        public String FPDM
        {
            get { return _FPDM; }
            set { _FPDM = value; }
        }
        ////////发票号码
        private String _FPHM;
        public String FPHM
        {
            get { return _FPHM; }
            set { _FPHM = value; }
        }
        ////////开票日期
        private String _KPRQ;
        public String KPRQ
        {
            get { return _KPRQ; }
            set { _KPRQ = value; }
        }
        ////////购买方名称
        private String _GMF_MC;
        public String GMF_MC
        {
            get { return _GMF_MC; }
            set { _GMF_MC = value; }
        }
        ////////购买方纳税人识别号
        private String _GMF_NSRSBH;
        public String GMF_NSRSBH
        {
            get { return _GMF_NSRSBH; }
            set { _GMF_NSRSBH = value; }
        }
        ////////购买方地址 电话
        private String _GMF_DZDH;
        public String GMF_DZDH
        {
            get { return _GMF_DZDH; }
            set { _GMF_DZDH = value; }
        }
        ////////购买方银行 账号
        private String _GMF_YHZH;
        public String GMF_YHZH
        {
            get { return _GMF_YHZH; }
            set { _GMF_YHZH = value; }
        }
        ////////销售方名称
        private String _XSF_MC;
        public String XSF_MC
        {
            get { return _XSF_MC; }
            set { _XSF_MC = value; }
        }
        ////////销售方纳税人识别号
        private String _XSF_NSRSBH;
        public String XSF_NSRSBH
        {
            get { return _XSF_NSRSBH; }
            set { _XSF_NSRSBH = value; }
        }
        ////////销售方地址 电话
        private String _XSF_DZDH;
        public String XSF_DZDH
        {
            get { return _XSF_DZDH; }
            set { _XSF_DZDH = value; }
        } 
        ////////销售方银行 账号
        private String _XSF_YHZH;
        public String XSF_YHZH
        {
            get { return _XSF_YHZH; }
            set { _XSF_YHZH = value; }
        }
        ////////金额合计
        private String _HJJE;
        /// <summary>
        /// Totals keep whatever format the setter was given, and nothing here checks that HJJE plus
        /// HJSE equals JSHJ.
        /// </summary>
        public String HJJE
        {
            get { return _HJJE; }
            set { _HJJE = value; }
        }
        ////////税额合计
        private String _HJSE;
        public String HJSE
        {
            get { return _HJSE; }
            set { _HJSE = value; }
        }
        ////////价税合计
        private String _JSHJ;
        public String JSHJ
        {
            get { return _JSHJ; }
            set { _JSHJ = value; }
        }
        ////////开票人
        private String _KPR;
        public String KPR
        {
            get { return _KPR; }
            set { _KPR = value; }
        }
        ////////收款人
        private String _SKR;
        public String SKR
        {
            get { return _SKR; }
            set { _SKR = value; }
        }
        ////////复核人
        private String _FHR;
        public String FHR
        {
            get { return _FHR; }
            set { _FHR = value; }
        }
        ////////备注
        private String _BZ;
        public String BZ
        {
            get { return _BZ; }
            set { _BZ = value; }
        }
        ////////机器编号
        private String _JQBH;
        public String JQBH
        {
            get { return _JQBH; }
            set { _JQBH = value; }
        }
        ////////发票密文
        private String _FPMW;
        /// <summary>
        /// Called FPMW here but MW in FPPage, so any code pairing the two classes has to map these
        /// names itself.
        /// </summary>
        public String FPMW
        {
            get { return _FPMW; }
            set { _FPMW = value; }
        }
        ////////校验码
        private String _JYM;
        public String JYM
        {
            get { return _JYM; }
            set { _JYM = value; }
        }
    }
}
