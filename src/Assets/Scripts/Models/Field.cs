/*
 * Persists field definitions in the SQLite "fields" table and turns query results back into
 * FieldObject instances. Each write method opens its own SqLiteHelp connection, runs one insert or
 * update, and closes it before returning. Enum values are stored by member name (for example
 * Integer or BuildOver) through ToString, and read back with Enum.Parse. Renaming a member
 * therefore changes what is written, and rows already stored under the old name no longer parse.
 * Deletion only stamps deleted_at, so rows stay in the table.
 */
using System;
using System.Collections.Generic;
using Build;
using Mono;
using Mono.Data.Sqlite;
using UnityEngine;

namespace Models
{
    public class Field : Model
    {
        /// <summary>
        /// Build state of a field. The numeric values only matter to casts, because storage uses
        /// the member names.
        /// </summary>
        public enum BuildEnum
        {
            UnBuild = 0,
            BuildOver = 1
        }

        /// <summary>
        /// Column kinds a field can take. New fields start as Integer.
        /// </summary>
        public enum TypeEnum
        {
            Integer = 0,
            IntegerIndex = 1,
            String = 2,
            StringIndex = 3,
            TinyInteger = 4,
            Text = 5,
            Image = 6,
            Decimal = 7,
            Datetime = 8,
            Array = 9,
            Primary = 10,
            Timestamps = 11,
            SoftDelete = 12
        }

        /// <summary>
        /// Creates and stores a placeholder field for the given module. The build column is not
        /// part of the insert, so only the returned object carries UnBuild.
        /// </summary>
        public static FieldObject New(int moduleId)
        {
            FieldObject fieldObject = new FieldObject
            {
                moduleId = moduleId,
                name = "new_field",
                description = "New Field",
                type = TypeEnum.Integer,
                build = BuildEnum.UnBuild
            };

            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            SqliteDataReader sqliteDataReader = sqLiteHelp.Insert("fields", new Dictionary<string, string>
                {
                    {"module_id", fieldObject.moduleId.ToString()},
                    {"name", fieldObject.name},
                    {"description", fieldObject.description},
                    {"type", fieldObject.type.ToString()}
                }
            );
            // Insert hands back a reader whose first row holds the new id, so Read must come
            // before the column is indexed.
            sqliteDataReader.Read();
            fieldObject.id = int.Parse(sqliteDataReader["id"].ToString());
            sqLiteHelp.CloseSqlConnection();

            return fieldObject;
        }

        /// <summary>
        /// Stores a copy of an existing field under moduleId and returns the same instance with
        /// only its id replaced. Its moduleId, build and timestamps are left as they were.
        /// </summary>
        public static FieldObject NewFromFieldObject(int moduleId, FieldObject fieldObject)
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            SqliteDataReader sqliteDataReader = sqLiteHelp.Insert("fields", new Dictionary<string, string>
                {
                    {"module_id", moduleId.ToString()},
                    {"name", fieldObject.name},
                    {"description", fieldObject.description},
                    {"type", fieldObject.type.ToString()}
                }
            );
            sqliteDataReader.Read();
            fieldObject.id = int.Parse(sqliteDataReader["id"].ToString());
            sqLiteHelp.CloseSqlConnection();

            return fieldObject;
        }

        public static void Save(FieldObject fieldObject)
        {
            // updatedAt is set on the passed object itself, so the caller sees the saved time.
            fieldObject.updatedAt = DateTime.Now;

            // The name is stored in snake-case form, but the object's own name keeps whatever the
            // caller typed.
            string underlineName = fieldObject.name;
            underlineName = Build.Helper.MakeSnakelike(underlineName);

            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            sqLiteHelp.UpdateInto("fields",
                new[] {"name", "description", "type", "build", "updated_at"},
                new[]
                {
                    underlineName, fieldObject.description, fieldObject.type.ToString(), fieldObject.build.ToString(),
                    fieldObject.updatedAt.ToString("yyyy-MM-dd HH:mm:ss")
                }, "id", fieldObject.id.ToString());

            sqLiteHelp.CloseSqlConnection();
        }

        /// <summary>
        /// Soft delete: stamps deleted_at for this id with the local time, and returns true
        /// whatever the update did.
        /// </summary>
        public static bool Delete(FieldObject fieldObject)
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            sqLiteHelp.UpdateInto("fields",
                new[] {"deleted_at"},
                new[] {DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}, "id", fieldObject.id.ToString());

            sqLiteHelp.CloseSqlConnection();

            return true;
        }

        /// <summary>
        /// Reads every remaining row, so an empty reader yields an empty list. Each row must supply
        /// id, module_id, name, description, type, build, created_at and updated_at; otherwise a
        /// lookup or parse exception is thrown.
        /// </summary>
        public static List<FieldObject> GetListFromSqLiteDataReader(SqliteDataReader sqliteDataReader)
        {
            List<FieldObject> fieldObjects = new List<FieldObject>();
            while (sqliteDataReader.Read())
            {
                // Columns are first copied into a name-to-text map. Add throws if the query
                // returns two columns with the same name.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                for (int i = 0; i < sqliteDataReader.FieldCount; i++)
                {
                    dict.Add(sqliteDataReader.GetName(i), sqliteDataReader[i].ToString());
                }

                FieldObject fieldObject = new FieldObject
                {
                    id = int.Parse(dict["id"]),
                    moduleId = int.Parse(dict["module_id"]),
                    name = dict["name"],
                    description = dict["description"],
                    type = (TypeEnum) Enum.Parse(typeof(TypeEnum), dict["type"]),
                    build = (BuildEnum) Enum.Parse(typeof(BuildEnum), dict["build"]),
                    createdAt = DateTime.Parse(dict["created_at"]),
                    updatedAt = DateTime.Parse(dict["updated_at"])
                };
                fieldObjects.Add(fieldObject);
            }

            return fieldObjects;
        }
    }
}
