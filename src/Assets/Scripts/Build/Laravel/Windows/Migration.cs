/*
 * Writes Laravel migration PHP files into the project's database\migrations folder: one that
 * creates the module's own table, plus pivot-table migrations for its relations. Build runs the
 * module's table file first and the relation files second. All of them share the static counter
 * _localSecond, which gives each file a distinct, rising number after the date prefix, so files
 * from one run sort in the order they were written. In RealRelation mode, a BelongsTo relation
 * becomes a foreign-key column in the module's own table, and only the three through/many-to-many
 * relation types get pivot tables. In any other mode, every relation gets a pivot table.
 */
using System.Collections.Generic;
using Models;
using Build.OS.Windows;
using System;

namespace Build.Laravel.Windows
{
    /// <summary>
    /// 生成迁移文件
    /// </summary>
    public static class Migration
    {
        // 今日内 第几秒创建的文件数量
        static int _localSecond;

        /// <summary>
        /// 内容生成类
        /// </summary>
        /// <param name="moduleCollection">模块信息集合类</param>
        /// <param name="setting">设置类</param>
        /// <param name="fullBuild">是否为全量生成</param>
        /// <param name="projectSrc">项目根目录</param>
        public static void Build(ModuleCollection moduleCollection, Setting setting, bool fullBuild, string projectSrc)
        {
            #region 设置多文件时时间递增的本地时间秒数

            // _localSecond is static, so it is seeded only on the first call in the process (while
            // it is still 0), from the current time of day in tenths of a second. Every file
            // written afterwards adds 1 to it rather than reading the clock again, which keeps
            // names distinct even when many files are written within the same second.
            if (_localSecond == 0)
            {
                var today = DateTime.Now;
                var todayHour = int.Parse(today.ToString("HH"));
                var todayMinute = int.Parse(today.ToString("mm"));
                var todaySecond = int.Parse(today.ToString("ss"));
                // Hours count 36000 and minutes 600 because the unit is a tenth of a second. For
                // example, 14:05:09 gives 14*36000 + 5*600 + 9*10 = 504000 + 3000 + 90 = 507090,
                // leaving room for up to 9 extra files before the value reaches the next real
                // second.
                _localSecond = todayHour * 36000 + todayMinute * 600 + todaySecond * 10;
            }

            #endregion

            #region Migration

            // 生成迁移文件
            if (fullBuild || moduleCollection.moduleObject.build == Module.BuildEnum.UnBuild)
            {
                // The module's table is written before the relation files, so it takes the smaller
                // counter value and its migration sorts before the pivot tables that reference it.
                FullBuild(moduleCollection, projectSrc, setting);
            }

            // 模块关联
            CreateRelationFile(setting, moduleCollection.relationObjects.FindAll(ro => fullBuild || ro.build == Relation.BuildEnum.UnBuild), projectSrc);

            #endregion
        }

        /// <summary>
        /// 全量生成
        /// </summary>
        /// <param name="moduleCollection"></param>
        /// <param name="projectSrc"></param>
        /// <param name="setting"></param>
        private static void FullBuild(ModuleCollection moduleCollection, string projectSrc, Setting setting)
        {
            // modelPlural goes into the PHP class name Create{modelPlural}Table. modelPluralLower
            // is the plural of the snake-case form of the small-hump name, and it is used both as
            // the table name in Schema::create/dropIfExists and inside the file name, so those two
            // stay identical.
            var modelFirstLower = Helper.MakeSmallHump(moduleCollection.moduleObject.name);
            var modelPlural = Helper.MakePlural(moduleCollection.moduleObject.name);
            var modelPluralLower = Helper.MakePlural(Helper.MakeSnakelike(modelFirstLower));

            // 内容
            #region 后续可能会做成模板文件

            var fileContent = "<?php\r\n" + $"use App\\Models\\{moduleCollection.moduleObject.name};\r\n"
                              + "use Illuminate\\Database\\Migrations\\Migration;\r\n" +
                              "use Illuminate\\Database\\Schema\\Blueprint;\r\nuse Illuminate\\Support\\Facades\\Schema;\r\n"
                              + $"\r\nclass Create{modelPlural}Table extends Migration\r\n" + "{\r\n"
                              + "    /**\r\n     * Run the migrations.\r\n     *\r\n     * @return void\r\n     */\r\n"
                              + "    public function up()\r\n    {\r\n"
                              + $"        Schema::create('{modelPluralLower}', function (Blueprint $table) " + "{\r\n"
                              + "            ";

            #endregion

            // 判断是否创建关联字段
            if (setting.moduleRelationType == Setting.ModuleRelationTypeEnum.RealRelation)
            {
                // Only BelongsTo relations yield text here; GetMigrationRelationString returns an
                // empty string for the other types. The foreign-key columns are therefore placed
                // before the module's own fields.
                moduleCollection.relationObjects.ForEach(ro => { fileContent += GetMigrationRelationString(ro); });
            }

            // Fields are written in list order, one line each. A field type with no case in
            // GetMigrationFieldString adds nothing to the table.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                fileContent += GetMigrationFieldString(fo.type, fo, moduleCollection.moduleObject);
            });

            #region 后续可能会做成模板文件

            // Closes the up() closure after a tag line, '//<------ migration↑', which uses the
            // same tag style that Observer hands to FileHelper.InsertContentToFile as an insertion
            // point. down() drops the same table name that up() created.
            fileContent += "\r\n//<------ migration↑\r\n        });\r\n    }\r\n" +
                           "\r\n    /**\r\n     * Reverse the migrations.\r\n     *\r\n     * @return void\r\n     */" +
                           "\r\n    public function down()\r\n    {\r\n" +
                           $"        Schema::dropIfExists('{modelPluralLower}');\r\n    " + "}\r\n}\r\n";

            #endregion

            // The file name is yyyy_MM_dd_ from today's date, then the counter, then
            // create_{table}_table.php. With counter 507090 it becomes
            // <date>_507090_create_<table>_table.php, and the path uses Windows backslash
            // separators.
            FileHelper.CreateNewFile(
                $"{projectSrc}\\database\\migrations\\{DateTime.Today:yyyy_MM_dd_}{_localSecond}_create_{modelPluralLower}_table.php",
                fileContent);
            // Advanced only after the file is written, so the next module or pivot file in this
            // run gets the next number.
            _localSecond++;
        }

        /// <summary>
        /// 生成关联模块的文件
        /// </summary>
        /// <param name="setting">设置类</param>
        /// <param name="relationObjects">关联列表</param>
        /// <param name="projectSrc">项目根目录</param>
        private static void CreateRelationFile(Setting setting, List<RelationObject> relationObjects,
            string projectSrc)
        {
            // In RealRelation mode, BelongsTo, HasMany and HasOne need no extra table (BelongsTo
            // is already a column from GetMigrationRelationString). Only BelongsToMany,
            // HasOneThrough and HasManyThrough get a pivot migration.
            if (setting.moduleRelationType == Setting.ModuleRelationTypeEnum.RealRelation)
            {
                relationObjects.ForEach(ro =>
                {
                    switch (ro.type)
                    {
                        case Relation.TypeEnum.BelongsToMany:
                            CreateMiddleFile(ro, projectSrc);
                            break;
                        case Relation.TypeEnum.HasOneThrough:
                            CreateMiddleFile(ro, projectSrc);
                            break;
                        case Relation.TypeEnum.HasManyThrough:
                            CreateMiddleFile(ro, projectSrc);
                            break;
                    }
                });
            }
            else
            {
                // In the other relation mode, every relation, whatever its type, is stored through
                // a pivot table, so each one gets a migration.
                relationObjects.ForEach(ro => CreateMiddleFile(ro, projectSrc));
            }
        }

        /// <summary>
        /// 创建中间表迁移文件 database/migrations/
        /// </summary>
        /// <param name="relationObject">关联对象</param>
        /// <param name="projectSrc">项目根目录</param>
        private static void CreateMiddleFile(RelationObject relationObject, string projectSrc)
        {
            // A relation whose original flag is false writes no file and does not advance
            // _localSecond, so only the original side of a relation produces a pivot table.
            if (!relationObject.original)
            {
                return;
            }

            // The same SortRelationModuleName result names the pivot migration class, its table
            // (in snake-case form) and the Pivots model that Model.CreatePivotFile writes, so
            // these three always agree.
            var modelName = Helper.SortRelationModuleName(relationObject);

            // 生成类内容
            #region 后续可能会做成模板文件

            var fileContent = "<?php\r\n" +
                              "\r\nuse Illuminate\\Database\\Migrations\\Migration;\r\n" +
                              "use Illuminate\\Database\\Schema\\Blueprint;\r\nuse Illuminate\\Support\\Facades\\Schema;\r\n" +
                              $"\r\nclass Create{modelName}Table extends Migration\r\n" + "{\r\n"
                              + "    /**\r\n     * Run the migrations.\r\n     *\r\n     * @return void\r\n     */\r\n"
                              + "    public function up()\r\n    {\r\n"
                              +
                              $"        Schema::create('{Helper.MakeSnakelike(modelName)}', function (Blueprint $table) " +
                              "{\r\n            $table->id();\r\n" +
                              $"            $table->bigInteger('{Helper.MakeSnakelike(relationObject.moduleObject.name)}_id')->index()" +
                              $"->comment('{relationObject.moduleObject.description} ID');\r\n" +
                              $"            $table->bigInteger('{Helper.MakeSnakelike(relationObject.aimModuleObject.name)}_id')->index()" +
                              $"->comment('{relationObject.aimModuleObject.description} ID');\r\n" +
                              "            $table->timestamps();\r\n            $table->softDeletes();\r\n        });\r\n    }\r\n" +
                              "\r\n    /**\r\n     * Reverse the migrations.\r\n     *\r\n     * @return void\r\n     */" +
                              "\r\n    public function down()\r\n    {\r\n" +
                              $"        Schema::dropIfExists('{Helper.MakeSnakelike(modelName)}');\r\n    " +
                              "}\r\n}\r\n";

            #endregion

            // The pivot table has an id, two indexed bigInteger keys named {module}_id and
            // {aim}_id, timestamps and softDeletes. Those key names are the ones the through
            // relations in Model.cs pass as their first and last keys.
            var fileName =
                $"{DateTime.Today:yyyy_MM_dd_}{_localSecond}_create_{Helper.MakeSnakelike(modelName)}_table.php";
            FileHelper.CreateNewFile($"{projectSrc}\\database\\migrations\\{fileName}", fileContent);
            _localSecond++;
        }

        /// <summary>
        /// 生成关联关系代码段
        /// </summary>
        /// <param name="relationObject"></param>
        /// <returns></returns>
        private static string GetMigrationRelationString(RelationObject relationObject)
        {
            // Only BelongsTo adds a column: an indexed bigInteger named {aim}_id with default 0.
            // The other listed types break out of the switch and fall through to the empty return
            // below.
            switch (relationObject.type)
            {
                case Relation.TypeEnum.BelongsTo:
                    return
                        $"\r\n            $table->bigInteger('{Helper.MakeSnakelike(relationObject.aimModuleObject.name)}_id')" +
                        $"->index()->default(0)->comment('{relationObject.aimModuleObject.description} ID');";
                case Relation.TypeEnum.HasMany:
                    break;
                case Relation.TypeEnum.BelongsToMany:
                    break;
                case Relation.TypeEnum.HasOne:
                    break;
                case Relation.TypeEnum.HasOneThrough:
                    break;
                case Relation.TypeEnum.HasManyThrough:
                    break;
            }

            // An empty string adds nothing to the migration, which is how relation types without a
            // column are skipped.
            return "";
        }

        /// <summary>
        /// 生成字段代码段
        /// </summary>
        /// <param name="typeEnum"></param>
        /// <param name="fieldObject"></param>
        /// <param name="moduleObject"></param>
        /// <returns></returns>
        private static string GetMigrationFieldString(Field.TypeEnum typeEnum, FieldObject fieldObject,
            ModuleObject moduleObject)
        {
            // Each case returns one Blueprint line that starts with a newline and 12 spaces of
            // indent. Numbers default to 0, strings to '', and Text and Datetime are nullable
            // instead of having a default.
            switch (typeEnum)
            {
                case Field.TypeEnum.Integer:
                    return $"\r\n            $table->integer('{fieldObject.name}')" +
                           $"->default(0)->comment('{fieldObject.description}');";
                case Field.TypeEnum.IntegerIndex:
                    return $"\r\n            $table->integer('{fieldObject.name}')" +
                           $"->default(0)->index()->comment('{fieldObject.description}');";
                case Field.TypeEnum.String:
                    return $"\r\n            $table->string('{fieldObject.name}')" +
                           $"->default('')->comment('{fieldObject.description}');";
                case Field.TypeEnum.StringIndex:
                    return $"\r\n            $table->string('{fieldObject.name}')" +
                           $"->default('')->index()->comment('{fieldObject.description}');";
                // The default refers to the PHP constant {Module}::{FIELD}_CODE_NORMAL, which
                // Model.GetTinyIntegerEnumString defines with value 1. This is why the module
                // migration starts with a use App\Models\{name} line.
                case Field.TypeEnum.TinyInteger:
                    return $"\r\n            $table->tinyInteger('{fieldObject.name}')" +
                           $"->default({moduleObject.name}::{fieldObject.name.ToUpper()}_CODE_NORMAL)" +
                           $"->index()->comment('{fieldObject.description}');";
                case Field.TypeEnum.Text:
                    return $"\r\n            $table->text('{fieldObject.name}')" +
                           $"->nullable()->comment('{fieldObject.description}');";
                case Field.TypeEnum.Image:
                    return $"\r\n            $table->bigInteger('{fieldObject.name}')" +
                           $"->default(0)->comment('{fieldObject.description}');";
                // The column has precision 20 and scale 8, which leaves 12 digits before the
                // decimal point and 8 after it.
                case Field.TypeEnum.Decimal:
                    return $"\r\n            $table->decimal('{fieldObject.name}', 20, 8)" +
                           $"->default(0)->comment('{fieldObject.description}');";
                case Field.TypeEnum.Datetime:
                    return $"\r\n            $table->timestamp('{fieldObject.name}')" +
                           $"->nullable()->comment('{fieldObject.description}');";
                // The doubled braces in the interpolated string produce a literal '{}', so the
                // JSON column defaults to an empty object.
                case Field.TypeEnum.Array:
                    return $"\r\n            $table->json('{fieldObject.name}')" +
                           $"->default('{{}}')->comment('{fieldObject.description}');";
                // Uses the field's own name for the auto-increment key, in place of the default
                // id.
                case Field.TypeEnum.Primary:
                    return $"\r\n            $table->id('{fieldObject.name}')" +
                           $"->comment('{fieldObject.description}');";
                case Field.TypeEnum.Timestamps:
                    return "\r\n            $table->timestamps();";
                case Field.TypeEnum.SoftDelete:
                    return "\r\n            $table->softDeletes();";
            }

            // Any field type that has no case here (for example one added later to Field.TypeEnum)
            // produces no column.
            return "";
        }
    }
}
