/*
 * Reads the application settings from the last row of the settings table. Get builds a full
 * Setting with the author name, two enums parsed by name, and the default fields decoded from the
 * JSON in default_fields. GetDefaultFields decodes only that JSON into a list, which Module.New
 * copies into each new module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;

namespace Models
{
    public class Setting : Model
    {
        public string authorName;
        public ProgramLanguageEnum programLanguage;
        public ModuleRelationTypeEnum moduleRelationType;
        public FieldObject[] defaultFields;
        
        public enum ProgramLanguageEnum
        {
            Laravel, Gorm
        }
        
        public enum ModuleRelationTypeEnum
        {
            AllForMiddle, RealRelation
        }

        public static Setting Get()
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            // The reader is consumed inside GetFromSqLite before the connection is closed.
            Setting setting = GetFromSqLite(sqLiteHelp.Last("settings"));
            sqLiteHelp.CloseSqlConnection();

            return setting;
        }
        
        private static Setting GetFromSqLite(SqliteDataReader sqliteDataReader)
        {
            Dictionary<string, string> a = GetDictionaryFormSqLiteDataReader(sqliteDataReader);

            return new Setting
            {
                authorName = a["author_name"],
                
                programLanguage = (ProgramLanguageEnum)Enum.Parse(typeof(ProgramLanguageEnum), a["program_language"]),

                moduleRelationType = (ModuleRelationTypeEnum)Enum.Parse(typeof(ModuleRelationTypeEnum), a["module_relation_type"]),
                
                defaultFields = JsonUtility.FromJson<FieldsObject>(a["default_fields"]).fieldObjects
            };
        }

        public static List<FieldObject> GetDefaultFields()
        {
            SqLiteHelp sqLiteHelp = new SqLiteHelp();
            Dictionary<string, string> a = GetDictionaryFormSqLiteDataReader(sqLiteHelp.Last("settings"));
            FieldObject[] defaultFields = JsonUtility.FromJson<FieldsObject>(a["default_fields"]).fieldObjects;
            sqLiteHelp.CloseSqlConnection();
            return defaultFields.ToList();
        }
    }
}
