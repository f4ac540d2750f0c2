using System;
using System.Collections.Generic;
using System.Configuration;
using Npgsql;

namespace ShopDAO
{
    /// <summary>
    /// Common base of the data access classes: a connection per call to the shop database
    /// named by the "ShopConnectionString" connection string of web.config.
    /// </summary>
    public abstract class DAOBase
    {
        /// <summary>
        /// Each call opens its own connection, and the caller disposes it.
        /// </summary>
        protected NpgsqlConnection OpenConnection()
        {
            NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["ShopConnectionString"].ConnectionString);
            connection.Open();
            return connection;
        }

        protected NpgsqlCommand CreateCommand(NpgsqlConnection connection, string sql, params object[] parameters)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < parameters.Length; i++)
                command.Parameters.AddWithValue("p" + i, parameters[i] ?? DBNull.Value);
            return command;
        }

        /// <summary>Runs a statement with the parameters @p0, @p1, ... and returns the rows it touched.</summary>
        protected int Execute(string sql, params object[] parameters)
        {
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlCommand command = CreateCommand(connection, sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>Runs a query with the parameters @p0, @p1, ... and returns the first column of its first row, or null.</summary>
        protected object Scalar(string sql, params object[] parameters)
        {
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlCommand command = CreateCommand(connection, sql, parameters))
            {
                object result = command.ExecuteScalar();
                // A query with no row and a first value of SQL NULL both come back as null.
                return result == DBNull.Value ? null : result;
            }
        }

        /// <summary>Runs a query with the parameters @p0, @p1, ... and reads each row with the given method.</summary>
        protected List<T> Query<T>(string sql, Func<NpgsqlDataReader, T> read, params object[] parameters)
        {
            List<T> list = new List<T>();
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlCommand command = CreateCommand(connection, sql, parameters))
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                    list.Add(read(reader));
            }
            return list;
        }

        /// <summary>Like Query, but returns the first row only, or the default value when there is none.</summary>
        protected T QueryOne<T>(string sql, Func<NpgsqlDataReader, T> read, params object[] parameters)
        {
            List<T> list = Query<T>(sql, read, parameters);
            return list.Count > 0 ? list[0] : default(T);
        }

        /// <summary>Stores the text of an entity's field in a language (the default one when LanguageID is null).</summary>
        protected void SaveText(string entity, int id, string field, int? LanguageID, string value)
        {
            // The ::int cast gives a null language a type.
            Execute("SELECT shop_set_text(@p0, @p1, @p2, @p3::int, @p4)", entity, id, field, LanguageID, value);
        }

        /// <summary>SQL of the text of an entity's field in the language of parameter @p0, or in the default language.</summary>
        protected static string Text(string entity, string idColumn, string field)
        {
            // entity and field are pasted in as SQL literals, so only fixed names may be passed.
            // Every query that uses this must pass the language as @p0.
            return "shop_text('" + entity + "', " + idColumn + ", '" + field + "', @p0::int)";
        }

        /// <summary>The LIMIT clause of one page of count rows; pageNumber is kept within the pages there are. -1 and -1: all rows.</summary>
        protected static string PageClause(ref int pageNumber, int pageSize, int count)
        {
            if (pageNumber == -1 && pageSize == -1) return "";
            // This rounds the page count up. Example: count 45 with pageSize 20 gives 3 pages. A
            // pageNumber of 5 becomes 3, giving OFFSET 40, and the caller sees the corrected
            // number through ref. A count of 0 still gives one page at OFFSET 0.
            int pages = Math.Max(1, (count + pageSize - 1) / pageSize);
            pageNumber = Math.Min(Math.Max(pageNumber, 1), pages);
            return " LIMIT " + pageSize + " OFFSET " + (pageNumber - 1) * pageSize;
        }

        /// <summary>The numbers of a comma-separated ID list; what is not a number is left out.</summary>
        protected static int[] IDs(string list)
        {
            List<int> ids = new List<int>();
            int id;
            // Example: "3,x,,7" gives [3, 7]. Null or empty gives an empty array.
            foreach (string item in (list ?? string.Empty).Split(','))
                if (int.TryParse(item, out id)) ids.Add(id);
            return ids.ToArray();
        }

        protected static int ReadInt(NpgsqlDataReader reader)
        {
            return reader.GetInt32(0);
        }

        protected static T Get<T>(NpgsqlDataReader reader, string column)
        {
            object value = reader[column];
            // SQL NULL gives the type's default: 0, false or null.
            if (value == DBNull.Value) return default(T);
            // Convert.ChangeType cannot target Nullable<>, so int? converts to int. It also
            // narrows, for example bigint to int, and throws when the value doesn't fit.
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, type);
        }
    }
}
