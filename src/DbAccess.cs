using System.Collections.Generic;
using System.Text;
using Microsoft.Data.Sqlite;

/// <summary>
/// The local SQLite caches (messages, arena reports, AvA mail, saved troops, set armours): one
/// DbAccess per database file. The connection opens on the first command and CloseSqlConnection
/// closes it (after the readers of a query are done); the next command opens it again. Values
/// go into the SQL as parameters.
/// </summary>
public class DbAccess
{
    private static readonly Dictionary<string, DbAccess> instances = new Dictionary<string, DbAccess>();

    private readonly string path;
    private readonly string kind;
    private SqliteConnection connection;

    private DbAccess(string path, string kind)
    {
        this.path = path;
        this.kind = kind;
    }

    /// <summary>
    /// The DbAccess of the database file at path (kind names the cache in the log).
    /// </summary>
    public static DbAccess GetInstance(string path, string kind)
    {
        DbAccess db;
        if (!instances.TryGetValue(path, out db))
        {
            db = new DbAccess(path, kind);
            instances[path] = db;
        }
        return db;
    }

    private SqliteConnection Connection
    {
        get
        {
            if (connection == null)
            {
                Debuger.Log("DbAccess: opening the " + kind + " database " + path);
                connection = new SqliteConnection("Data Source=" + path);
                connection.Open();
            }
            return connection;
        }
    }

    private SqliteCommand Command(string sql, IDictionary<string, object> parameters)
    {
        SqliteCommand command = Connection.CreateCommand();
        command.CommandText = sql;
        if (parameters != null)
        {
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? System.DBNull.Value);
            }
        }
        return command;
    }

    public void CloseSqlConnection()
    {
        if (connection != null)
        {
            connection.Close();
            connection.Dispose();
            connection = null;
        }
    }

    /// <summary>
    /// Runs a query; the caller reads and closes the reader.
    /// </summary>
    public SqliteDataReader ExecuteQuery(string sql)
    {
        return Command(sql, null).ExecuteReader();
    }

    /// <summary>
    /// Runs a statement with its named parameters (e.g. "$id"); the count of changed rows.
    /// </summary>
    public int ExecuteNonQuery(string sql, IDictionary<string, object> parameters = null)
    {
        using (SqliteCommand command = Command(sql, parameters))
        {
            return command.ExecuteNonQuery();
        }
    }

    public void CreateTable(string table, string[] columns, string[] types)
    {
        StringBuilder sql = new StringBuilder("CREATE TABLE IF NOT EXISTS " + table + " (");
        for (int i = 0; i < columns.Length; i++)
        {
            sql.Append(i == 0 ? string.Empty : ", ").Append(columns[i]).Append(' ').Append(types[i]);
        }
        sql.Append(')');
        ExecuteNonQuery(sql.ToString());
    }

    /// <summary>
    /// Inserts one row (values in the order of columns); the count of rows inserted (1).
    /// </summary>
    public int InsertIntoSpecific(string table, string[] columns, string[] values)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        StringBuilder names = new StringBuilder();
        StringBuilder placeholders = new StringBuilder();
        for (int i = 0; i < columns.Length; i++)
        {
            string parameter = "$p" + i;
            names.Append(i == 0 ? string.Empty : ", ").Append(columns[i]);
            placeholders.Append(i == 0 ? string.Empty : ", ").Append(parameter);
            parameters[parameter] = values[i];
        }
        return ExecuteNonQuery("INSERT INTO " + table + " (" + names + ") VALUES (" + placeholders + ")", parameters);
    }

    /// <summary>
    /// Sets the columns to the values in the rows that match the condition (SQL after WHERE).
    /// </summary>
    public int UpdateIntoSpecific(string table, string[] columns, string[] values, string condition)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        StringBuilder sets = new StringBuilder();
        for (int i = 0; i < columns.Length; i++)
        {
            string parameter = "$p" + i;
            sets.Append(i == 0 ? string.Empty : ", ").Append(columns[i]).Append(" = ").Append(parameter);
            parameters[parameter] = values[i];
        }
        return ExecuteNonQuery("UPDATE " + table + " SET " + sets + " WHERE " + condition, parameters);
    }
}
