using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using SqlSugar;

namespace CoreShop.Services
{
    /// <summary>Reads and writes entity T in the table of the same name of the restaurant database
    /// (CoreShopDb). Properties map to the table's columns by name; properties the table lacks are
    /// kept in memory only. The key is the table's primary key column.</summary>
    public class BaseServices<T> where T : class, new()
    {
        protected static readonly string Table = typeof(T).Name;
        private static List<PropertyInfo> columns;
        private static PropertyInfo key;

        /// <summary>The properties stored in the table.</summary>
        protected static List<PropertyInfo> Columns { get { Map(); return columns; } }

        /// <summary>The property of the table's primary key.</summary>
        protected static PropertyInfo Key { get { Map(); return key; } }

        private static void Map()
        {
            if (columns != null) return;
            var names = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            using (var conn = CoreShopDb.Open())
            using (var cmd = new SQLiteCommand($"PRAGMA table_info([{Table}])", conn))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                    names[r["name"].ToString()] = Convert.ToInt32(r["pk"]) > 0;
            if (names.Count == 0) throw new InvalidOperationException("No table " + Table + " in " + CoreShopDb.DbPath);
            var props = typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite && names.ContainsKey(p.Name)).ToList();
            key = props.FirstOrDefault(p => names[p.Name]);
            columns = props;
        }

        public T GetById(object id)
        {
            var ps = new List<SQLiteParameter> { new SQLiteParameter("@id", id) };
            return Select($"SELECT * FROM [{Table}] WHERE [{Key.Name}] = @id", ps).FirstOrDefault();
        }

        /// <summary>All rows matching where (all rows when where is null).</summary>
        public List<T> Query(Expression<Func<T, bool>> where)
        {
            var ps = new List<SQLiteParameter>();
            return Select($"SELECT * FROM [{Table}] WHERE {Where(where, ps)}", ps);
        }

        /// <summary>One page (1-based) of the rows matching where, in orderBy order ("" = by key);
        /// totalCount returns how many rows match on all pages.</summary>
        public List<T> QueryPage(Expression<Func<T, bool>> where, string orderBy, int pageIndex, int pageSize, ref int totalCount)
        {
            var ps = new List<SQLiteParameter>();
            string cond = Where(where, ps);
            using (var conn = CoreShopDb.Open())
            using (var cmd = new SQLiteCommand($"SELECT COUNT(*) FROM [{Table}] WHERE {cond}", conn))
            {
                cmd.Parameters.AddRange(ps.ToArray());
                totalCount = Convert.ToInt32(cmd.ExecuteScalar());
            }
            ps.Add(new SQLiteParameter("@pageSize", pageSize));
            ps.Add(new SQLiteParameter("@skip", (Math.Max(1, pageIndex) - 1) * pageSize));
            string order = string.IsNullOrEmpty(orderBy) ? $"[{Key.Name}]" : orderBy;
            return Select($"SELECT * FROM [{Table}] WHERE {cond} ORDER BY {order} LIMIT @pageSize OFFSET @skip", ps);
        }

        /// <summary>Adds the row; an integer key left at 0 is assigned by the database and set back.</summary>
        public bool Insert(T entity)
        {
            bool autoKey = Key != null && IsZero(Key.GetValue(entity));
            var cols = Columns.Where(p => !(autoKey && p == Key)).ToList();
            var ps = cols.Select(p => new SQLiteParameter("@" + p.Name, ToDb(p.GetValue(entity)))).ToList();
            string sql = $"INSERT INTO [{Table}] ({string.Join(",", cols.Select(p => "[" + p.Name + "]"))}) VALUES ({string.Join(",", cols.Select(p => "@" + p.Name))})";
            using (var conn = CoreShopDb.Open())
            using (var cmd = new SQLiteCommand(sql, conn))
            {
                cmd.Parameters.AddRange(ps.ToArray());
                if (cmd.ExecuteNonQuery() == 0) return false;
                if (autoKey) Key.SetValue(entity, Convert.ChangeType(conn.LastInsertRowId, Key.PropertyType));
                return true;
            }
        }

        /// <summary>Writes every stored column of the row with entity's key.</summary>
        public bool Update(T entity)
        {
            var cols = Columns.Where(p => p != Key).ToList();
            var ps = cols.Select(p => new SQLiteParameter("@" + p.Name, ToDb(p.GetValue(entity)))).ToList();
            ps.Add(new SQLiteParameter("@key_", Key.GetValue(entity)));
            return Execute($"UPDATE [{Table}] SET {string.Join(",", cols.Select(p => $"[{p.Name}] = @{p.Name}"))} WHERE [{Key.Name}] = @key_", ps) > 0;
        }

        /// <summary>Writes only the columns named in columns (a => new T { x = .. }) on the rows
        /// matching where; true when any row changed.</summary>
        public bool Update(Expression<Func<T, T>> columns, Expression<Func<T, bool>> where)
        {
            var init = columns.Body as MemberInitExpression
                ?? throw new NotSupportedException("Update needs a => new T { column = value, .. }");
            var ps = new List<SQLiteParameter>();
            var sql = new SqlExpression(columns.Parameters[0], ps);
            var sets = init.Bindings.Cast<MemberAssignment>().Select(b => $"[{b.Member.Name}] = {sql.Value(b.Expression)}").ToList();
            return Execute($"UPDATE [{Table}] SET {string.Join(",", sets)} WHERE {Where(where, ps)}", ps) > 0;
        }

        /// <summary>Update(columns, where), done when the task is handed back.</summary>
        public Task<bool> UpdateAsync(Expression<Func<T, T>> columns, Expression<Func<T, bool>> where)
        {
            return Task.FromResult(Update(columns, where));
        }

        /// <summary>Writes the stored columns of entity that are not null on the row with its key,
        /// so a partly filled entity leaves the other columns as they are; done when the task is
        /// handed back.</summary>
        public Task<bool> UpdateAsync(T entity)
        {
            var cols = Columns.Where(p => p != Key && p.GetValue(entity) != null).ToList();
            if (cols.Count == 0) return Task.FromResult(false);
            var ps = cols.Select(p => new SQLiteParameter("@" + p.Name, ToDb(p.GetValue(entity)))).ToList();
            ps.Add(new SQLiteParameter("@key_", Key.GetValue(entity)));
            return Task.FromResult(Execute($"UPDATE [{Table}] SET {string.Join(",", cols.Select(p => $"[{p.Name}] = @{p.Name}"))} WHERE [{Key.Name}] = @key_", ps) > 0);
        }

        /// <summary>Removes the rows matching where; true when any row went.</summary>
        public bool Delete(Expression<Func<T, bool>> where)
        {
            var ps = new List<SQLiteParameter>();
            return Execute($"DELETE FROM [{Table}] WHERE {Where(where, ps)}", ps) > 0;
        }

        /// <summary>A query over the table; its Where conditions are joined with AND.</summary>
        public ISugarQueryable<T> AsQueryable() => new Queryable(this);

        /// <summary>The service of another entity, for its rows.</summary>
        public BaseServices<T2> Change<T2>() where T2 : class, new() => new BaseServices<T2>();

        public List<T> GetList(Expression<Func<T, bool>> where) => Query(where);

        /// <summary>Updates the row with entity's key, or adds it when there is none.</summary>
        public bool InsertOrUpdate(T entity)
        {
            var id = Key.GetValue(entity);
            return IsZero(id) || GetById(id) == null ? Insert(entity) : Update(entity);
        }

        public bool InsertOrUpdate(List<T> list) => list.Count(InsertOrUpdate) == list.Count;

        public bool InsertRange(List<T> list) => list.Count(Insert) == list.Count;

        public bool DeleteById(object id) => Execute($"DELETE FROM [{Table}] WHERE [{Key.Name}] = @id", new List<SQLiteParameter> { new SQLiteParameter("@id", id) }) > 0;

        private class Queryable : ISugarQueryable<T>
        {
            private readonly BaseServices<T> service;
            private readonly Expressionable<T> where = Expressionable.Create<T>();
            public Queryable(BaseServices<T> service) { this.service = service; }
            public ISugarQueryable<T> Where(Expression<Func<T, bool>> exp) { where.And(exp); return this; }
            public List<T> ToList() => service.Query(where.ToExpression());
            public T First() => ToList().FirstOrDefault();
        }

        protected static string Where(Expression<Func<T, bool>> where, List<SQLiteParameter> ps)
        {
            return where == null ? "1=1" : new SqlExpression(where.Parameters[0], ps).Where(where.Body);
        }

        protected static int Execute(string sql, List<SQLiteParameter> ps)
        {
            using (var conn = CoreShopDb.Open())
            using (var cmd = new SQLiteCommand(sql, conn))
            {
                cmd.Parameters.AddRange(ps.ToArray());
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>The rows of a SELECT over this table as entities.</summary>
        protected static List<T> Select(string sql, List<SQLiteParameter> ps)
        {
            var list = new List<T>();
            using (var conn = CoreShopDb.Open())
            using (var cmd = new SQLiteCommand(sql, conn))
            {
                cmd.Parameters.AddRange(ps.ToArray());
                using (var r = cmd.ExecuteReader())
                {
                    var ordinals = Columns.Select(p => new { p, i = r.GetOrdinal(p.Name) }).ToList();
                    while (r.Read())
                    {
                        var item = new T();
                        foreach (var c in ordinals)
                            c.p.SetValue(item, FromDb(r.GetValue(c.i), c.p.PropertyType));
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        private static bool IsZero(object v) => v == null || (v is long l && l == 0) || (v is int i && i == 0);

        private static object ToDb(object v) => v == null ? DBNull.Value : v is Enum ? Convert.ToInt64(v) : v;

        private static object FromDb(object v, Type type)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (v == null || v is DBNull)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (t.IsInstanceOfType(v)) return v;
            if (t == typeof(DateTime)) return v is string s ? DateTime.Parse(s) : Convert.ToDateTime(v);
            if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(v));
            if (t == typeof(bool) && v is string sb) return sb == "1" || sb.Equals("true", StringComparison.OrdinalIgnoreCase);
            return Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
