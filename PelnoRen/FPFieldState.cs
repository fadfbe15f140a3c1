/*
 * Process-wide static fields used while reading invoice fields. There are ten integer status
 * markers, one per header field, X and Y positions for the buyer and seller fields, and X
 * positions for three signer fields, all starting at zero. Constants hold the Chinese names of
 * each invoice field. InitFPFieldState sets every marker and position back to zero and also resets
 * two fields of MXFieldState. Being static, these values are shared by all callers and keep their
 * values from one invoice to the next until the reset runs.
 */
namespace PelnoRen
{
    //函数功能：发票字段状态
    class FPFieldState
    {
        //发票处理标识
        public static int gfmcstate = 0;
        /// <summary>
        /// Each of these counters covers one header field: buyer name, tax number, address-phone
        /// and bank account, cipher text, the four matching seller fields, and the remark. All ten
        /// are reset to 0 by InitFPFieldState.
        /// </summary>
        public static int gfshstate = 0;
        public static int gfdzdhstate = 0;
        public static int gfyhzhstate = 0;
        public static int mwstate = 0;
        public static int xfmcstate = 0;
        public static int xfshstate = 0;
        public static int xfdzdhstate = 0;
        public static int xfyhzhstate = 0;
        public static int bzstate = 0;
        //购方名称X坐标
        public static float gfmcX = 0;
        //购方名称Y坐标
        public static float gfmcY = 0;
        //购方税号X坐标
        public static float gfshX = 0;
        //购方税号Y坐标	
        public static float gfshY = 0;
        //购方地址电话X坐标	
        public static float gfdzdhX = 0;
        //购方地址电话Y坐标	
        public static float gfdzdhY = 0;
        //购方银行账号X坐标	
        public static float gfyhzhX = 0;
        //购方银行账号Y坐标	
        public static float gfyhzhY = 0;
        //销方名称X坐标	
        public static float xfmcX = 0;
        //销方名称Y坐标	
        public static float xfmcY = 0;
        //销方税号X坐标	
        public static float xfshX = 0;
        //销方税号Y坐标	
        public static float xfshY = 0;
        //销方地址电话X坐标	
        public static float xfdzdhX = 0;
        //销方地址电话Y坐标	
        public static float xfdzdhY = 0;
        //销方银行账号X坐标	
        public static float xfyhzhX = 0;
        //销方银行账号Y坐标	
        public static float xfyhzhY = 0;
        //收款人X坐标
        public static float skrX = 0;
        //复核人X坐标
        public static float fhrX = 0;
        //开票人X坐标
        public static float kprX = 0;
        //发票字段常量
        //发票类型
        public const string FPFPLXFIELDNAME = "发票类型";
        //发票代码
        public const string FPFPDMFIELDNAME = "发票代码";
        //发票号码
        public const string FPFPHMFIELDNAME = "发票号码";
        //开票日期
        public const string FPKPRQFIELDNAME = "开票日期";
        //校验码
        public const string FPJYMFIELDNAME = "校验码";
        //机器编号
        public const string FPJQBHFIELDNAME = "机器编号";
        //购方名称
        public const string FPGFMCFIELDNAME = "购方名称";
        //购方税号
        public const string FPGFSHFIELDNAME = "购方税号";
        //购方地址电话
        public const string FPGFDZDHFIELDNAME = "购方地址电话";
        //购方银行账号
        public const string FPGFYHZHFIELDNAME = "购方银行账号";
        //密文
        public const string FPMWFIELDNAME = "密文";
        //销方名称
        public const string FPXFMCFIELDNAME = "销方名称";
        //销方税号
        public const string FPXFSHFIELDNAME = "销方税号";
        //销方地址电话
        public const string FPXFDZDHFIELDNAME = "销方地址电话";
        //销方银行账号
        public const string FPXFYHZHFIELDNAME = "销方银行账号";
        //备注
        public const string FPBZFIELDNAME = "备注";
        //收款人
        public const string FPSKRFIELDNAME = "收款人";
        //复核人
        public const string FPFHRFIELDNAME = "复核人";
        //开票人
        public const string FPKPRFIELDNAME = "开票人";
        //合计金额
        public const string FPHJJEFIELDNAME = "合计金额";
        //合计税额
        public const string FPHJSEFIELDNAME = "合计税额";
        //价税合计
        public const string FPJSHJFIELDNAME = "价税合计";
        //特殊票种
        public const string FPTSPZFIELDNAME = "特殊票种";
        //函数功能：初始化发票字段处理状标识
        public static void InitFPFieldState()
        {
            //发票处理标识
            gfmcstate = 0;
            // Every status marker and every coordinate above is zeroed here, together with
            // MXFieldState.hwmcQSX and MXFieldState.hjse. The field-name constants are fixed and
            // need no reset.
            gfshstate = 0;
            gfdzdhstate = 0;
            gfyhzhstate = 0;
            mwstate = 0;
            xfmcstate = 0;
            xfshstate = 0;
            xfdzdhstate = 0;
            xfyhzhstate = 0;
            bzstate = 0;
            //纵坐标
            MXFieldState.hwmcQSX = 0;
            //合计税额
            MXFieldState.hjse = 0;
            //购方名称X坐标
            gfmcX = 0;
            //购方名称Y坐标
            gfmcY = 0;
            //购方税号X坐标
            gfshX = 0;
            //购方税号Y坐标	
            gfshY = 0;
            //购方地址电话X坐标	
            gfdzdhX = 0;
            //购方地址电话Y坐标	
            gfdzdhY = 0;
            //购方银行账号X坐标	
            gfyhzhX = 0;
            //购方银行账号Y坐标	
            gfyhzhY = 0;
            //销方名称X坐标	
            xfmcX = 0;
            //销方名称Y坐标	
            xfmcY = 0;
            //销方税号X坐标	
            xfshX = 0;
            //销方税号Y坐标	
            xfshY = 0;
            //销方地址电话X坐标	
            xfdzdhX = 0;
            //销方地址电话Y坐标	
            xfdzdhY = 0;
            //销方银行账号X坐标	
            xfyhzhX = 0;
            //销方银行账号Y坐标	
            xfyhzhY = 0;
            //收款人X坐标
            skrX = 0;
            //复核人X坐标
            fhrX = 0;
            //开票人X坐标
            kprX = 0;
        }
    }
}
