/*
 * Data access for relations between modules, each stored as a row from module_id to aim_module_id
 * with a type. The list reader presents each row from the side of a requested module: rows where
 * that module is the target come back with source and target swapped, the type run through
 * InversionTypeEnum, and original set to false. Find returns the row as stored, and New inserts a
 * relation with no target yet. Save rewrites every column, including both module ids, and Delete
 * stamps deleted_at. ModuleRelation compares the two views to decide whether an edit needs saving.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace Models
{
    public class Relation: Model
    {
        public enum BuildEnum {
            UnBuild = 0, BuildOver = 1
        }
        
        public enum TypeEnum
        {
            BelongsTo = 0, HasMany = 1, BelongsToMany = 2, HasOne = 3, HasOneThrough = 4, HasManyThrough = 5
        }

        /// <summary>
        /// Maps a relation type to how it reads from the other module. BelongsTo and HasMany swap,
        /// HasOne gives BelongsTo, HasManyThrough gives HasOneThrough, and BelongsToMany and
        /// HasOneThrough stay as they are; any other value gives BelongsTo. Applying it twice does
        /// not always return the input, e.g. HasOne → BelongsTo → HasMany.
        /// </summary>
        public static TypeEnum InversionTypeEnum(TypeEnum typeEnum)
        {
            switch (typeEnum)
            {
                case TypeEnum.BelongsTo:
                    return TypeEnum.HasMany;
                case TypeEnum.HasMany:
                    return TypeEnum.BelongsTo;
                case TypeEnum.BelongsToMany:
                    return TypeEnum.BelongsToMany;
                case TypeEnum.HasOne:
                    return TypeEnum.BelongsTo;
                case TypeEnum.HasOneThrough:
                    return TypeEnum.HasOneThrough;
                case TypeEnum.HasManyThrough:
                    return TypeEnum.HasOneThrough;
                default:
                    return TypeEnum.BelongsTo;
            }
        }
        
        public static List<RelationObject> GetListFromSqLiteDataReader(SqliteDataReader sqliteDataReader, int moduleId)
        {
            List<RelationObject> relationObjectList = new List<RelationObject>();
            // Each row is read into a map from column name to text first, so the branches below
            // can look columns up by name.
            while (sqliteDataReader.Read())
            {
                Dictionary<string, string> a = new Dictionary<string, string>();
                for (int i = 0; i < sqliteDataReader.FieldCount; i++)
                {
                    a.Add(sqliteDataReader.GetName(i), sqliteDataReader[i].ToString());
                }

                RelationObject relationObject;
                // moduleId 0 means no side is requested, so every row is taken as stored;
                // otherwise only rows whose source is the requested module stay as stored.
                if (moduleId == 0 || moduleId == int.Parse(a["module_id"]))
                {
                    // Each row costs two extra Module.Find queries, one per side; a side with id 0
                    // gets a blank ModuleObject.
                    relationObject = new RelationObject
                    {
                        id = int.Parse(a["id"]),
                        moduleId = int.Parse(a["module_id"]),
                        moduleObject = Module.Find(int.Parse(a["module_id"])),
                        aimModuleId = int.Parse(a["aim_module_id"]),
                        aimModuleObject = Module.Find(int.Parse(a["aim_module_id"])),
                        original = true,
                        projectId = int.Parse(a["project_id"]),
                        build = (BuildEnum) System.Enum.Parse(typeof(BuildEnum), a["build"]),
                        type = (TypeEnum) System.Enum.Parse(typeof(TypeEnum), a["type"]),
                        createdAt = System.DateTime.Parse(a["created_at"]),
                        updatedAt = System.DateTime.Parse(a["updated_at"]),
                    };
                }
                else
                {
                    // Target-side row turned around: a stored 1 → 2 BelongsTo read for module 2
                    // becomes moduleId 2, aimModuleId 1, HasMany. id stays the stored row's, so
                    // Save on this object rewrites that row in the swapped direction.
                    relationObject = new RelationObject
                    {
                        id = int.Parse(a["id"]),
                        moduleId = int.Parse(a["aim_module_id"]),
                        moduleObject = Module.Find(int.Parse(a["aim_module_id"])),
                        aimModuleId = int.Parse(a["module_id"]),
                        aimModuleObject = Module.Find(int.Parse(a["module_id"])),
                        original = false,
                        projectId = int.Parse(a["project_id"]),
                        build = (BuildEnum) System.Enum.Parse(typeof(BuildEnum), a["build"]),
                        type = InversionTypeEnum((TypeEnum)System.Enum.Parse(typeof(TypeEnum), a["type"])),
                        createdAt = System.DateTime.Parse(a["created_at"]),
                        updatedAt = System.DateTime.Parse(a["updated_at"]),
                    };
                }
                relationObjectList.Add(relationObject);
            }

            return relationObjectList;
        }

        public static RelationObject New(int moduleId, int projectId)
        {
            // aimModuleId 0 marks a relation with no target yet; ModuleRelation treats that as
            // nothing selected and skips saving.
            RelationObject relationObject = new RelationObject
            {
                moduleId = moduleId,
                aimModuleId = 0,
                projectId = projectId,
                type = TypeEnum.BelongsTo,
                build = BuildEnum.UnBuild,
            };
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            // type and build go in as names, e.g. BelongsTo and UnBuild, which the Enum.Parse
            // calls in the readers accept. The returned reader is read once for the new id.
            SqliteDataReader sqliteDataReader = sqLiteHelp.Insert("relations", new Dictionary<string, string>
            {
                {"module_id", relationObject.moduleId.ToString()},
                {"aim_module_id", relationObject.aimModuleId.ToString()},
                {"project_id", projectId.ToString()},
                {"type", relationObject.type.ToString()},
                {"build", relationObject.build.ToString()},
            });
            sqliteDataReader.Read();
            relationObject.id = int.Parse(sqliteDataReader["id"].ToString());
            sqLiteHelp.CloseSqlConnection();
            return relationObject;
        }
        
        public static RelationObject Find(int relationId)
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            Dictionary<string, string> relationDictionaryFormSqLiteDataReader = GetDictionaryFormSqLiteDataReader(sqLiteHelp.ReadSpecificData("relations", "id", relationId.ToString()));
            sqLiteHelp.CloseSqlConnection();
            
            // Returns the stored direction only, without inversion; original is left at its
            // default of false.
            return new RelationObject
            {
                id = int.Parse(relationDictionaryFormSqLiteDataReader["id"]),
                moduleId = int.Parse(relationDictionaryFormSqLiteDataReader["module_id"]),
                moduleObject = Module.Find(int.Parse(relationDictionaryFormSqLiteDataReader["module_id"])),
                aimModuleId = int.Parse(relationDictionaryFormSqLiteDataReader["aim_module_id"]),
                aimModuleObject = Module.Find(int.Parse(relationDictionaryFormSqLiteDataReader["aim_module_id"])),
                projectId = int.Parse(relationDictionaryFormSqLiteDataReader["project_id"]),
                build = (BuildEnum)System.Enum.Parse(typeof(BuildEnum), relationDictionaryFormSqLiteDataReader["build"]),
                type = (TypeEnum)System.Enum.Parse(typeof(TypeEnum), relationDictionaryFormSqLiteDataReader["type"]),
                createdAt = System.DateTime.Parse(relationDictionaryFormSqLiteDataReader["created_at"]),
                updatedAt = System.DateTime.Parse(relationDictionaryFormSqLiteDataReader["updated_at"])
            };
        }

        public static void Save(RelationObject relationObject)
        {
            // updatedAt changes on the passed object as well as in the row.
            relationObject.updatedAt = System.DateTime.Now;
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            // All relational columns are rewritten from the object, so whichever direction the
            // object holds becomes the stored direction.
            sqLiteHelp.UpdateInto
            (
                "relations",
                new string[] {
                    "module_id",
                    "aim_module_id",
                    "project_id",
                    "type",
                    "build",
                    "updated_at"
                },
                new string[] {
                    relationObject.moduleId.ToString(),
                    relationObject.aimModuleId.ToString(),
                    relationObject.projectId.ToString(),
                    relationObject.type.ToString(),
                    relationObject.build.ToString(),
                    relationObject.updatedAt.ToString("yyyy-MM-dd HH:mm:ss")
                },
                "id",
                relationObject.id.ToString()
            );
            sqLiteHelp.CloseSqlConnection();
        }
        
        public static void Delete(RelationObject relationObject)
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            // Soft delete: only deleted_at is set, and the row remains.
            sqLiteHelp.UpdateInto
            (
                "relations",
                new string[] {
                    "deleted_at",
                },
                new string[] {
                    System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                },
                "id",
                relationObject.id.ToString()
            );
            sqLiteHelp.CloseSqlConnection();
        }
    }

    /// <summary>
    /// One relation as seen from a module. moduleObject and aimModuleObject are filled by the
    /// readers, but Save writes only the ids.
    /// </summary>
    [System.Serializable]
    public class RelationObject
    {
        public int id;

        // 当前模块ID
        public int moduleId;

        // 关联模块对象
        public ModuleObject moduleObject;
        
        // 目标模块对象
        public ModuleObject aimModuleObject;
        
        // 是否原始数据
        // 在页面上显示关联选择时，没选中的对应的关联信息，确保双方显示的关联方向是对的
        public bool original;
        
        // 关联模块ID
        public int aimModuleId;
        
        public int projectId;
        public Relation.TypeEnum type;
        public Relation.BuildEnum build;
        public System.DateTime createdAt;
        public System.DateTime updatedAt;
    }
    
    /// <summary>
    /// Serializable wrapper holding a list of relations.
    /// </summary>
    [System.Serializable]
    public class RelationCollection
    {
        public List<RelationObject> relationObjects;
    }
}
