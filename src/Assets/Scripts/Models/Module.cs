/*
 * Data access for modules in the SQLite store. New inserts a row and then copies every default
 * field from the latest settings row into the new module. Find, GetFields, GetRelations and
 * GetListFromSqLiteDataReader read rows into ModuleObject values, Save writes edits, and Delete
 * soft-deletes a module and its relations by stamping deleted_at. Methods that query open their
 * own SqLiteHelp and close it before returning. Enum values are stored as their names and read
 * back with Enum.Parse.
 */
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;
using System;
using Build;

namespace Models
{
    public class Module: Model
    {
        public enum BuildEnum {
            UnBuild = 0, BuildOver = 1
        }

        public static ModuleObject New(int projectId)
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            ModuleObject moduleObject = new ModuleObject
            {
                projectId = projectId,
                name = "NewModule",
                description = "New Module",
                build = BuildEnum.UnBuild,
            };
            // build.ToString() stores the name, e.g. "UnBuild", not 0. The reader that Insert
            // returns is read once to get the new row's id.
            SqliteDataReader sqliteDataReader = sqLiteHelp.Insert("modules", new Dictionary<string, string>
            {
                {"project_id", moduleObject.projectId.ToString()},
                {"name", moduleObject.name},
                {"description", moduleObject.description},
                {"build", moduleObject.build.ToString()}
            });
            sqliteDataReader.Read();
            moduleObject.id = int.Parse(sqliteDataReader["id"].ToString());
            sqLiteHelp.CloseSqlConnection();
            // Default fields are added only once the id is known and this connection is closed;
            // each Field.NewFromFieldObject call attaches one field to the new module.
            Setting.GetDefaultFields().ForEach((fo) => { Field.NewFromFieldObject(moduleObject.id, fo); });
            return moduleObject;
        }

        public static ModuleObject Find(int moduleId)
        {
            // Id 0 stands for no module, as in a relation with no target yet, and yields a blank
            // ModuleObject without touching the database.
            if (moduleId == 0)
            {
                return new ModuleObject();
            }
            
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            // The reader is turned into a dictionary before the connection is closed. A missing or
            // unparsable column makes the parsing below throw.
            Dictionary<string, string> moduleDictionaryFormSqLiteDataReader = GetDictionaryFormSqLiteDataReader(sqLiteHelp.ReadSpecificData("modules", "id", moduleId.ToString()));
            sqLiteHelp.CloseSqlConnection();
            return new ModuleObject
            {
                id = int.Parse(moduleDictionaryFormSqLiteDataReader["id"]),
            name = moduleDictionaryFormSqLiteDataReader["name"],
            description = moduleDictionaryFormSqLiteDataReader["description"],
            projectId = int.Parse(moduleDictionaryFormSqLiteDataReader["project_id"]),
            build = (BuildEnum)Enum.Parse(typeof(BuildEnum), moduleDictionaryFormSqLiteDataReader["build"]),
            createdAt = DateTime.Parse(moduleDictionaryFormSqLiteDataReader["created_at"]),
            updatedAt = DateTime.Parse(moduleDictionaryFormSqLiteDataReader["updated_at"])
            };
        }
        
        public static void Save(ModuleObject moduleObject)
        {
            moduleObject.updatedAt = System.DateTime.Now;
            string newName = moduleObject.name;
            // Only the stored name goes through Helper.MakeSingle and then Helper.MakeBigHump.
            // moduleObject.name keeps the text as typed, while updatedAt on the object is changed.
            newName = Helper.MakeBigHump(Helper.MakeSingle(newName));
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            sqLiteHelp.UpdateInto
                (
                    "modules",
                    new string[] {
                        "name",
                        "description",
                        "build",
                        "updated_at"
                    },
                    new string[] {
                        newName,
                        moduleObject.description,
                        moduleObject.build.ToString(),
                        moduleObject.updatedAt.ToString("yyyy-MM-dd HH:mm:ss")
                    },
                    "id",
                    moduleObject.id.ToString()
                );
            sqLiteHelp.CloseSqlConnection();
        }

        public static List<RelationObject> GetRelations(int moduleId)
        {
            string moduleIdString = moduleId.ToString();
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            // The query matches rows where the module is either source or target. Passing moduleId
            // lets the relation reader turn target-side rows around, so each result reads from
            // this module's side.
            List<RelationObject> listFromSqLiteDataReader = Relation.GetListFromSqLiteDataReader(
                sqLiteHelp.ReadDataByWhere("relations", "`module_id` = " + moduleIdString + " OR `aim_module_id` = " + moduleIdString), moduleId);
            sqLiteHelp.CloseSqlConnection();
            return listFromSqLiteDataReader;
        }

        public static List<FieldObject> GetFields(int moduleId)
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            List<FieldObject> listFromSqLiteDataReader = Field.GetListFromSqLiteDataReader(
                sqLiteHelp.ReadSpecificData("fields", "module_id", moduleId.ToString()));
            sqLiteHelp.CloseSqlConnection();
            return listFromSqLiteDataReader;
        }

        public static List<ModuleObject> GetListFromSqLiteDataReader(SqliteDataReader sqliteDataReader)
        {
            List<ModuleObject> moduleObjectList = new List<ModuleObject>();
            while (sqliteDataReader.Read())
            {
                Dictionary<string, string> a = new Dictionary<string, string>();
                // Each row becomes a map from column name to text; two columns with the same name
                // would make Add throw.
                for (int i = 0; i < sqliteDataReader.FieldCount; i++)
                {
                    a.Add(sqliteDataReader.GetName(i), sqliteDataReader[i].ToString());
                }

                ModuleObject moduleObject = new ModuleObject
                {
                    id = int.Parse(a["id"]),
                    name = a["name"],
                    description = a["description"],
                    projectId = int.Parse(a["project_id"]),
                    build = (BuildEnum)Enum.Parse(typeof(BuildEnum), a["build"]),
                    createdAt = DateTime.Parse(a["created_at"]),
                    updatedAt = DateTime.Parse(a["updated_at"]),
                };
                moduleObjectList.Add(moduleObject);
            }

            return moduleObjectList;
        }
        
        public static bool Delete(ModuleObject moduleObject)
        {
            // Relations on either side are soft-deleted first; the module's field rows are left as
            // they are.
            GetRelations(moduleObject.id).ForEach((ro) => { Relation.Delete(ro);});
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            sqLiteHelp.UpdateInto
            (
                "modules",
                new string[] {
                    "deleted_at",
                },
                new string[] {
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                },
                "id",
                moduleObject.id.ToString()
            );
            sqLiteHelp.CloseSqlConnection();
            // Returns true on every path that completes.
            return true;
        }
    }

    /// <summary>
    /// Serializable record of one modules row; id stays 0 until New or a read fills it.
    /// </summary>
    [Serializable]
    public class ModuleObject
    {
        public int id;
        public string name;
        public string description;
        public int projectId;
        public Module.BuildEnum build;
        public DateTime createdAt;
        public DateTime updatedAt;
    }
    
    /// <summary>
    /// Bundles a module with its fields and relations in one serializable object.
    /// </summary>
    [Serializable]
    public class ModuleCollection
    {
        public ModuleObject moduleObject;
        public List<FieldObject> fieldObjects;
        public List<RelationObject> relationObjects;
    }
}
