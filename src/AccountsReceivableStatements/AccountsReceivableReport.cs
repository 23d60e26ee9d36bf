using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Pilot.Report.Exploitation.AccountsReceivableStatements
{
    [Description("【列表插件】应收账款对账报表【简易版】"), HotUpdate]
    public class AccountsReceivableReport : SysReportBaseService
    {
        #region 报表设置信息加载
        public override void Initialize()
        {
            base.Initialize();
            this.ReportProperty.ReportName = new LocaleValue("应收账款对账单【简易版】", this.Context.UserLocale.LCID);   // 设置报表名称
            this.ReportProperty.IsUIDesignerColumns = false;
            this.ReportProperty.ReportType = ReportType.REPORT_NORMAL;         // ReportType.REPORT_NORMAL 普通报表；  ReportType.REPORT_INTELLIGENT 分析报表
            this.IsCreateTempTableByPlugin = true;                             // 插件中创建临时表
            this.ReportProperty.IsGroupSummary = true;                        // 设置汇总栏位
            this.ReportProperty.SimpleAllCols = false;                        // 是否简化显示所有列
            this.ReportProperty.PrimaryKeyFieldName = "FID";                 // 设置主键（表格各行都有的一个字段）
            this.ReportProperty.IsDefaultOnlyDspSumAndDetailData = true;
            var decimalControlFieldList = new List<DecimalControlField>
            {
                new DecimalControlField("FDECIMALS", "OrigInvoiceAmount"),
				new DecimalControlField("FDECIMALS", "ExchangeRate"),
				new DecimalControlField("FDECIMALS", "InvoiceAmountTHB"),
				new DecimalControlField("FDECIMALS", "MonthEndExRate"),
				new DecimalControlField("FDECIMALS", "RevaluationAountInTHB"),
				new DecimalControlField("FDECIMALS", "UnrealizedGainLoss"),
            };
            this.ReportProperty.DecimalControlFieldList = decimalControlFieldList;             // 设置报表中保留控制的精度
        }

        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            base.GetReportHeaders(filter);

            ReportHeader reportHeader = new ReportHeader();

            reportHeader.AddChild("Number", new LocaleValue("序号"), SqlStorageType.SqlVarchar, true);
            reportHeader.AddChild("DATE", new LocaleValue("签订日期"), SqlStorageType.SqlDatetime, true); 
            reportHeader.AddChild("CONTRACTNUMBER", new LocaleValue("订单号"), SqlStorageType.SqlVarchar, true);
            reportHeader.AddChild("ProjectName", new LocaleValue("项目名称"), SqlStorageType.SqlVarchar, true);
            reportHeader.AddChild("OrderAmount", new LocaleValue("订单金额"), SqlStorageType.SqlDecimal, true);
            reportHeader.AddChild("ShipmentsAmount", new LocaleValue("发货金额"), SqlStorageType.SqlDecimal, true);
            reportHeader.AddChild("FBillAllAmount", new LocaleValue("退货金额"), SqlStorageType.SqlDecimal, true);
            reportHeader.AddChild("FALLAMOUNTFOR", new LocaleValue("开票金额"), SqlStorageType.SqlDecimal, true);
            reportHeader.AddChild("PaymentAmount", new LocaleValue("回款金额"), SqlStorageType.SqlVarchar, true);
            reportHeader.AddChild("ShippedDebt", new LocaleValue("已出货欠款"), SqlStorageType.SqlDecimal, true);
            reportHeader.AddChild("InvoicedDebt", new LocaleValue("已开票欠款"), SqlStorageType.SqlVarchar, true);
            reportHeader.AddChild("OwedTickets", new LocaleValue("欠票"), SqlStorageType.SqlVarchar, true);
            reportHeader.AddChild("IsEnded", new LocaleValue("是否已完结"), SqlStorageType.SqlVarchar, true);
            reportHeader.AddChild("Remark", new LocaleValue("备注"), SqlStorageType.SqlVarchar, true);
            foreach (var header in reportHeader.GetChilds())
            {
                header.Width = 160;
            }
            return reportHeader;
        }
        #endregion

        #region 数据逻辑处理
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // 读取插件过滤信息
            DynamicObject FilterInfo = filter.FilterParameter.CustomFilter;// 自定义信息的取值 表单插件传递的自定义参数列表获取【 自定义参数过滤 】
            string strFClient_Id = FilterInfo["FClient_Id"]?.ToString();                  // 关联客户
            DynamicObjectCollection FProjectObj = FilterInfo["FProject"] as DynamicObjectCollection;                       // 工程项目信息
            List<string> strFProject = FProjectObj?.Select(n => (n["FProject"] as DynamicObject)["ID"].ToString()).ToList();
            string StrFDateObj = FilterInfo["FDate"]?.ToString();//起始日期
            string strF_ALL_GROUP = FilterInfo["F_ALL_GROUP"]?.ToString();//状态

            string strFProjectIds = strFProject == null ? "" : string.Join(",", strFProject.Where(id => { long projectId; return long.TryParse(id, out projectId); }));

            base.BuilderReportSqlAndTempTable(filter, tableName);                      // 信息表 写入报表【对应临时表  tableName,  描述 该报表的数据模型列属性， 必填，否则报错】

            string fsql =
                @"/*dialect*/
            Select * INTO #TABLEXYX From 
            (Select A.FID From View_Table_Temp2 A JOIN View_Table_Temp3 B 
            on A.FCONTRACTNUMBER=B.FCONTRACTNUMBER AND A.FCREATEDATE = B.FCREATEDATE
            UNION ALL
            Select * From View_Table_Temp1) W
            Select
            CAST(ROW_NUMBER() OVER (ORDER BY A.FDate DESC) as nvarchar(MAX)) AS 'Number',
            A.FDate as 'DATE', --签订日期
            A.F_CONTRACTNUMBER as 'CONTRACTNUMBER', --订单号
            ISNULL(H.FNAME,'') as 'ProjectName', --项目名称
            ISNULL(AA.FBillAllAmount,0) as 'OrderAmount', --订单金额
            ISNULL(H2.FALLAMOUNT,0) as 'ShipmentsAmount', --发货金额
            ISNULL(H3.FBillAllAmount,0) as 'FBillAllAmount', --退货金额
            ISNULL(H4.FALLAMOUNTFOR,0) as 'FALLAMOUNTFOR', --开票金额
            ISNULL(A.F_AMOUNT,0) as 'PaymentAmount', --回款金额
            ISNULL(H2.FALLAMOUNT,0)-ISNULL(H3.FBillAllAmount,0) -ISNULL(H6.FWRITTENOFFAMOUNTFOR,0) as 'ShippedDebt', --已出货欠款
            ISNULL(H4.FALLAMOUNTFOR,0) -ISNULL(H6.FWRITTENOFFAMOUNTFOR,0) as 'InvoicedDebt', --已开票欠款
            ISNULL((ISNULL(H2.FALLAMOUNT,0)-ISNULL(H3.FBillAllAmount,0) -0)-(ISNULL(H4.FALLAMOUNTFOR,0) -0),0) as 'OwedTickets', --欠票
            CASE WHEN (ISNULL(AA.FBillAllAmount,0)-ISNULL(H3.FBillAllAmount,0)) = ISNULL(H2.FALLAMOUNT,0)
            AND (ISNULL(AA.FBillAllAmount,0)-ISNULL(H3.FBillAllAmount,0)) = ISNULL(H4.FALLAMOUNTFOR,0)
            AND (ISNULL(AA.FBillAllAmount,0)-ISNULL(H3.FBillAllAmount,0)) = ISNULL(H5.FREALRECAMOUNTFOR,0)
            THEN '已完结'
            ELSE '未完结'
            END as 'IsEnded', --是否已完结
            A.FNOTE as 'Remark' --备注
            INTO #TEMPTABLE1 --临时表
            From 
            T_SAL_ORDER A 
            JOIN
            T_SAL_ORDERFIN AA
            on A.FID = AA.FID
            LEFT JOIN
            (Select q2.FNAME,q1.* From 
            T_BAS_PREBDONE q1
            JOIN
            T_BAS_PREBDONE_L q2
            on q1.FID = q2.FID
            Where q2.FLocaleID = 2052
            AND q1.FDocumentStatus = 'C'
            AND q1.FForbidStatus = 'A') H --工程项目表（预置基础资料1）
            on H.FID = A.F_projectname
            LEFT JOIN
            (SELECT W2.FSBILLID,SUM(W1.FALLAMOUNT) as 'FALLAMOUNT' FROM 
            (Select q2.FAllAmount,q2.FENTRYID From T_SAL_DELIVERYNOTICE q1
            JOIN T_SAL_DELIVERYNOTICEENTRY_F q2
            on q1.FID = q2.FID Where q1.FDocumentStatus = 'C'
            AND q1.FCancelStatus = 'A') W1
            JOIN T_SAL_DELIVERYNOTICEENTRY_LK W2 on W1.FENTRYID = W2.FENTRYID
            Where W2.FSTABLENAME = 'T_SAL_ORDERENTRY' GROUP BY W2.FSBILLID) H2 --发货通知单
            on A.FID = H2.FSBILLID
            LEFT JOIN 
            (SELECT A1.FSBILLID,SUM(A2.FRetNoticeQty*A3.FTaxPrice) as 'FBillAllAmount' FROM 
            (SELECT W2.FSBILLID,W1.FENTRYID FROM 
            (Select q1.* From 
            T_SAL_ORDERENTRY q1
            JOIN
            T_SAL_ORDER q2
            on q1.FID = q2.FID
            Where q2.FBusinessType = 'RETURNSO'
            AND q2.FDocumentStatus = 'C') W1
            JOIN T_SAL_ORDERENTRY_LK W2 on W1.FENTRYID = W2.FENTRYID) A1
            JOIN T_SAL_ORDERENTRY_R A2 on A1.FENTRYID = A2.FENTRYID JOIN
            T_SAL_ORDERENTRY_F A3 on A2.FENTRYID = A3.FENTRYID GROUP BY A1.FSBILLID) H3 --销售订单（退货）
            on A.FID = H3.FSBILLID
            LEFT JOIN
            (SELECT W2.FSBILLID,SUM(W1.FALLAMOUNTFOR) as 'FALLAMOUNTFOR' FROM
            (Select B.FALLAMOUNTFOR,B.FENTRYID From T_AR_RECEIVABLE A
            JOIN T_AR_RECEIVABLEENTRY B on A.FID = B.FID Where A.FDocumentStatus = 'C'
            AND B.FORDERNUMBER !='' AND A.F_GeneralInvoice != 'Y') W1
            JOIN T_AR_RECEIVABLEENTRY_LK W2 on W1.FENTRYID = W2.FENTRYID 
            Where W2.FSTABLENAME = 'T_SAL_ORDERENTRY' GROUP BY W2.FSBILLID) H4 --应收单表
            on A.FID = H4.FSBILLID
            LEFT JOIN
            (Select q2.FSALEORDERNO,SUM(q1.FREALRECAMOUNTFOR) as 'FREALRECAMOUNTFOR' From T_AR_RECEIVEBILL q1
            JOIN T_AR_RECEIVEBILLENTRY q2 on q1.FID = q2.FID Where q1.FDOCUMENTSTATUS = 'C' 
            AND q1.FCancelStatus = 'A' AND q2.FSALEORDERNO != '' GROUP BY q2.FSALEORDERNO) H5 --收款单表
            on A.FBILLNO = H5.FSALEORDERNO
            LEFT JOIN 
            (Select a1.F_CONTRACTNUMBER,SUM(a2.FWRITTENOFFAMOUNTFOR) as 'FWRITTENOFFAMOUNTFOR' From T_AR_RECEIVEBILL a1 JOIN T_AR_RECEIVEBILLENTRY a2 on a1.FID = a2.FID
            WHere a1.F_CONTRACTNUMBER!='' GROUP BY a1.F_CONTRACTNUMBER) H6
            on H6.F_CONTRACTNUMBER = A.F_CONTRACTNUMBER
            Where A.FDocumentStatus = 'C' AND A.FBusinessType = 'NORMAL' AND A.FID in (Select * From #TABLEXYX)";

            // 根据筛选条件设置需要拼接查询语句
            long clientId;
            if (!string.IsNullOrEmpty(strFClient_Id) && strFClient_Id != "0" && long.TryParse(strFClient_Id, out clientId))
            {
                fsql += string.Format(" AND A.FCustId in ({0})", clientId);
            }
            if (!string.IsNullOrEmpty(strFProjectIds))
            {
                fsql += string.Format(" AND A.F_projectname in ({0})", strFProjectIds);
            }
            DateTime filterDate;
            if (!string.IsNullOrEmpty(StrFDateObj) && DateTime.TryParse(StrFDateObj, out filterDate))
            {
                fsql += string.Format(" AND A.FAPPROVEDATE < DATEADD(DAY, 1, EOMONTH('{0}'))", filterDate.ToString("yyyy-MM-dd"));
            }

            fsql += ";"; //上面 号1临时表插入查询条件语句

            fsql +=
            @"/*dialect*/
            Select * INTO #TEMPTABLE2 From #TEMPTABLE1
            Where 1=1";
            if (!string.IsNullOrEmpty(strF_ALL_GROUP) && strF_ALL_GROUP == "2")
            {
                fsql += " AND IsEnded = '未完结'";
            }
            fsql += ";"; //上面 号1临时表插入查询条件语句

            // 添加合计行
            fsql +=
            @"/*dialect*/
            Select * INTO #TEMPTABLE3 From
            #TEMPTABLE2
            UNION ALL
            Select
            '合计',null,'','',
            SUM(OrderAmount),
            SUM(ShipmentsAmount),
            SUM(FBillAllAmount),
            SUM(FALLAMOUNTFOR),
            SUM(PaymentAmount),
            SUM(ShippedDebt),
            SUM(InvoicedDebt),
            SUM(OwedTickets),
            '',''
            From #TEMPTABLE2";
            // 调整最后的插入顺序：按照插件页面字段排序查询[ROW_NUMBER()], *（查询所有）
            fsql += string.Format(
                @"/*dialect*/
            Select
            *,
            ROW_NUMBER() OVER (ORDER BY Date DESC) AS FID,
            ROW_NUMBER() OVER (ORDER BY Date DESC) AS FIDENTITYID 
            INTO {0}
            From 
            #TEMPTABLE3", tableName);//tableName：根据插件页面字段进行插入
            DBUtils.Execute(this.Context, fsql);             // 执行动态sql   sql写入临时表[tableName]
        }
        #endregion

        #region 报表页眉
        public override ReportTitles GetReportTitles(IRptParams filter)//自定义表头栏执行过滤动作
        {
            ReportTitles reportTitles = new ReportTitles();                            // 报表顶部可对查询条件进行显示
            DynamicObject FilterInfo = filter.FilterParameter.CustomFilter;
            if (FilterInfo != null)         // FilterInfo 可取出所有表单插件传递的自定义参数列表的值
            {
                string strFClient = (FilterInfo["FClient"] as DynamicObject)?["Name"]?.ToString();          //关联客户取值
                var strFProjectObjs = (FilterInfo["FProject"] as DynamicObjectCollection)?.Select(n => (n["FProject"] as DynamicObject)["Name"].ToString()).ToList();//取FProject下所有Name
                var strFDateObj = FilterInfo["FDate"]?.ToString();//日期区间
                var strF_ALL_GROUP = FilterInfo["F_ALL_GROUP"]?.ToString();//状态
                string strF_ALL_GROUP_S = "";
                // 状态单选按钮设置
                if (strF_ALL_GROUP == "1")
                {
                    strF_ALL_GROUP_S = "全部订单";
                }
                if (strF_ALL_GROUP == "2")
                {
                    strF_ALL_GROUP_S = "未完结订单";
                }
                reportTitles.AddTitle("FState", strF_ALL_GROUP != null ? strF_ALL_GROUP_S : "");          // 顶部展示：状态
                reportTitles.AddTitle("FClient", strFClient != null ? strFClient : "");          // 顶部展示：关联客户
                reportTitles.AddTitle("FDate", strFDateObj != null ? Convert.ToDateTime(strFDateObj).ToString("yyyy-MM-dd") : ""); // 顶部展示：反馈截止日期
                reportTitles.AddTitle("FProject", strFProjectObjs != null ? string.Join(",", strFProjectObjs) : "");    // 顶部展示：工程项目
            }
            return reportTitles;
        }
        #endregion
    }
}
