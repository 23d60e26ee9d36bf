// Plain stand-in for the host platform's SQL Server database. It runs no SQL: it keeps each
// statement it is handed, with its parameters, in order, on the Context it is handed.
// ExecuteDynamicObject answers two kinds of query:
// - a select of dbo.ConvertAmountToChineseWords(n) AS 'X' answers one row whose X is n in Chinese
//   capital numerals as written on an invoice, computed from n;
// - any other query answers the rows that the host put into Context.Tables for the table named
//   after its first FROM, in the order they were put in. Its WHERE is not applied.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.Data
{
    public class SqlStatement
    {
        public SqlStatement(string sql, IList<SqlParam> parameters)
        {
            Sql = sql;
            Parameters = parameters;
        }

        public string Sql { get; }

        public IList<SqlParam> Parameters { get; }
    }

    public static class DBUtils
    {
        public static void Execute(Context ctx, string sql) => Execute(ctx, sql, new List<SqlParam>());

        public static void Execute(Context ctx, string sql, List<SqlParam> paramList) => ctx.ExecutedSql.Add(new SqlStatement(sql, paramList));

        public static DynamicObjectCollection ExecuteDynamicObject(Context ctx, string sql) => ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text);

        public static DynamicObjectCollection ExecuteDynamicObject(Context ctx, string sql, object dataEntityType, object transaction, CommandType commandType, params SqlParam[] paramList)
        {
            ctx.ExecutedSql.Add(new SqlStatement(sql, paramList));
            var answer = new DynamicObjectCollection();
            Match words = Regex.Match(sql, @"dbo\.ConvertAmountToChineseWords\(\s*(-?[0-9.]+)\s*\)\s+AS\s+'?(\w+)'?", RegexOptions.IgnoreCase);
            if (words.Success)
            {
                var row = new DynamicObject();
                row[words.Groups[2].Value] = ToChineseAmount(decimal.Parse(words.Groups[1].Value, CultureInfo.InvariantCulture));
                answer.Add(row);
                return answer;
            }
            Match from = Regex.Match(sql, @"\bFROM\s+([\w.]+)", RegexOptions.IgnoreCase);
            DynamicObjectCollection rows;
            if (from.Success && ctx.Tables.TryGetValue(from.Groups[1].Value, out rows))
            {
                answer.AddRange(rows);
            }
            return answer;
        }

        /// <summary>For example 1234.50 gives 壹仟贰佰叁拾肆元伍角整, 100000.05 gives 壹拾万元零伍分.</summary>
        private static string ToChineseAmount(decimal amount)
        {
            if (amount < 0)
            {
                return "负" + ToChineseAmount(-amount);
            }
            const string digits = "零壹贰叁肆伍陆柒捌玖";
            string[] units = { "", "拾", "佰", "仟" };
            string[] sections = { "", "万", "亿", "万" };
            long cents = (long)Math.Round(amount * 100, MidpointRounding.AwayFromZero);
            if (cents == 0)
            {
                return "零元整";
            }
            string yuan = (cents / 100).ToString(CultureInfo.InvariantCulture);
            var text = new StringBuilder();
            bool zeroPending = false;
            for (int i = 0; i < yuan.Length; i++)
            {
                int digit = yuan[i] - '0', place = yuan.Length - 1 - i;
                if (digit == 0)
                {
                    zeroPending = text.Length > 0;
                }
                else
                {
                    text.Append(zeroPending ? "零" : "").Append(digits[digit]).Append(units[place % 4]);
                    zeroPending = false;
                }
                // 亿 always closes its place; 万 closes a group of four digits unless all four are zero.
                if (place % 4 == 0 && place > 0 && (place % 8 == 0 || yuan.Substring(Math.Max(0, i - 3), Math.Min(i, 3) + 1).Trim('0').Length > 0))
                {
                    text.Append(sections[place / 4]);
                }
            }
            int jiao = (int)(cents / 10 % 10), fen = (int)(cents % 10);
            if (text.Length > 0)
            {
                text.Append('元');
            }
            if (jiao > 0)
            {
                text.Append(digits[jiao]).Append('角');
            }
            else if (fen > 0 && text.Length > 0)
            {
                text.Append('零');
            }
            return fen > 0 ? text.Append(digits[fen]).Append('分').ToString() : text.Append('整').ToString();
        }
    }
}
