// Plain stand-in for the host platform that loads the report plug-ins: only the members that src/
// calls, and what the host's part needs to hand things in and read results.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS
{
    /// <summary>
    /// The session that the host hands to each plug-in. The database stand-in keeps on it the
    /// statements it was handed and reads from it the rows that the host put in.
    /// </summary>
    public class Context
    {
        public CultureInfo UserLocale { get; set; } = CultureInfo.GetCultureInfo("zh-CN");

        public List<SqlStatement> ExecutedSql { get; } = new List<SqlStatement>();

        public Dictionary<string, DynamicObjectCollection> Tables { get; } =
            new Dictionary<string, DynamicObjectCollection>(StringComparer.OrdinalIgnoreCase);
    }

    public class LocaleValue
    {
        public LocaleValue(string value, int lcid = 2052)
        {
            Value = value;
            LCID = lcid;
        }

        public string Value { get; }

        public int LCID { get; }

        public override string ToString() => Value;
    }

    public enum SqlStorageType { SqlVarchar, Sqlvarchar = SqlVarchar, Sqlnvarchar, SqlDatetime, SqlDecimal, SqlInt, SqlBigInt }

    public enum KDDbType { String }

    public class SqlParam
    {
        public SqlParam(string name, KDDbType dbType, object value)
        {
            Name = name;
            DbType = dbType;
            Value = value;
        }

        public string Name { get; }

        public KDDbType DbType { get; }

        public object Value { get; }
    }
}

namespace Kingdee.BOS.Util
{
    [AttributeUsage(AttributeTargets.Class)]
    public class HotUpdateAttribute : Attribute { }

    public static class PathUtils
    {
        /// <summary>The file under the folder dir of the application server, here the current directory.</summary>
        public static string GetPhysicalPath(string dir, string file) => Path.Combine(Directory.GetCurrentDirectory(), dir, file);

        /// <summary>The relative URL under which the server offers the same file.</summary>
        public static string GetServerPath(string dir, string file) => dir + "/" + file;
    }
}

namespace Kingdee.BOS.Core
{
    public static class KeyConst
    {
        public const string TEMPFILEPATH = "TempFile";
    }
}

namespace Kingdee.BOS.Orm.DataEntity
{
    public class DynamicObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>A name that was never set reads as null.</summary>
        public object this[string name]
        {
            get { object value; return values.TryGetValue(name, out value) ? value : null; }
            set { values[name] = value; }
        }
    }

    public class DynamicObjectCollection : List<DynamicObject> { }
}
