// Plain stand-in for the host platform's SQL Server database. It runs no SQL: it keeps each
// statement it is handed, with its parameters, in order, on the Context it is handed.
using System.Collections.Generic;
using System.Data;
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
            return new DynamicObjectCollection();
        }
    }
}
