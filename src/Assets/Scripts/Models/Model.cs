/*
 * Base for the model classes, giving them a helper that turns the first row of a reader into a map
 * from column name to text.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace Models
{
    public class Model
    {
        protected static Dictionary<string, string> GetDictionaryFormSqLiteDataReader(
            SqliteDataReader sqliteDataReader)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Returns null rather than an empty map when there are no rows. Otherwise only the
            // first row is read.
            if (!sqliteDataReader.HasRows)
            {
                return null;
            }

            sqliteDataReader.Read();
            for (int i = 0; i < sqliteDataReader.FieldCount; i++)
            {
                dict.Add(sqliteDataReader.GetName(i), sqliteDataReader[i].ToString());
            }

            return dict;
        }
    }
}
