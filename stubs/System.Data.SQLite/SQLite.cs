// Stand-in for System.Data.SQLite (the served packages carry Windows-only native code): the classes
// that the program calls, each handing on to Mono.Data.Sqlite, which uses the system's libsqlite3.
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    public class SQLiteConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;

        public SQLiteConnection(string connectionString)
        {
            Inner = new SqliteConnection(connectionString);
        }

        public void Open() => Inner.Open();

        public void Close() => Inner.Close();

        public SQLiteCommand CreateCommand() => new SQLiteCommand(Inner.CreateCommand());

        public SQLiteTransaction BeginTransaction() => new SQLiteTransaction(Inner.BeginTransaction());

        public void Dispose() => Inner.Dispose();
    }

    public class SQLiteCommand : IDisposable
    {
        internal readonly SqliteCommand Inner;

        internal SQLiteCommand(SqliteCommand inner)
        {
            Inner = inner;
        }

        public string CommandText
        {
            get => Inner.CommandText;
            set => Inner.CommandText = value;
        }

        public SQLiteParameterCollection Parameters => new SQLiteParameterCollection(Inner.Parameters);

        public SQLiteTransaction Transaction
        {
            set => Inner.Transaction = value?.Inner;
        }

        public int ExecuteNonQuery() => Inner.ExecuteNonQuery();

        public object ExecuteScalar() => Inner.ExecuteScalar();

        public void Dispose() => Inner.Dispose();
    }

    public class SQLiteParameterCollection
    {
        private readonly SqliteParameterCollection _inner;

        internal SQLiteParameterCollection(SqliteParameterCollection inner)
        {
            _inner = inner;
        }

        public void AddWithValue(string parameterName, object value) => _inner.AddWithValue(parameterName, value);
    }

    public class SQLiteTransaction : IDisposable
    {
        internal readonly SqliteTransaction Inner;

        internal SQLiteTransaction(SqliteTransaction inner)
        {
            Inner = inner;
        }

        public void Commit() => Inner.Commit();

        public void Dispose() => Inner.Dispose();
    }

    public class SQLiteDataAdapter : IDisposable
    {
        private readonly SqliteDataAdapter _inner;

        public SQLiteDataAdapter(string commandText, SQLiteConnection connection)
        {
            _inner = new SqliteDataAdapter(commandText, connection.Inner);
            SelectCommand = new SQLiteCommand(_inner.SelectCommand);
        }

        public SQLiteCommand SelectCommand { get; }

        public int Fill(DataSet dataSet) => _inner.Fill(dataSet);

        public void Dispose() => _inner.Dispose();
    }
}
