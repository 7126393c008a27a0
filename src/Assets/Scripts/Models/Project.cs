/*
 * Data access for projects. New inserts a row named new-project and reads back its id. Find and
 * GetListFromSqLiteDataReader turn rows into ProjectObject values, Update writes name, build, src
 * and updated_at, and Delete stamps deleted_at. GetModuleList reads the project's modules through
 * Module's row reader. Enum values go in as names and come back through Enum.Parse, and timestamps
 * are written as yyyy-MM-dd HH:mm:ss text.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace Models
{
    public class Project: Model
    {
        public enum BuildEnum
        {
            UnBuild = 0, BuildOver = 1
        }

        public static ProjectObject New()
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            ProjectObject projectObject = new ProjectObject
            {
                name = "new-project",
                build = BuildEnum.UnBuild,
            };
            // Only name and build are given here, though Find later parses src, created_at and
            // updated_at from the row.
            SqliteDataReader sqliteDataReader = sqLiteHelp.Insert("projects", new Dictionary<string, string>
            {
                {"name", projectObject.name},
                {"build", projectObject.build.ToString()}
            });
            // The reader that Insert returns is read once for the new row's id.
            sqliteDataReader.Read();
            projectObject.id = int.Parse(sqliteDataReader["id"].ToString());
            sqLiteHelp.CloseSqlConnection();
            return projectObject;
        }

        public static ProjectObject Find(int projectId)
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            // The reader is parsed into a dictionary before the connection is closed.
            // DateTime.Parse throws if created_at or updated_at is empty or not a date.
            Dictionary<string, string> projectDictionaryFormSqLiteDataReader = GetDictionaryFormSqLiteDataReader(sqLiteHelp.ReadSpecificData("projects", "id", projectId.ToString()));
            sqLiteHelp.CloseSqlConnection();
            return new ProjectObject
            {
                id = int.Parse(projectDictionaryFormSqLiteDataReader["id"]),
                name = projectDictionaryFormSqLiteDataReader["name"],
                build = (BuildEnum)Enum.Parse(typeof(BuildEnum), projectDictionaryFormSqLiteDataReader["build"]),
                src = projectDictionaryFormSqLiteDataReader["src"],
                createdAt = DateTime.Parse(projectDictionaryFormSqLiteDataReader["created_at"]),
                updatedAt = DateTime.Parse(projectDictionaryFormSqLiteDataReader["updated_at"])
            };
        }
        
        public static bool Update(ProjectObject projectObject)
        {
            // updatedAt is also set on the caller's object, so the object matches what was
            // written.
            projectObject.updatedAt = System.DateTime.Now;
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            sqLiteHelp.UpdateInto
                (
                    "projects",
                    new string[] {
                        "name",
                        "build",
                        "src",
                        "updated_at"
                    },
                    new string[] {
                        projectObject.name,
                        projectObject.build.ToString(),
                        projectObject.src,
                        projectObject.updatedAt.ToString("yyyy-MM-dd HH:mm:ss")
                    },
                    "id",
                    projectObject.id.ToString()
                );
            sqLiteHelp.CloseSqlConnection();
            // Returns true on every path that completes, so the result does not tell whether a row
            // matched.
            return true;
        }

        public static bool Delete(ProjectObject projectObject)
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            // Soft delete: the row stays and only deleted_at is set; the project's modules are not
            // touched here.
            sqLiteHelp.UpdateInto
                (
                    "projects",
                    new string[] {
                        "deleted_at",
                    },
                    new string[] {
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    },
                    "id",
                    projectObject.id.ToString()
                );
            sqLiteHelp.CloseSqlConnection();
            return true;
        }
        
        public static List<ModuleObject> GetModuleList(int projectId)
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            // Modules are read by project_id through Module.GetListFromSqLiteDataReader, so each
            // row must carry every column that reader parses.
            List<ModuleObject> moduleObjects = Module.GetListFromSqLiteDataReader(sqLiteHelp.ReadSpecificData("modules", "project_id", projectId.ToString()));
            sqLiteHelp.CloseSqlConnection();
            return moduleObjects;
        }
        
        public static List<ProjectObject> GetListFromSqLiteDataReader(SqliteDataReader sqliteDataReader)
        {
            List<ProjectObject> projectObjectList = new List<ProjectObject>();
            while (sqliteDataReader.Read())
            {
                Dictionary<string, string> a = new Dictionary<string, string>();
                for (int i = 0; i < sqliteDataReader.FieldCount; i++)
                {
                    a.Add(sqliteDataReader.GetName(i), sqliteDataReader[i].ToString());
                }

                // The same column rules as Find apply to every row the reader yields; an empty
                // result gives an empty list.
                ProjectObject projectObject = new ProjectObject
                {
                    id = int.Parse(a["id"]),
                    name = a["name"],
                    build = (BuildEnum)Enum.Parse(typeof(BuildEnum), a["build"]),
                    src = a["src"],
                    createdAt = DateTime.Parse(a["created_at"]),
                    updatedAt = DateTime.Parse(a["updated_at"]),
                };
                projectObjectList.Add(projectObject);
            }

            return projectObjectList;
        }
    }

    /// <summary>
    /// Serializable record of one projects row; src is written by Update.
    /// </summary>
    [Serializable]
    public class ProjectObject
    {
        public int id;
        public string name;
        public Project.BuildEnum build;
        public string src;
        public DateTime createdAt;
        public DateTime updatedAt;
    }
    
    /// <summary>
    /// Bundles a project with its module collections in one serializable object.
    /// </summary>
    [Serializable]
    public class ProjectCollection
    {
        public ProjectObject projectObject;
        public List<ModuleCollection> moduleCollections;
    }
}
