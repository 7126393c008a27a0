/*
 * Wraps a SQLite database file in the application's data folder. The constructor opens the
 * connection, and each query method builds SQL text and returns the open reader. Only one command
 * and one reader are held in fields, so each query replaces the previous ones; callers finish
 * reading before the next call and call CloseSqlConnection when done. Values are bound as @p0, @p1
 * and so on, while table and column names are joined into the text. The read methods treat rows
 * with a non-null deleted_at as removed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class SqLiteHelp
{
    public enum FieldTypeEnum
    {
        String,
        Integer,
        TinyInteger,
        Text,
        Array,
        Datetime,
        Decimal,
        Primary
    };

    /// <summary>
    /// Only the latest command and reader are kept. Each ExecuteQuery overwrites them.
    /// </summary>
    private SqliteConnection _dbConnection;
    private SqliteCommand _dbCommand;
    private SqliteDataReader _dbReader;

    public SqLiteHelp()
    {
        OpenSqLite();
    }

    private void OpenSqLite()
    {
        var dbName = "URI=file:" + Application.dataPath + "/quaviro-coder.db";
        try
        {
            _dbConnection = new SqliteConnection(dbName);
            _dbConnection.Open();
        }
        catch (Exception e)
        {
            // Errors while opening are only logged, not rethrown.
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Returns null and changes nothing if a table with that name already exists. Otherwise it adds
    /// the three timestamp columns to the caller's dictionary and runs CREATE TABLE.
    /// </summary>
    public SqliteDataReader CreateTable(string tabName, Dictionary<string, FieldTypeEnum> fields, Dictionary<string, string> fieldsDefault)
    {
        var checkIfTableExist = "SELECT count(*) FROM sqlite_master WHERE type=\"table\" AND name = @p0";
        var checkReader = ExecuteQuery(checkIfTableExist, new[] { tabName });
        // count(*) always yields one row, and any value other than "0" means the table exists.
        if (checkReader.Read() && checkReader[0].ToString() != "0")
        {
            return null;
        }

        checkReader.Close();
        // The check command is disposed before ExecuteQuery replaces it in the field.
        _dbCommand.Dispose();

        var createTableCommand = "CREATE TABLE " + tabName + " (";
        var fieldStrList = new List<string>();
        fields = AddDefaultField(fields);
        foreach (var field in fields)
        {
            string fieldDefault;
            if (fieldsDefault.ContainsKey(field.Key))
            {
                fieldDefault = fieldsDefault[field.Key];
            }
            else
            {
                fieldDefault = null;
            }
            // Example: key "name" with type String and default "x" becomes name CHAR(254) DEFAULT
            // "x".
            var fieldStr = field.Key + getFieldTypeString(field.Value, fieldDefault);
            fieldStrList.Add(fieldStr);
        }

        var colString = string.Join(", ", fieldStrList.ToArray());
        createTableCommand = createTableCommand + colString + ")";
        return ExecuteQuery(createTableCommand);
    }

    /// <summary>
    /// Maps a column type to its SQL declaration, with a leading space. Only String wraps a default
    /// in double quotes; Text, Array, Datetime and Decimal insert the default as given, so callers
    /// must quote it themselves. Without a default, Integer uses "0", TinyInteger uses "1" and
    /// Array uses "{}".
    /// </summary>
    private string getFieldTypeString(FieldTypeEnum fieldTypeKey, string fieldDefault)
    {
        string fieldType;
        switch (fieldTypeKey)
        {
            case FieldTypeEnum.String:
                fieldType = " CHAR(254)";
                if (fieldDefault != null)
                {
                    fieldType = fieldType + " DEFAULT \"" + fieldDefault + "\"";
                }
                return fieldType;

            case FieldTypeEnum.Integer:
                fieldType = " INTEGER NOT NULL DEFAULT \"";
                if (fieldDefault != null)
                {
                    fieldType += fieldDefault;
                }
                else
                {
                    fieldType += "0";
                }
                fieldType += "\"";
                return fieldType;

            case FieldTypeEnum.TinyInteger:
                fieldType = " INTEGER DEFAULT \"";
                if (fieldDefault != null)
                {
                    fieldType += fieldDefault;
                }
                else
                {
                    fieldType += "1";
                }
                fieldType += "\"";
                return fieldType;

            case FieldTypeEnum.Text:
                fieldType = " TEXT";
                if (fieldDefault != null)
                {
                    fieldType = fieldType + " DEFAULT " + fieldDefault;
                }
                return fieldType;

            case FieldTypeEnum.Array:
                fieldType = " TEXT NOT NULL DEFAULT ";
                if (fieldDefault != null)
                {
                    fieldType += fieldDefault;
                }
                else
                {
                    fieldType += "\"{}\"";
                }
                return fieldType;

            case FieldTypeEnum.Datetime:
                fieldType = " CHAR(19)";
                if (fieldDefault != null)
                {
                    fieldType = fieldType + " DEFAULT " + fieldDefault;
                }
                return fieldType;

            case FieldTypeEnum.Decimal:
                fieldType = " REAL";
                if (fieldDefault != null)
                {
                    fieldType = fieldType + " DEFAULT " + fieldDefault;
                }
                return fieldType;

            case FieldTypeEnum.Primary:
                // The primary key ignores any default.
                return " INTEGER  PRIMARY KEY  NOT NULL";

            default:
                return "";
        }
    }

    private Dictionary<string, FieldTypeEnum> AddDefaultField(Dictionary<string, FieldTypeEnum> fields)
    {
        // Dictionary.Add throws ArgumentException if the caller already passed one of these names.
        fields.Add("created_at", FieldTypeEnum.Datetime);
        fields.Add("updated_at", FieldTypeEnum.Datetime);
        fields.Add("deleted_at", FieldTypeEnum.Datetime);
        return fields;
    }

    /// <summary>
    /// Each member is released, then nulled, so a second call does nothing.
    /// </summary>
    public void CloseSqlConnection()
    {
        if (_dbCommand != null)
            _dbCommand.Dispose();
        _dbCommand = null;
        if (_dbReader != null)
            _dbReader.Dispose();
        _dbReader = null;
        if (_dbConnection != null)
            _dbConnection.Close();
        _dbConnection = null;
    }

    private SqliteDataReader ExecuteQuery(string sqlQuery)
    {
        // The previous reader is not closed here, only replaced in the field.
        _dbCommand = _dbConnection.CreateCommand();
        _dbCommand.CommandText = sqlQuery;
        _dbReader = _dbCommand.ExecuteReader();
        return _dbReader;
    }

    private SqliteDataReader ExecuteQuery(string sqlQuery, IList<string> parameterValues)
    {
        _dbCommand = _dbConnection.CreateCommand();
        _dbCommand.CommandText = sqlQuery;
        for (var i = 0; i < parameterValues.Count; i++)
        {
            // Value i is bound as @pi, and a null value is bound as an empty string.
            _dbCommand.Parameters.AddWithValue("@p" + i, parameterValues[i] ?? string.Empty);
        }
        _dbReader = _dbCommand.ExecuteReader();
        return _dbReader;
    }

    public SqliteDataReader InsertInto(string tableName, string[] values)
    {
        // Values go into the SQL text as written, so string values must carry their own quotes. At
        // least one value is required, because values[0] is read.
        var sqlQuery = "INSERT INTO " + tableName + " VALUES (" + values[0];
        for (var i = 1; i < values.Length; i++)
        {
            sqlQuery = sqlQuery + ", " + values[i];
        }

        sqlQuery += ")";
        return ExecuteQuery(sqlQuery);
    }

    public SqliteDataReader ReadFullTable(string tableName)
    {
        // ISNULL is SQLite's postfix form of IS NULL, which hides rows marked as deleted.
        var sqlQuery = "SELECT * FROM " + tableName + " WHERE deleted_at ISNULL";
        return ExecuteQuery(sqlQuery);
    }

    public SqliteDataReader ReadSpecificData(string tableName, string selectkey, string selectvalue)
    {
        var sqlQuery = "SELECT * FROM " + tableName + " WHERE `" + selectkey + "` = @p0 AND deleted_at ISNULL";
        return ExecuteQuery(sqlQuery, new[] { selectvalue });
    }

    public SqliteDataReader ReadDataByWhere(string tableName, string where)
    {
        // The caller's raw condition is wrapped in parentheses, so an OR inside it cannot bypass
        // the deleted_at filter.
        var sqlQuery = "SELECT * FROM " + tableName + " WHERE ( " + where + " ) AND deleted_at ISNULL";
        return ExecuteQuery(sqlQuery);
    }

    public SqliteDataReader Last(string tableName)
    {
        // Unlike the read methods, this includes rows marked as deleted.
        var sqlQuery = "SELECT * FROM " + tableName + " ORDER BY id DESC LIMIT 1";
        return ExecuteQuery(sqlQuery);
    }

    /// <summary>
    /// Serializes with BinaryFormatter, so the object's type must be marked [Serializable].
    /// </summary>
    public static byte[] ObjectToBytes(object obj)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(ms, obj);
            return ms.ToArray();
        }
    }

    public SqliteDataReader UpdateInto(string tableName, string[] cols, string[] colsvalues, string selectkey, string selectvalue)
    {
        var parameterValues = new List<string>();
        var sqlQuery = "UPDATE " + tableName + " SET `" + cols[0] + "` = @p0";
        parameterValues.Add(colsvalues[0]);
        for (var i = 1; i < colsvalues.Length; i++)
        {
            sqlQuery = sqlQuery + ", `" + cols[i] + "` = @p" + i;
            parameterValues.Add(colsvalues[i]);
        }
        sqlQuery = sqlQuery + " WHERE `" + selectkey + "` = @p" + parameterValues.Count + " ";
        parameterValues.Add(selectvalue);
        return ExecuteQuery(sqlQuery, parameterValues);
    }

    public SqliteDataReader Delete(string tableName, string[] cols, string[] colsvalues)
    {
        // Conditions are joined with OR, so every row matching any column-value pair is removed
        // outright rather than marked deleted.
        var sqlQuery = "DELETE FROM " + tableName + " WHERE `" + cols[0] + "` = @p0";
        for (var i = 1; i < colsvalues.Length; i++)
        {
            sqlQuery = sqlQuery + " or `" + cols[i] + "` = @p" + i;
        }
        return ExecuteQuery(sqlQuery, colsvalues);
    }

    /// <summary>
    /// Adds both timestamps to the caller's dictionary, and throws if either key is already
    /// present. It runs the insert and then selects the highest id, so the reader's row is the new
    /// one's id when ids increase.
    /// </summary>
    public SqliteDataReader Insert(string tableName, Dictionary<string, string> data)
    {
        data.Add("created_at", DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"));
        data.Add("updated_at", DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"));

        var cols = new List<string>();
        var colsvalues = new List<string>();
        var placeholders = new List<string>();

        foreach (var item in data)
        {
            cols.Add(item.Key);
            // The placeholder index is taken before the value is added, so the first item is @p0
            // and the n-th is @p(n-1).
            placeholders.Add("@p" + colsvalues.Count);
            colsvalues.Add(item.Value);
        }

        var col = string.Join(", ", cols.ToArray());
        var colsvalue = string.Join(", ", placeholders.ToArray());

        // Two statements share one command, and the returned reader yields the result of the
        // SELECT.
        var sqlQuery = "INSERT INTO " + tableName + "(" + col + ") VALUES (" + colsvalue + "); SELECT id FROM " + tableName + " ORDER BY id DESC LIMIT 1";
        return ExecuteQuery(sqlQuery, colsvalues);
    }

    public SqliteDataReader InsertIntoSpecific(string tableName, string[] cols, string[] values)
    {
        // Columns and values pair up by position, so both arrays need the same length and at least
        // one entry.
        var query = "INSERT INTO " + tableName + "(" + cols[0];
        for (var i = 1; i < cols.Length; i++)
        {
            query = query + ", " + cols[i];
        }
        query = query + ") VALUES (@p0";
        for (var i = 1; i < values.Length; i++)
        {
            query = query + ", @p" + i;
        }
        query += ")";
        return ExecuteQuery(query, values);
    }

    /// <summary>
    /// Scans every non-deleted row and compares the named column by its string form. The break only
    /// leaves the column loop, so reading continues to the last row after a match.
    /// </summary>
    public bool ExistItem(string tableName, string itemName, string itemValue)
    {
        var reBool = false;
        _dbReader = ReadFullTable(tableName);

        while (_dbReader.Read())
        {
            for (var i = 0; i < _dbReader.FieldCount; i++)
            {

                if (_dbReader.GetName(i) == itemName && _dbReader.GetValue(i).ToString() == itemValue)
                {
                    reBool = true;
                    break;
                }
            }
        }

        return reBool;
    }
}
