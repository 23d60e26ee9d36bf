/*
 * Exports an accounts-receivable statement from a Kingdee system report to an Excel file and
 * offers it for download. When the toolbar button with key Test_Button_1 is clicked, the handler
 * picks a unique temp file name, opens the platform download dialog with that file's server URL,
 * reads four filter titles and the report's data rows, and looks up one amount for the previous
 * month in a custom table. WriteStatementWorkbook then fills a copy of a fixed template workbook
 * with header sentences, one row per report row, and a summary block. That summary block is copied
 * from the template's second sheet after the totals are written into it. ToChineseNumber asks the
 * database to turn amounts into Chinese words for the header sentences.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;

using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;

namespace Pilot.Report.Exploitation.AccountsReceivable
{
    /// <summary>
    /// Report plug-in whose only override reacts to toolbar clicks; it holds no fields, so every
    /// export works only with the current view's report model and context.
    /// </summary>
    [Description("【表单插件】明细版-按钮触发-导出EXCEL")]
    [Kingdee.BOS.Util.HotUpdate]
        public class LiteVersionPlugIn2 : AbstractSysReportPlugIn
        {
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            
                // The base handler runs first for every toolbar item, so the platform's own
                // buttons keep working before the key check below.
                base.BarItemClick(e);
                // Only this key starts the export; any other toolbar item ends after the base
                // handler.
                if (e.BarItemKey == "Test_Button_1")
                {
                //云星空AppServer服务器对路径是有映射关系的，无特殊需求不建议直接File.Create或File.Open，可使用以下方法 
                string fileName = "应收账款对账单【明细版】" + Guid.NewGuid().ToString("N") + ".xlsx";
                // The workbook is written to this physical path, and the download dialog gets the
                // server URL for the same file name from the next line. Each export gets its own
                // name, so two exports at the same time never share a file.
                string outputFilePath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, fileName);
                string filePath = PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, fileName);//获取文件地址
                                                                                                            //前台写法

                DynamicFormShowParameter dyPara = new DynamicFormShowParameter();
                    // The dialog only receives the URL here. The file behind it is produced later in
                    // this same handler, when WriteStatementWorkbook writes to outputFilePath.
                    dyPara.FormId = "BOS_FileDownload";
                    // Modal display keeps the download dialog in front of the report until the
                    // user closes it.
                    dyPara.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.Modal;
                    // The download form reads its target from the "url" complex parameter, which
                    // is the server path built from the same unique file name as outputFilePath.
                    dyPara.CustomComplexParams.Add("url", filePath);
                    this.View.ShowForm(dyPara);

                //获取查询参数
                var reportModel = this.SysReportModel;
                //获取筛选面板数据
                var titles = reportModel.ReportTitles;
                //获取客户参数对象
                string fClient = titles.FirstOrDefault(a => a.TitleKey == "FClient").TitleValue.ToString();
                //获取日期参数对象
                string fDate = titles.FirstOrDefault(a => a.TitleKey == "FDate").TitleValue.ToString();
                //获取项目参数对象
                string fProject = titles.FirstOrDefault(a => a.TitleKey == "FProject").TitleValue.ToString();
                //获取客户状态
                string fState = titles.FirstOrDefault(a => a.TitleKey == "FState").TitleValue.ToString();


                //获取报表的数据源
                DataRowCollection list = reportModel.DataSource.Rows;

                //获取截止到上月底未回款的款项
                string sql = @"/*dialect*/Select FAmount,FDate From MBBA_t_Cust100006 Where Month(FDATE) = Month(DATEADD(MONTH, -1, @FDate)) AND Year(FDATE) = Year(DATEADD(MONTH, -1, @FDate))";
                // The month and year of FDATE are compared with the month before the selected
                // date. Only the first returned row is read below.
                DynamicObjectCollection dys = DBUtils.ExecuteDynamicObject(this.Context, sql, null, null, CommandType.Text, new SqlParam("@FDate", KDDbType.String, fDate));
                
                // Each of the four TitleKey lookups above needs a matching title in ReportTitles;
                // for a missing key FirstOrDefault gives null and reading TitleValue throws. The
                // defaults here apply when the query returns no row: flag 0, amount 0 and an empty
                // date, so the previous-period cell is cleared.
                int previousPeriodFlag = 0;
                decimal fAmount = 0;
                string fDate2 = "";
                // previousPeriodFlag is 1 when a previous-period row exists, and that is what decides
                // whether the "上期" sentence is written in WriteStatementWorkbook.
                if (dys.Count() > 0)
                {
                    previousPeriodFlag = 1;
                    // Math.Round with two places uses banker's rounding by default: 12.345 becomes
                    // 12.34 and 12.355 becomes 12.36. The rounded value feeds both the digits and
                    // the Chinese-words text of the previous-period sentence.
                    fAmount = Math.Round(Convert.ToDecimal(dys[0]["FAmount"]),2);
                    // Only the text before the first space is kept, so a time part in the value's
                    // string form is dropped and the sentence shows just the date.
                    fDate2 = dys[0]["FDate"].ToString().Split(' ')[0];
                }
                // list is the live row collection of the report data source;
                // WriteStatementWorkbook only reads it.
                WriteStatementWorkbook(outputFilePath, fClient, fDate, fProject, list, previousPeriodFlag, fAmount, fDate2,this.Context);
            }

        }


            /// <summary>
            /// Builds the statement workbook in memory and saves it to outputFilePath. The order
            /// matters: totals are taken from the report rows first, the header sentences use them,
            /// and the data rows start at sheet row 13. Only after the check sheet's total cells
            /// are filled are its rows 15 to 21 copied below the data. The template needs at least
            /// two sheets and every row and cell read with GetRow or GetCell, because NPOI returns
            /// null for rows or cells absent from the file and the next call then throws.
            /// </summary>
            static void WriteStatementWorkbook(string outputFilePath, string fClient, string fDate, string fProject, DataRowCollection list, int previousPeriodFlag, decimal fAmount, string fDate2,Context Context)
            {
            // 模板文件路径
            string templatePath = "D:\\KingdeeModel\\对账单模板2.xlsx";
            // 创建一个文件流
            FileStream templateFs = new FileStream(templatePath, FileMode.Open, FileAccess.Read);

            // 从文件流中加载另一个 Excel 文件
            IWorkbook otherWorkbook = new XSSFWorkbook(templateFs);
            // The template is fully loaded into the workbook object, so its stream can be closed
            // here. All edits stay in memory, and the template on disk is left unchanged because
            // the result goes to a different path.
            templateFs.Close();

            // Sheet 0 is the statement itself; sheet 1, read later, is the check sheet whose rows
            // feed the summary block.
            ISheet sheet = otherWorkbook.GetSheetAt(0);

            // style2, bordered and centered, is the default for the code and numeric cells in the
            // data rows.
            ICellStyle style2 = otherWorkbook.CreateCellStyle();
            style2.BorderTop = BorderStyle.Thin;
            style2.BorderBottom = BorderStyle.Thin;
            style2.BorderLeft = BorderStyle.Thin;
            style2.BorderRight = BorderStyle.Thin;
            style2.Alignment = HorizontalAlignment.Center;
            style2.VerticalAlignment = VerticalAlignment.Center;


            // style3 is bordered with default alignment and is used for text and date cells.
            ICellStyle style3 = otherWorkbook.CreateCellStyle();
            style3.BorderTop = BorderStyle.Thin;
            style3.BorderBottom = BorderStyle.Thin;
            style3.BorderLeft = BorderStyle.Thin;
            style3.BorderRight = BorderStyle.Thin;


            // style7 is bordered and bold, for columns 4 to 9 of the first three summary rows.
            ICellStyle style7 = otherWorkbook.CreateCellStyle();
            style7.BorderTop = BorderStyle.Thin;
            style7.BorderBottom = BorderStyle.Thin;
            style7.BorderLeft = BorderStyle.Thin;
            style7.BorderRight = BorderStyle.Thin;

            IFont boldFont = otherWorkbook.CreateFont();
            boldFont.IsBold = true;
            style7.SetFont(boldFont);

            // style8 is bold without borders and is used for the rest of the summary block.
            ICellStyle style8 = otherWorkbook.CreateCellStyle();
            IFont boldFont2 = otherWorkbook.CreateFont();
            boldFont2.IsBold = true;
            style8.SetFont(boldFont2);


            // style9 combines borders, centering and bold, and replaces the styles on every cell
            // of the totals row.
            ICellStyle style9 = otherWorkbook.CreateCellStyle();
            style9.BorderTop = BorderStyle.Thin;
            style9.BorderBottom = BorderStyle.Thin;
            style9.BorderLeft = BorderStyle.Thin;
            style9.BorderRight = BorderStyle.Thin;
            style9.Alignment = HorizontalAlignment.Center;
            style9.VerticalAlignment = VerticalAlignment.Center;
            IFont boldFont3 = otherWorkbook.CreateFont();
            boldFont3.IsBold = true;
            style9.SetFont(boldFont3);

            // Totals come from the report row whose Number is "合计". If there is none, all three
            // stay 0 and the sentences and check cells show 0; if several exist, the last one
            // wins.
            decimal fAmount1 = 0;
            decimal fAmount2 = 0;
            decimal fAmount3 = 0;

            for(int i = 0; i < list.Count; i++)
            {
                if (list[i]["Number"].ToString() == "合计")
                {
                    fAmount1 = Math.Round(Convert.ToDecimal(list[i]["ShippedDebt"]), 2);
                    fAmount2 = Math.Round(Convert.ToDecimal(list[i]["InvoicedDebt"]), 2);
                    // The sum is taken before rounding, so it can differ from adding the two
                    // rounded parts. ShippedDebt 0.005 and InvoicedDebt 0.005 each round to 0.00
                    // under banker's rounding, while their sum 0.010 gives 0.01. These conversions
                    // run without a blank check, so that row needs values in both columns.
                    fAmount3 = Math.Round(Convert.ToDecimal(list[i]["ShippedDebt"]) + Convert.ToDecimal(list[i]["InvoicedDebt"]), 2);
                }
            }
            // Rows 3, 5, 6, 10 and 11 of the template hold the fixed text around which the client
            // name and amounts are placed.
            IRow row3 = sheet.GetRow(3);
            IRow row5 = sheet.GetRow(5);
            IRow row6 = sheet.GetRow(6);
            IRow row11 = sheet.GetRow(11);


            // The greeting sentence in row 3, cell 0, names the client from the FClient filter
            // title.
            var par1 = row3.GetCell(0);
            par1.SetCellValue("尊敬的 " + fClient + " 客户您好，我公司已根据合同/订单的要求向贵公司交付相关产品并请验收确认，鉴于我公司对贵公司已通知发货部分的交付义务已完成，" );

            // Row 5, cell 1 holds the client name alone.
            var par2 = row5.GetCell(1);
            par2.SetCellValue(fClient);

            // Cell 8 of row 6 is emptied, clearing whatever the template holds there.
            var par3 = row6.GetCell(8);
            par3.SetCellValue("");
            // Each ToChineseNumber call runs its own database query. The words come from the
            // rounded total fAmount1, the same value written as digits in the sentence.
            string debtInWords = ToChineseNumber(fAmount1, Context);
            var par4 = sheet.GetRow(10).GetCell(0);
            // fDate is the filter title's text as shown in the report, put into the sentence
            // unchanged.
            par4.SetCellValue("贵公司截至 " + fDate + " 共欠我公司货款金额为：" + fAmount1 + "元【等于已发货欠款总额】" + "（大写：" + debtInWords + "）");

            // The words are fetched even when no previous-period row was found; in that case
            // fAmount is 0 and the result is not used.
            string previousAmountInWords = ToChineseNumber(fAmount, Context); 
            var par5 = row11.GetCell(0);
            // Any positive flag writes the previous-period sentence; 0 clears the cell so the
            // template's own text there never shows.
            if (previousPeriodFlag > 0)
            {
                par5.SetCellValue("其中上期（截止" + fDate2 + "共欠我公司货款金额为：" + fAmount + "元（大写：" + previousAmountInWords + "）");
            }
            else
            {
                par5.SetCellValue("");
            }

            // index tracks where the summary block goes; it starts at 14 and gains one per data
            // row. With 3 rows, the data fills rows 13, 14 and 15, index ends at 17, and row 16 is
            // left as loaded between the data and the summary.
            int index = 14;
            for (int i = 0; i < list.Count; i++)
            {
                // Blank or missing dates become empty cells; others keep only the text before the
                // first space. DBNull gives an empty string from ToString, so null dates also come
                // out blank.
                string fDate1 = string.IsNullOrWhiteSpace(list[i]["DATE"].ToString()) ? "" : list[i]["DATE"].ToString().Split(' ')[0];
                string fDate2_1 = string.IsNullOrWhiteSpace(list[i]["ShipmentsDate"].ToString()) ? "" : list[i]["ShipmentsDate"].ToString().Split(' ')[0];
                string fDate3 = string.IsNullOrWhiteSpace(list[i]["PaymentDate"].ToString()) ? "" : list[i]["PaymentDate"].ToString().Split(' ')[0];
                string fDate4 = string.IsNullOrWhiteSpace(list[i]["BillingDate"].ToString()) ? "" : list[i]["BillingDate"].ToString().Split(' ')[0];
                string fDate5 = string.IsNullOrWhiteSpace(list[i]["ReturnDate"].ToString()) ? "" : list[i]["ReturnDate"].ToString().Split(' ')[0];

                // NPOI row numbers are zero-based, so row 13 is the fourteenth sheet row, the
                // first one below the header rows filled above.
                var row = sheet.CreateRow(13 + i);

                //单据编号
                var cell1 = row.CreateCell(0);
                cell1.SetCellValue(list[i]["Number"].ToString());
                cell1.CellStyle = style2;

                //日期
                var cell2 = row.CreateCell(1);
                cell2.SetCellValue(fDate1);
                cell2.CellStyle = style3;

                //合同号
                var cell3 = row.CreateCell(2);
                cell3.SetCellValue(list[i]["CONTRACTNUMBER"].ToString());
                cell3.CellStyle = style3;

                //项目名称
                var cell4 = row.CreateCell(3);
                cell4.SetCellValue(list[i]["ProjectName"].ToString());
                cell4.CellStyle = style3;

                //规格型号
                var cell5 = row.CreateCell(4);
                cell5.SetCellValue(list[i]["SizeModel"].ToString());
                cell5.CellStyle = style3;

                //订单数量
                var cell6 = row.CreateCell(5);
                // Numeric cells follow one pattern: first an empty bordered cell, then the
                // formatted value as a string if the source is not blank. All values land as text
                // cells, not Excel numbers.
                cell6.SetCellValue("");
                cell6.CellStyle = style2;
                if (!string.IsNullOrWhiteSpace(list[i]["FQty"].ToString()))
                {
                    // Convert.ToInt32 rounds a fractional quantity to the nearest integer with
                    // ties to even, so 2.5 becomes 2 and 3.5 becomes 4.
                    int value = Convert.ToInt32(list[i]["FQty"]);

                    cell6.SetCellValue(value.ToString());
                    cell6.CellStyle = style2;
                }
                //含税单价
                var cell7 = row.CreateCell(6);
                cell7.SetCellValue("");
                cell7.CellStyle = style2;
                if (!string.IsNullOrWhiteSpace(list[i]["FTaxPrice"].ToString()))
                {
                    // Prices and amounts are rounded to two places like the totals and written
                    // with decimal.ToString, which uses the current culture's decimal separator.
                    decimal value = Math.Round(Convert.ToDecimal(list[i]["FTaxPrice"]), 2);

                    cell7.SetCellValue(value.ToString());
                    cell7.CellStyle = style2;
                }

                //订单总金额
                var cell8 = row.CreateCell(7);
                cell8.SetCellValue("");
                cell8.CellStyle = style2;
                if (!string.IsNullOrWhiteSpace(list[i]["FAllAmount"].ToString()))
                {
                    decimal value = Math.Round(Convert.ToDecimal(list[i]["FAllAmount"]), 2);

                    cell8.SetCellValue(value.ToString());
                    cell8.CellStyle = style2;
                }

                //订单金额
                var cell9 = row.CreateCell(8);
                cell9.SetCellValue("");
                cell9.CellStyle = style2;
                if (!string.IsNullOrWhiteSpace(list[i]["OrderAmount"].ToString()))
                {
                    decimal value = Math.Round(Convert.ToDecimal(list[i]["OrderAmount"]), 2);

                    cell9.SetCellValue(value.ToString());
                    cell9.CellStyle = style2;
                }

                //发货日期
                var cell11 = row.CreateCell(9);
                cell11.SetCellValue(fDate2_1);
                cell11.CellStyle = style3;


                //发货数量
                var cell12 = row.CreateCell(10);
                cell12.SetCellValue("");
                cell12.CellStyle = style2;
                if (!string.IsNullOrWhiteSpace(list[i]["ShipmentsNum"].ToString()))
                {
                    int value = Convert.ToInt32(list[i]["ShipmentsNum"]);

                    cell12.SetCellValue(value.ToString());
                    cell12.CellStyle = style2;
                }

                //发货金额
                var cell13 = row.CreateCell(11);
                cell13.SetCellValue("");
                cell13.CellStyle = style2;
                if (!string.IsNullOrWhiteSpace(list[i]["ShipmentsAmount"].ToString()))
                {
                    decimal value = Math.Round(Convert.ToDecimal(list[i]["ShipmentsAmount"]), 2);

                    cell13.SetCellValue(value.ToString());
                    cell13.CellStyle = style2;
                }

                //退货日期
                var cell14 = row.CreateCell(12);
                cell14.SetCellValue(fDate5);
                cell14.CellStyle = style3;

                //退货数量
                var cell15 = row.CreateCell(13);
                cell15.SetCellValue("");
                cell15.CellStyle = style2;
                if (!string.IsNullOrWhiteSpace(list[i]["ReturnNum"].ToString()))
                {
                    int value = Convert.ToInt32(list[i]["ReturnNum"]);

                    cell15.SetCellValue(value.ToString());
                    cell15.CellStyle = style2;
                }

                //退货金额
                var cell16 = row.CreateCell(14);
                cell16.SetCellValue("");
                cell16.CellStyle = style2;
                if (!string.IsNullOrWhiteSpace(list[i]["ReturnAmount"].ToString()))
                {
                    decimal value = Math.Round(Convert.ToDecimal(list[i]["ReturnAmount"]), 2);

                    cell16.SetCellValue(value.ToString());
                    cell16.CellStyle = style2;
                }

                //开票日期
                var cell17 = row.CreateCell(15);
                cell17.SetCellValue(fDate4);
                cell17.CellStyle = style3;

                //开票金额
                var cell18 = row.CreateCell(16);
                cell18.SetCellValue("");
                cell18.CellStyle = style2;
                if (!string.IsNullOrWhiteSpace(list[i]["BillingAmount"].ToString()))
                {
                    decimal value = Math.Round(Convert.ToDecimal(list[i]["BillingAmount"]), 2);

                    cell18.SetCellValue(value.ToString());
                    cell18.CellStyle = style2;
                }

                //回款日期
                var cell19 = row.CreateCell(17);
                cell19.SetCellValue(fDate3);
                cell19.CellStyle = style3;

                //回款金额
                var cell20 = row.CreateCell(18);
                cell20.SetCellValue("");
                cell20.CellStyle = style2;
                if (!string.IsNullOrWhiteSpace(list[i]["PaymentAmount"].ToString()))
                {
                    decimal value = Math.Round(Convert.ToDecimal(list[i]["PaymentAmount"]), 2);

                    cell20.SetCellValue(value.ToString());
                    cell20.CellStyle = style2;
                }
                //已发货欠款
                var cell21 = row.CreateCell(19);
                cell21.SetCellValue("");
                cell21.CellStyle = style2;
                if (!string.IsNullOrWhiteSpace(list[i]["ShippedDebt"].ToString()))
                {
                    decimal value = Math.Round(Convert.ToDecimal(list[i]["ShippedDebt"]), 2);

                    cell21.SetCellValue(value.ToString());
                    cell21.CellStyle = style2;
                }
                //开票欠款
                var cell22 = row.CreateCell(20);
                cell22.SetCellValue("");
                cell22.CellStyle = style2;
                if (!string.IsNullOrWhiteSpace(list[i]["InvoicedDebt"].ToString()))
                {
                    decimal value = Math.Round(Convert.ToDecimal(list[i]["InvoicedDebt"]), 2);

                    cell22.SetCellValue(value.ToString());
                    cell22.CellStyle = style2;
                }
                //结项
                var cell23 = row.CreateCell(21);
                // IsEnded and Remark are copied as text without a blank check; a DBNull value
                // prints as an empty cell.
                cell23.SetCellValue(list[i]["IsEnded"].ToString());
                cell23.CellStyle = style3;

                //备注
                var cell24 = row.CreateCell(22);
                cell24.SetCellValue(list[i]["Remark"].ToString());
                cell24.CellStyle = style3;

                // index moves in step with the created rows, but the loop itself uses 13 + i, not
                // index, to place each row.
                index++;


                // The totals row is first written with the normal styles and then restyled here,
                // so all 23 of its cells end up bordered, centered and bold.
                if (list[i]["Number"].ToString() == "合计")
                {
                    cell1.CellStyle = style9;
                    cell2.CellStyle = style9;
                    cell3.CellStyle = style9;
                    cell4.CellStyle = style9;
                    cell5.CellStyle = style9;
                    cell6.CellStyle = style9;
                    cell7.CellStyle = style9;
                    cell8.CellStyle = style9;
                    cell9.CellStyle = style9;
                    cell11.CellStyle = style9;
                    cell12.CellStyle = style9;
                    cell13.CellStyle = style9;
                    cell14.CellStyle = style9;
                    cell15.CellStyle = style9;
                    cell16.CellStyle = style9;
                    cell17.CellStyle = style9;
                    cell19.CellStyle = style9;
                    cell18.CellStyle = style9;
                    cell20.CellStyle = style9;
                    cell21.CellStyle = style9;
                    cell22.CellStyle = style9;
                    cell23.CellStyle = style9;
                    cell24.CellStyle = style9;
                }
            }

            //核对页签

            ISheet sheet1 = otherWorkbook.GetSheetAt(1);


            // Rows 15, 16 and 17 of the check sheet receive, in column 6 and as text, the
            // shipped-debt total, the invoiced-debt total and their sum.
            IRow row15 = sheet1.GetRow(15);
            IRow row16 = sheet1.GetRow(16);
            IRow row17 = sheet1.GetRow(17);

            var par10 = row15.GetCell(6);
            var par11 = row16.GetCell(6);
            var par12 = row17.GetCell(6);

            par10.SetCellValue(fAmount1.ToString());
            par11.SetCellValue(fAmount2.ToString());
            par12.SetCellValue(fAmount3.ToString());

            //对账单页签到首先插入7行，然后把插入的行进行赋值
            IRow mSrcRow1 = sheet1.GetRow(15);
            IRow mSrcRow2 = sheet1.GetRow(16);
            IRow mSrcRow3 = sheet1.GetRow(17);
            IRow mSrcRow4 = sheet1.GetRow(18);
            IRow mSrcRow5 = sheet1.GetRow(19);
            IRow mSrcRow6 = sheet1.GetRow(20);
            IRow mSrcRow7 = sheet1.GetRow(21);


            IRow mNewRow1 = sheet.CreateRow(index);

            // LastCellNum is one past the last cell index, so p covers every column up to the
            // row's last cell, and gaps are copied as empty strings. Only each cell's text comes
            // across via ToString; the template styles are replaced by style7 and style8.
            for (int p = 0; p < mSrcRow1.LastCellNum; p++)
            {
                string value = "";
                if (mSrcRow1.GetCell(p) != null)
                {
                    value = mSrcRow1.GetCell(p).ToString();

                }
                var cell = mNewRow1.CreateCell(p);
                cell.SetCellValue(value);
                if (p == 4 || p == 5 || p == 6 || p == 7 || p == 8 || p == 9)
                {
                    cell.CellStyle = style7;
                }
                else
                {
                    cell.CellStyle = style8;
                }

            }
            // Each copied row goes one row lower than the previous one, so the seven rows occupy
            // index to index + 6.
            IRow mNewRow2 = sheet.CreateRow(index+1);
            for (int p = 0; p < mSrcRow2.LastCellNum; p++)
            {
               
                string value = "";
                if (mSrcRow2.GetCell(p) != null)
                {
                    value = mSrcRow2.GetCell(p).ToString();
                }
                var cell = mNewRow2.CreateCell(p);
                cell.SetCellValue(value);
        
                if (p == 4 || p == 5 || p == 6 || p == 7 || p == 8 || p == 9)
                {
                    cell.CellStyle = style7;
                }
                else
                {
                    cell.CellStyle = style8;
                }
            }
            IRow mNewRow3 = sheet.CreateRow(index+2);
            for (int p = 0; p < mSrcRow3.LastCellNum; p++)
            {
               
                string value = "";
                if (mSrcRow3.GetCell(p) != null)
                {
                    value = mSrcRow3.GetCell(p).ToString();
                }
                var cell = mNewRow3.CreateCell(p);
                cell.SetCellValue(value);
          
                if (p == 4 || p == 5 || p == 6 || p == 7 || p == 8 || p == 9)
                {
                    cell.CellStyle = style7;
                }
                else
                {
                    cell.CellStyle = style8;
                }

            }
            IRow mNewRow4 = sheet.CreateRow(index+3);
            for (int p = 0; p < mSrcRow4.LastCellNum; p++)
            {
                
                string value = "";
                if (mSrcRow4.GetCell(p) != null)
                {
                    value = mSrcRow4.GetCell(p).ToString();
                }
                var cell = mNewRow4.CreateCell(p);
                cell.SetCellValue(value);
                // The fourth summary row gets the bold, borderless style on all of its columns.
                cell.CellStyle = style8;
            }
            IRow mNewRow5 = sheet.CreateRow(index+4);
            for (int p = 0; p < mSrcRow5.LastCellNum; p++)
            {
            
                string value = "";
                if (mSrcRow5.GetCell(p) != null)
                {
                    value = mSrcRow5.GetCell(p).ToString();
                }
                var cell = mNewRow5.CreateCell(p);
                cell.SetCellValue(value);
                // In the last three summary rows only columns from 4 onward are made bold; columns
                // 0 to 3 keep the default style.
                if (p >= 4)
                {
                    cell.CellStyle = style8;
                }
            }
            IRow mNewRow6 = sheet.CreateRow(index+5);
            for (int p = 0; p < mSrcRow6.LastCellNum; p++)
            {

                string value = "";
                if (mSrcRow6.GetCell(p) != null)
                {
                    value = mSrcRow6.GetCell(p).ToString();
                }

                var cell = mNewRow6.CreateCell(p);
                cell.SetCellValue(value);
                if (p >= 4)
                {
                    cell.CellStyle = style8;
                }
            }
            IRow mNewRow7 = sheet.CreateRow(index+6);
            for (int p = 0; p < mSrcRow7.LastCellNum; p++)
            {
                // 注意cell的新建和居中

                string value = "";
                if (mSrcRow7.GetCell(p) != null)
                {
                    value = mSrcRow7.GetCell(p).ToString();
                }

                var cell = mNewRow7.CreateCell(p);
                cell.SetCellValue(value);
                if (p >= 4)
                {
                    cell.CellStyle = style8;
                }
            }

            //合并单元格,第一个4-5  第二个7-9  第三个0-3
            for (int i = 0; i < 7; i++)
            {
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(index + i, index + i, 4, 5));
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(index + i, index + i, 7, 9));
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(index + i, index + i, 0, 3));
            }




                //创建文件路径
                string directoryPath = Path.GetDirectoryName(outputFilePath);
                // The temp folder may not exist yet on the application server, so it is created
                // before the file is opened.
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }


                // FileMode.Create makes the file or replaces one of the same name; with the
                // GUID-based name from BarItemClick, it is a new file each time. Closing the
                // stream after Write flushes the finished workbook to disk.
                FileStream fs = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write);
                otherWorkbook.Write(fs);
                fs.Close();
            }

        /// <summary>
        /// Turns an amount into Chinese-words text by calling the database function
        /// ConvertAmountToChineseWords, with the number formatted straight into the SQL text. The
        /// select reads T_SAL_ORDER with top 1 only to get one result row, so that table needs at
        /// least one row; with none, dys[0] throws.
        /// </summary>
        public static string ToChineseNumber(decimal number, Context Context)
        {
            string sql = string.Format(@"/*dialect*/Select top 1 dbo.ConvertAmountToChineseWords({0}) as 'PriceText' From T_SAL_ORDER", number);
            DynamicObjectCollection dys = DBUtils.ExecuteDynamicObject(Context, sql);

            return dys[0]["PriceText"].ToString();
        }



    }

}
