/*
 *  init database 
 */
using Mono.Data.Sqlite;
using System.Collections.Generic;
using UnityEngine;

namespace Bootstraps
{
    /// <summary>
    /// Creates the five SQLite tables the program uses (projects, modules, fields, relations and
    /// settings) when the component starts. Each table is described by a map of column names to the
    /// helper's column types, plus a map of default values, and both are passed to one shared
    /// SqLiteHelp. The settings table alone gets a seeded row, and only when its CreateTable call
    /// returns a non-null value. The connection is closed once all five tables are handled.
    /// </summary>
    public class InitDatabase : MonoBehaviour
    {
        /// <summary>
        /// Unity calls Start once, when the component first runs. All five steps share one helper,
        /// so any new table step must go before the connection is closed below.
        /// </summary>
        void Start()
        {
            var sqLiteHelp = new SqLiteHelp();

            CreateProjectsTable(sqLiteHelp);
            CreateModulesTable(sqLiteHelp);
            CreateFieldsTable(sqLiteHelp);
            CreateRelationsTable(sqLiteHelp);
            CreateSettingsTable(sqLiteHelp);

            sqLiteHelp.CloseSqlConnection();
        }
        
        private void CreateProjectsTable(SqLiteHelp sqLiteHelp)
        {
            // Keys are column names and values are the helper's column types. Every table here
            // gives its "id" column the Primary type.
            var fieldTypes = new Dictionary<string, SqLiteHelp.FieldTypeEnum>()
            {
                {"id", SqLiteHelp.FieldTypeEnum.Primary},
                {"name", SqLiteHelp.FieldTypeEnum.String},
                {"build", SqLiteHelp.FieldTypeEnum.String},
                {"src", SqLiteHelp.FieldTypeEnum.String},
            };

            // Defaults are keyed by column name. Enum ToString yields the member name, so the
            // stored build text is "UnBuild", and code reading this column must compare against
            // that same name.
            var defaultValues = new Dictionary<string, string>()
            {
                {"build", Models.Project.BuildEnum.UnBuild.ToString()},
                {"src", ""},
            };
            sqLiteHelp.CreateTable("projects", fieldTypes, defaultValues);
        }

        private void CreateModulesTable(SqLiteHelp sqLiteHelp)
        {
            // A module is tied to its project only by the plain integer in project_id.
            var fieldTypes = new Dictionary<string, SqLiteHelp.FieldTypeEnum>()
            {
                {"id", SqLiteHelp.FieldTypeEnum.Primary},
                {"name", SqLiteHelp.FieldTypeEnum.String},
                {"description", SqLiteHelp.FieldTypeEnum.Text},
                {"project_id", SqLiteHelp.FieldTypeEnum.Integer},
                {"build", SqLiteHelp.FieldTypeEnum.String},
            };
            var defaultValues = new Dictionary<string, string>()
            {
                {"build", Models.Module.BuildEnum.UnBuild.ToString()},
            };
            sqLiteHelp.CreateTable("modules", fieldTypes, defaultValues);
        }
        
        private void CreateFieldsTable(SqLiteHelp sqLiteHelp)
        {
            // A field points to its module through module_id. "type" is stored as a string, so the
            // seeded field definitions below use the same kind of enum values, serialized to text.
            var fieldTypes = new Dictionary<string, SqLiteHelp.FieldTypeEnum>()
            {
                {"id", SqLiteHelp.FieldTypeEnum.Primary},
                {"name", SqLiteHelp.FieldTypeEnum.String},
                {"description", SqLiteHelp.FieldTypeEnum.Text},
                {"module_id", SqLiteHelp.FieldTypeEnum.Integer},
                {"type", SqLiteHelp.FieldTypeEnum.String},
                {"build", SqLiteHelp.FieldTypeEnum.String},
            };
            var defaultValues = new Dictionary<string, string>()
            {
                {"build", Models.Field.BuildEnum.UnBuild.ToString()},
            };
            sqLiteHelp.CreateTable("fields", fieldTypes, defaultValues);
        }
        
        private void CreateRelationsTable(SqLiteHelp sqLiteHelp)
        {
            // A relation links module_id to aim_module_id within project_id. All three are plain
            // integers that hold row ids.
            var fieldTypes = new Dictionary<string, SqLiteHelp.FieldTypeEnum>()
            {
                {"id", SqLiteHelp.FieldTypeEnum.Primary},
                {"project_id", SqLiteHelp.FieldTypeEnum.Integer},
                {"module_id", SqLiteHelp.FieldTypeEnum.Integer},
                {"aim_module_id", SqLiteHelp.FieldTypeEnum.Integer},
                {"type", SqLiteHelp.FieldTypeEnum.String},
                {"build", SqLiteHelp.FieldTypeEnum.String},
            };
            var defaultValues = new Dictionary<string, string>()
            {
                {"build", Models.Relation.BuildEnum.UnBuild.ToString()},
            };
            sqLiteHelp.CreateTable("relations", fieldTypes, defaultValues);
        }

        private void CreateSettingsTable(SqLiteHelp sqLiteHelp)
        {
            var fieldTypes = new Dictionary<string, SqLiteHelp.FieldTypeEnum>()
            {
                {"id", SqLiteHelp.FieldTypeEnum.Primary},
                {"author_name", SqLiteHelp.FieldTypeEnum.String},
                {"program_language", SqLiteHelp.FieldTypeEnum.String},
                {"module_relation_type", SqLiteHelp.FieldTypeEnum.String},
                {"default_fields", SqLiteHelp.FieldTypeEnum.Array},
            };
            // The settings table has no column defaults; its values come from the seeded row
            // instead.
            var defaultValues = new Dictionary<string, string>();
            // The seeding step depends on this return value. A null result skips the insert, so
            // the default row is written only when CreateTable hands back something non-null.
            var needInsert = sqLiteHelp.CreateTable("settings", fieldTypes, defaultValues);

            if (needInsert != null)
            {
                // Five template field definitions with ids 1 to 5. Their descriptions are stored
                // exactly as written.
                var defaultFields = new Models.FieldObject[]
                {
                    new Models.FieldObject()
                    {
                        id = 1, name = "id", description = "主键", type = Models.Field.TypeEnum.Primary
                    },
                    new Models.FieldObject()
                    {
                        id = 2, name = "status", description = "状态", type = Models.Field.TypeEnum.TinyInteger
                    },
                    new Models.FieldObject()
                    {
                        id = 3, name = "admin_remark", description = "管理员备注", type = Models.Field.TypeEnum.Text
                    },
                    new Models.FieldObject()
                    {
                        id = 4, name = "timestamps", description = "创建日期 & 更新日期", type = Models.Field.TypeEnum.Timestamps
                    },
                    new Models.FieldObject()
                    {
                        id = 5, name = "deleted_at", description = "软删除", type = Models.Field.TypeEnum.SoftDelete
                    },
                };
                // JsonUtility cannot serialize a bare top-level array, so the array is wrapped in
                // FieldsObject. The resulting JSON string fills the Array-typed default_fields
                // column.
                var defaultFieldStr = JsonUtility.ToJson(new Models.FieldsObject() { fieldObjects = defaultFields });

                // The keys must match the column names declared above. No value is given for id.
                var insertData = new Dictionary<string, string>()
                {
                    { "author_name", "please edit at ggt setting" },
                    { "program_language", Models.Setting.ProgramLanguageEnum.Laravel.ToString() },
                    { "module_relation_type", Models.Setting.ModuleRelationTypeEnum.AllForMiddle.ToString() },
                    { "default_fields", defaultFieldStr },
                };
                // This insert uses the same open helper, so it has to run before Start closes the
                // connection.
                sqLiteHelp.Insert("settings", insertData);
            }
        }
    }
}
