// Stand-in for SQL Server: runs a command on SQLite. The module's SQL stays as written; only what SQLite
// lacks is rewritten here: the dbo prefix and the host's functions, as SQL over the host tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Valvovo.SqlServerStandIn
{
    public class StandInCommand : DbCommand, ICloneable
    {
        private readonly SqliteCommand inner = new SqliteCommand();
        private readonly ParameterCollection parameters = new ParameterCollection();
        private StandInConnection connection;

        private static readonly KeyValuePair<Regex, string>[] hostFunctions =
        {
            Function("fnGetMatOfGroupList",
                "(WITH RECURSIVE g(GUID) AS (SELECT $1 UNION SELECT vwGr.grGUID FROM vwGr JOIN g ON vwGr.grParent = g.GUID) " +
                "SELECT mtGUID AS GUID, mtName AS Name FROM vwMt WHERE mtGroup IN (SELECT GUID FROM g))"),
            Function("fnGetCollectiveGroupsList",
                "(WITH RECURSIVE c(GUID) AS (SELECT grGUID FROM vwGr WHERE grParent = $1 UNION SELECT vwGr.grGUID FROM vwGr JOIN c ON vwGr.grParent = c.GUID) " +
                "SELECT GUID FROM c)"),
            Function("fnGetGroupParents",
                "(WITH RECURSIVE p(GUID) AS (SELECT grParent FROM vwGr WHERE grGUID = $1 UNION SELECT vwGr.grParent FROM vwGr JOIN p ON vwGr.grGUID = p.GUID) " +
                "SELECT GUID FROM p WHERE GUID IS NOT NULL AND GUID <> '00000000-0000-0000-0000-000000000000')"),
            Function("fnPOSSD_Station_GetAvailableOfferQty",
                "(SELECT CAST(IFNULL(MAX(ExpireQty), 0) - IFNULL((SELECT SUM(Qty) FROM StandInOfferUse WHERE SpecialOfferGUID = $1), 0) AS REAL) " +
                "FROM POSSDSpecialOffer000 WHERE GUID = $1)"),
            Function("fnPOSSD_Station_GetAvailableCountOfOfferToApplied",
                "(SELECT CAST(IFNULL(MAX(ExpireQty), 0) - IFNULL((SELECT SUM(AppliedCount) FROM StandInOfferUse WHERE SpecialOfferGUID = $1), 0) AS INTEGER) " +
                "FROM POSSDSpecialOffer000 WHERE GUID = $1)"),
        };

        private static readonly Regex dboPrefix = new Regex(@"(\[dbo\]|\bdbo)\.", RegexOptions.IgnoreCase);

        private static KeyValuePair<Regex, string> Function(string name, string sql)
        {
            return new KeyValuePair<Regex, string>(new Regex(@"\[?\b" + name + @"\b\]?\s*\(\s*([@:$]\w+)\s*\)", RegexOptions.IgnoreCase), sql);
        }

        private static string Rewrite(string sql)
        {
            sql = dboPrefix.Replace(sql, "");
            foreach (var function in hostFunctions)
                sql = function.Key.Replace(sql, function.Value);
            return sql;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return inner.CommandType; }
            set { inner.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return inner.UpdatedRowSource; }
            set { inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (StandInConnection)value;
                inner.Connection = connection == null ? null : connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return inner.Transaction; }
            set { inner.Transaction = (SqliteTransaction)value; }
        }

        public override void Cancel()
        {
            inner.Cancel();
        }

        /// <summary>
        /// Does nothing in this stub, whereas SqlCommand.Prepare creates a prepared version of the
        /// command on the server.
        /// </summary>
        public override void Prepare()
        {
        }

        /// <summary>
        /// Gives a SqliteParameter, where SqlCommand.CreateParameter gives a SqlParameter.
        /// </summary>
        protected override DbParameter CreateDbParameter()
        {
            return new SqliteParameter();
        }

        /// <summary>
        /// Copies the SQL, rewritten, and every parameter (SqlClient's included) into the SQLite command.
        /// </summary>
        private SqliteCommand Ready()
        {
            inner.CommandText = Rewrite(CommandText);
            inner.Parameters.Clear();
            foreach (DbParameter parameter in parameters)
            {
                string name = parameter.ParameterName;
                if (!name.StartsWith("@") && !name.StartsWith(":") && !name.StartsWith("$"))
                    name = "@" + name;
                // Only the name, DbType, value and direction reach fresh SqliteParameters. Output
                // values are therefore never written back to the caller's parameters as SqlCommand
                // does, and Size, Precision and Scale are ignored.
                inner.Parameters.Add(new SqliteParameter(name, parameter.DbType) { Value = parameter.Value ?? DBNull.Value, Direction = parameter.Direction });
            }
            return inner;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Ready().ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            return Ready().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return Ready().ExecuteScalar();
        }

        public object Clone()
        {
            var clone = new StandInCommand
            {
                CommandText = CommandText,
                CommandTimeout = CommandTimeout,
                CommandType = CommandType,
                Connection = Connection
            };
            foreach (DbParameter parameter in parameters)
                clone.parameters.Add(((ICloneable)parameter).Clone());
            return clone;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Takes any DbParameter, the repositories' System.Data.SqlClient.SqlParameter included.
        /// </summary>
        private class ParameterCollection : DbParameterCollection
        {
            private readonly List<DbParameter> items = new List<DbParameter>();

            public override int Count { get { return items.Count; } }
            public override object SyncRoot { get { return ((ICollection)items).SyncRoot; } }

            /// <summary>
            /// Takes any DbParameter as it is, unlike SqlParameterCollection, which throws for
            /// anything but a SqlParameter or for one already held by another collection.
            /// </summary>
            public override int Add(object value)
            {
                items.Add((DbParameter)value);
                return items.Count - 1;
            }

            public override void AddRange(Array values)
            {
                foreach (object value in values)
                    Add(value);
            }

            public override void Clear() { items.Clear(); }
            public override bool Contains(object value) { return items.Contains((DbParameter)value); }
            public override bool Contains(string value) { return IndexOf(value) >= 0; }
            public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
            public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
            public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }
            public override int IndexOf(string parameterName) { return items.FindIndex(p => p.ParameterName == parameterName); }
            public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
            public override void Remove(object value) { items.Remove((DbParameter)value); }
            public override void RemoveAt(int index) { items.RemoveAt(index); }
            public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
            protected override DbParameter GetParameter(int index) { return items[index]; }
            protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
            protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
            protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = value; }
        }
    }
}
