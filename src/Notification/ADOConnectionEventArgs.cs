/*
 * Carries, for a connection notification, the program's own connection together with the
 * underlying ADO.NET connection and command. All three are read-only fields set once in the
 * constructor, which stores them without checking for null.
 */
using System;
using System.Data;
using Quest.Toad.Db;

namespace Quest.Toad.Notification
{
    // db connection notification arguments
    public sealed class ADOConnectionEventArgs : EventArgs
    {
        public readonly Quest.Toad.Db.IConnection Connection;
        public readonly System.Data.IDbConnection ADOConnection;
        public readonly System.Data.IDbCommand ADOCommand;

        public ADOConnectionEventArgs(Quest.Toad.Db.IConnection connection, IDbConnection adoConnection, IDbCommand adoCommand)
        {
            Connection = connection;
            ADOConnection = adoConnection;
            ADOCommand = adoCommand;
        }
    }
}
