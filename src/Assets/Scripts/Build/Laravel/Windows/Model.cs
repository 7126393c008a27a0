/*
 * Writes the Eloquent model PHP file for a module into app\Models, plus empty Pivot classes into
 * app\Models\Pivots for relations that need an intermediate table. Build chooses between the full
 * path and the incremental path, and then creates pivot classes using the same relation filter
 * that Migration uses for pivot migrations, so each pivot migration has a matching class.
 * FullBuild puts the model together in this order: fillable, casts, TinyInteger constants,
 * relation methods, getList and scopeWithWhere. The relation method names from
 * GetRealRelationString or GetMiddleRelationString must match the names that GetRelationsFuncName
 * puts into getList's with([...]), and all of them follow the same singular/plural rule.
 */
using System.Collections.Generic;
using System.Linq;
using Models;
using Build.OS.Windows;
using System;

namespace Build.Laravel.Windows
{
    /// <summary>
    /// 生成模型文件
    /// </summary>
    public static class Model
    {
        /// <summary>
        /// 内容生成类
        /// </summary>
        /// <param name="moduleCollection">模块信息集合类</param>
        /// <param name="setting">设置类</param>
        /// <param name="fullBuild">是否为全量生成</param>
        /// <param name="projectSrc">项目根目录</param>
        public static void Build(ModuleCollection moduleCollection, Setting setting, bool fullBuild, string projectSrc)
        {
            // 生成Model
            if (fullBuild)
            {
                // With fullBuild, the model file is written again regardless of the module's build
                // state.
                FullBuild(moduleCollection, setting, projectSrc);
            }
            else
            {
                // When not doing a full build, the file is written only for a module that has
                // never been built (see IncrementBuild).
                IncrementBuild(moduleCollection, setting, projectSrc);
            }

            #region 未生成的关联类创建

            // Pivot classes are decided for each relation, independently of the model branch
            // above. A relation is handled when this is a full build or when that relation is
            // still UnBuild, so a new relation on an already built module still gets its pivot
            // class.
            moduleCollection.relationObjects.ForEach(ro =>
            {
                if (fullBuild || ro.build == Relation.BuildEnum.UnBuild)
                {
                    // This mirrors Migration.CreateRelationFile: in RealRelation mode only the
                    // three types that use an intermediate table get a Pivot class, and in the
                    // other mode every relation does.
                    if (setting.moduleRelationType == Setting.ModuleRelationTypeEnum.RealRelation)
                    {
                        switch (ro.type)
                        {
                            case Relation.TypeEnum.BelongsToMany:
                                CreatePivotFile(ro, projectSrc);
                                break;
                            case Relation.TypeEnum.HasOneThrough:
                                CreatePivotFile(ro, projectSrc);
                                break;
                            case Relation.TypeEnum.HasManyThrough:
                                CreatePivotFile(ro, projectSrc);
                                break;
                        }
                    }
                    else
                    {
                        // 生成中间表类
                        CreatePivotFile(ro, projectSrc);
                    }
                }
            });

            #endregion
        }

        /// <summary>
        /// 全量生成
        /// </summary>
        /// <param name="moduleCollection">模块信息集合类</param>
        /// <param name="setting">设置类</param>
        /// <param name="projectSrc">项目根目录</param>
        private static void FullBuild(ModuleCollection moduleCollection, Setting setting, string projectSrc)
        {
            // 内容
            #region 后续可能会做成模板文件

            var fileContent = "<?php\r\n\r\nnamespace App\\Models;\r\n\r\n" +
                              "use App\\Models\\Traits\\ScopeCoderSearch;\r\n" +
                              "use Illuminate\\Database\\Eloquent\\Factories\\HasFactory;\r\n" +
                              $"\r\nclass {moduleCollection.moduleObject.name} extends Model\r\n" + "{\r\n" +
                              "    use HasFactory;\r\n    use ScopeCoderSearch;\r\n" +
                              "\r\n    protected $fillable = ['";

            #endregion

            // Collects the $fillable column names in order: the BelongsTo foreign keys ({aim}_id)
            // first, matching the column order of the migration, then every field except Primary,
            // Timestamps and SoftDelete, whose columns are not filled by hand.
            var nameStrings = new List<string>();

            // Foreign-key columns exist only in RealRelation mode (Migration adds them only then),
            // so only that mode lists them as fillable.
            if (setting.moduleRelationType == Setting.ModuleRelationTypeEnum.RealRelation)
            {
                moduleCollection.relationObjects.ForEach(ro =>
                {
                    switch (ro.type)
                    {
                        case Relation.TypeEnum.BelongsTo:
                            nameStrings.Add($"{Helper.MakeSnakelike(ro.aimModuleObject.name)}_id");
                            break;
                    }
                });
            }

            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Primary:
                        break;
                    case Field.TypeEnum.Timestamps:
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        nameStrings.Add(fo.name);
                        break;
                }
            });

            #region 后续可能会做成模板文件

            // The names are joined with "', '" inside the opening quote that is already written,
            // and the list is closed with "', ]". For example, ["title", "status"] gives ['title',
            // 'status', ]. The casts array that follows is filled by GetCastsString.
            fileContent += string.Join("', '", nameStrings) +
                           $"', ];//<------ fillable↑\r\n\r\n    public $casts = [" + GetCastsString(moduleCollection.fieldObjects)
                                                                                          + "\r\n    ];//<------ casts↑";

            #endregion

            // Appends one constant block per TinyInteger field, followed by a tag comment.
            fileContent += GetTinyIntegerEnumString(moduleCollection.fieldObjects) + "\r\n    " +
                          "//<------ TinyIntegerEnum↑\r\n";

            // Each relation gets exactly one method. In RealRelation mode it uses the direct
            // Eloquent relation, and otherwise it goes through the matching Pivots class.
            moduleCollection.relationObjects.ForEach(ro =>
            {
                if (setting.moduleRelationType == Setting.ModuleRelationTypeEnum.RealRelation)
                {
                    fileContent += GetRealRelationString(ro);
                }
                else
                {
                    fileContent += GetMiddleRelationString(ro);
                }
            });

            #region 后续可能会做成模板文件

            // getList keeps the request in $this->searchRequest, applies the withWhere scope
            // (scopeWithWhere below) and then eager-loads relations. The coder* methods it calls
            // are not defined in this file; the class relies on the ScopeCoderSearch trait it uses
            // to provide them.
            fileContent += "\r\n            \r\n    //<------ Relations↑\r\n" +
                           "\r\n    public function getList($request)\r\n    {" +
                           "\r\n        $this->searchRequest = $request;" +
                           "\r\n        return $this->withWhere()->with([";

            // The with([...]) list comes from GetRelationsFuncName, and scopeWithWhere chains one
            // condition per searchable field from GetSearchString before calling coderWhenKeyword.
            // The docblock takes the author from the settings and the current date at build time.
            fileContent += GetRelationsFuncName(moduleCollection.relationObjects) + "])->coderOrder()->coderPaginate();" + "\r\n    }" +
                              "\r\n\r\n    /**" +
                              "\r\n     * @description 查询条件" +
                              "\r\n     * @param $query" +
                              "\r\n     * @return mixed" +
                              $"\r\n     * @author {setting.authorName}" +
                              $"\r\n     * @date {DateTime.Now:yyyy-MM-dd}" +
                              "\r\n     */" +
                              "\r\n    public function scopeWithWhere($query)\r\n    {" +
                              $"\r\n        $query{GetSearchString(moduleCollection.fieldObjects)}" + ";//<------ search↑" +
                              "\r\n\r\n        return $query->coderWhenKeyword();" + "\r\n    }\r\n" +
                              "\r\n" + "}\r\n";

            #endregion

            // 创建类文件
            FileHelper.CreateNewFile($"{projectSrc}\\app\\Models\\{moduleCollection.moduleObject.name}.php",
                fileContent);
        }

        /// <summary>
        /// 增量生成
        /// </summary>
        /// <param name="moduleCollection">模块信息集合类</param>
        /// <param name="setting">设置类</param>
        /// <param name="projectSrc">项目根目录</param>
        private static void IncrementBuild(ModuleCollection moduleCollection, Setting setting, string projectSrc)
        {
            // An already built module is never rewritten here, so field changes on it do not reach
            // its model unless a full build is run.
            if (moduleCollection.moduleObject.build == Module.BuildEnum.UnBuild)
            {
                FullBuild(moduleCollection, setting, projectSrc);
            }
        }

        /// <summary>
        /// 生成中间表文件 models/Pivots/
        /// </summary>
        /// <param name="relationObject">关联对象</param>
        /// <param name="projectSrc">项目根目录</param>
        private static void CreatePivotFile(RelationObject relationObject, string projectSrc)
        {
            // Only the original side of a relation writes a Pivot class, just as only that side
            // writes the pivot migration. This avoids a second file for the same pair.
            if (!relationObject.original)
            {
                return;
            }

            // This sorted name must match both the migration class and table name for the pivot
            // and the Pivots\{name}::class references in the relation methods.
            var modelName = Helper.SortRelationModuleName(relationObject);

            // 生成类内容
            #region 后续可能会做成模板文件

            var fileContent = "<?php\r\n" +
                              $"namespace App\\Models\\Pivots;\r\n\r\n\r\n" +
                              $"class {modelName} extends Pivot\r\n" + "{" + "\r\n\r\n}\r\n";

            #endregion

            // The pivot class body is empty, so its behaviour comes entirely from the Pivot base
            // class.
            FileHelper.CreateNewFile($"{projectSrc}\\app\\Models\\Pivots\\{modelName}.php", fileContent);
        }

        /// <summary>
        /// 获取类型转换字符串
        /// </summary>
        /// <param name="fieldObjects">字段列表</param>
        /// <returns></returns>
        private static string GetCastsString(List<FieldObject> fieldObjects)
        {
            // Only Datetime fields (cast to 'datetime') and Array fields (cast to 'json') get an
            // entry, one line each, for example '<name>'    => 'json',. Any other type returns an
            // empty string and leaves the casts array empty.
            var castsString = "";
            fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Datetime:
                        castsString += $"\r\n        '{fo.name}'" + "    => 'datetime',";
                        break;
                    case Field.TypeEnum.Array:
                        castsString += $"\r\n        '{fo.name}'" + "    => 'json',";
                        break;
                }
            });

            return castsString;
        }

        /// <summary>
        /// 字段封装类
        /// </summary>
        /// <param name="fieldObjects">字段列表</param>
        /// <returns></returns>
        private static string GetTinyIntegerEnumString(List<FieldObject> fieldObjects)
        {
            // Each TinyInteger field adds constants {FIELD}_CODE_NORMAL = 1 and {FIELD}_CODE_CLOSE
            // = 9, plus a static get{Field}Name() that maps each code to a label. The NORMAL
            // constant is also the column default in the migration, so a new row starts at 1.
            var tinyIntegerEnumString = "";
            fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.TinyInteger:
                        tinyIntegerEnumString += "\r\n" +
                                                 $"    // {Helper.MakeBigHump(fo.name)}" +
                                                 $"\r\n    const {fo.name.ToUpper()}_CODE_NORMAL = 1;" +
                                                 $"\r\n    const {fo.name.ToUpper()}_CODE_CLOSE = 9;" +
                                                 "\r\n    " +
                                                 $"public static function get{Helper.MakeBigHump(fo.name)}Name(): array" +
                                                 "\r\n    {" + "\r\n        return [" +
                                                 $"\r\n            self::{fo.name.ToUpper()}_CODE_NORMAL => '正常'," +
                                                 $"\r\n            self::{fo.name.ToUpper()}_CODE_CLOSE => '关闭'," +
                                                 "\r\n        ];" +
                                                 "\r\n    }\r\n\r\n";
                        break;
                }
            });

            return tinyIntegerEnumString;
        }

        /// <summary>
        /// 生成关联关系代码段
        /// </summary>
        /// <param name="relationObject"></param>
        /// <returns></returns>
        private static string GetRealRelationString(RelationObject relationObject)
        {
            // Every method starts with a comment line taken from the target module's description.
            // BelongsTo, HasOne and HasOneThrough use the singular snake-case name of the target,
            // while the other three types use the plural. The same rule is applied in
            // GetRelationsFuncName.
            var anns = "\r\n    " + $"// {relationObject.aimModuleObject.description}";
            switch (relationObject.type)
            {
                case Relation.TypeEnum.BelongsTo: // 反向一对一
                    return anns
                           + "\r\n    " +
                           $"public function {Helper.MakeSnakelike(relationObject.aimModuleObject.name)}(): \\Illuminate\\Database\\Eloquent\\Relations\\BelongsTo" +
                           "\r\n    {" + "\r\n        return $this->belongsTo" +
                           $"({relationObject.aimModuleObject.name}::class);" + "\r\n    }\r\n";
                case Relation.TypeEnum.HasMany: // 一对多
                    return anns + "\r\n    " +
                           $"public function {Helper.MakePlural(Helper.MakeSnakelike(relationObject.aimModuleObject.name))}(): \\Illuminate\\Database\\Eloquent\\Relations\\HasMany" +
                           "\r\n    {" + "\r\n        return $this->hasMany" +
                           $"({relationObject.aimModuleObject.name}::class);" + "\r\n    }\r\n";
                case Relation.TypeEnum.BelongsToMany: // 多对多
                    return anns + "\r\n    " +
                           $"public function {Helper.MakePlural(Helper.MakeSnakelike(relationObject.aimModuleObject.name))}(): \\Illuminate\\Database\\Eloquent\\Relations\\BelongsToMany" +
                           "\r\n    {" + "\r\n        return $this->belongsToMany" +
                           $"({relationObject.aimModuleObject.name}::class);" + "\r\n    }\r\n";
                case Relation.TypeEnum.HasOne: // 一对一
                    return anns +
                           "\r\n    " +
                           $"public function {Helper.MakeSnakelike(relationObject.aimModuleObject.name)}(): \\Illuminate\\Database\\Eloquent\\Relations\\HasOne" +
                           "\r\n    {" + "\r\n        return $this->hasOne" +
                           $"({relationObject.aimModuleObject.name}::class);" + "\r\n    }\r\n";
                // In Laravel, hasOneThrough and hasManyThrough take (related, through, firstKey,
                // secondKey, localKey, secondLocalKey). Here the pivot's {module}_id links to this
                // model's id, and the pivot's {aim}_id links to the target's id, which are the
                // same columns the pivot migration creates.
                case Relation.TypeEnum.HasOneThrough: // 远程一
                    var hasOneThroughModelName = Helper.SortRelationModuleName(relationObject);
                    return anns +
                           "\r\n    " +
                           $"public function {Helper.MakeSnakelike(relationObject.aimModuleObject.name)}(): " +
                           "\\Illuminate\\Database\\Eloquent\\Relations\\HasOneThrough\r\n    {" +
                           $"\r\n        return $this->hasOneThrough({relationObject.aimModuleObject.name}::class, " +
                           $"Pivots\\{hasOneThroughModelName}::class," +
                           $"\r\n            '{Helper.MakeSnakelike(relationObject.moduleObject.name)}_id', 'id', " +
                           $"'id', '{Helper.MakeSnakelike(relationObject.aimModuleObject.name)}_id');" +
                           "\r\n    }\r\n";
                case Relation.TypeEnum.HasManyThrough: // 远程多
                    var hasManyThroughModelName = Helper.SortRelationModuleName(relationObject);
                    return anns +
                           "\r\n    " +
                           $"public function {Helper.MakePlural(Helper.MakeSnakelike(relationObject.aimModuleObject.name))}(): " +
                           "\\Illuminate\\Database\\Eloquent\\Relations\\HasManyThrough\r\n    {" +
                           $"\r\n        return $this->hasManyThrough({relationObject.aimModuleObject.name}::class, " +
                           $"Pivots\\{hasManyThroughModelName}::class," +
                           $"\r\n            '{Helper.MakeSnakelike(relationObject.moduleObject.name)}_id', 'id', " +
                           $"'id', '{Helper.MakeSnakelike(relationObject.aimModuleObject.name)}_id');" +
                           "\r\n    }\r\n";
            }

            // A relation type with no case still produces a visible marker comment in the model
            // instead of a method.
            return anns + $"\r\n    // error relation for {relationObject.aimModuleObject.name}\r\n";
        }

        /// <summary>
        /// 生成中间表关系代码
        /// </summary>
        /// <param name="relationObject"></param>
        /// <returns></returns>
        private static string GetMiddleRelationString(RelationObject relationObject)
        {
            // Without real relations, every relation goes through the Pivots class, so even a
            // one-to-one or belongs-to relation is read through the pivot table that
            // Migration.CreateMiddleFile creates for it.
            var modelName = Helper.SortRelationModuleName(relationObject);
            var anns = "\r\n" +
                       $"    // {relationObject.aimModuleObject.description}" +
                       "\r\n    " +
                       $"// {relationObject.type}";
            // Each heading also shows the relation type, because the method it labels may use a
            // different Eloquent relation than the type's name suggests.
            switch (relationObject.type) // 使用远程及多对多中间表方案
            {
                // Single-valued types (BelongsTo, HasOne, HasOneThrough) become hasOneThrough,
                // with the same key order as in GetRealRelationString.
                case Relation.TypeEnum.BelongsTo: // 反向一对一
                    return anns +
                           "\r\n    " +
                           $"public function {Helper.MakeSnakelike(relationObject.aimModuleObject.name)}(): " +
                           "\\Illuminate\\Database\\Eloquent\\Relations\\HasOneThrough" + "\r\n    {" +
                           $"\r\n        return $this->hasOneThrough({relationObject.aimModuleObject.name}::class, " +
                           $"Pivots\\{modelName}::class,\r\n            " +
                           $"'{Helper.MakeSnakelike(relationObject.moduleObject.name)}_id', 'id', " +
                           $"'id', '{Helper.MakeSnakelike(relationObject.aimModuleObject.name)}_id');" +
                           "\r\n    }\r\n";
                // Multi-valued types (HasMany, BelongsToMany, HasManyThrough) become
                // hasManyThrough, with a plural method name.
                case Relation.TypeEnum.HasMany: // 一对多
                    return anns +
                           "\r\n    " +
                           $"public function {Helper.MakePlural(Helper.MakeSnakelike(relationObject.aimModuleObject.name))}(): " +
                           "\\Illuminate\\Database\\Eloquent\\Relations\\HasManyThrough" + "\r\n    {" +
                           $"\r\n        return $this->hasManyThrough({relationObject.aimModuleObject.name}::class, " +
                           $"Pivots\\{modelName}::class,\r\n            " +
                           $"'{Helper.MakeSnakelike(relationObject.moduleObject.name)}_id', 'id', " +
                           $"'id', '{Helper.MakeSnakelike(relationObject.aimModuleObject.name)}_id');" +
                           "\r\n    }\r\n";
                case Relation.TypeEnum.BelongsToMany: // 多对多
                    return anns +
                           "\r\n    " +
                           $"public function {Helper.MakePlural(Helper.MakeSnakelike(relationObject.aimModuleObject.name))}(): " +
                           "\\Illuminate\\Database\\Eloquent\\Relations\\HasManyThrough" + "\r\n    {" +
                           $"\r\n        return $this->hasManyThrough({relationObject.aimModuleObject.name}::class, " +
                           $"Pivots\\{modelName}::class,\r\n            " +
                           $"'{Helper.MakeSnakelike(relationObject.moduleObject.name)}_id', 'id', " +
                           $"'id', '{Helper.MakeSnakelike(relationObject.aimModuleObject.name)}_id');" +
                           "\r\n    }\r\n";
                case Relation.TypeEnum.HasOne: // 一对一
                    return anns +
                           "\r\n    " +
                           $"public function {Helper.MakeSnakelike(relationObject.aimModuleObject.name)}(): " +
                           "\\Illuminate\\Database\\Eloquent\\Relations\\HasOneThrough" + "\r\n    {" +
                           $"\r\n        return $this->hasOneThrough({relationObject.aimModuleObject.name}::class, " +
                           $"Pivots\\{modelName}::class,\r\n            " +
                           $"'{Helper.MakeSnakelike(relationObject.moduleObject.name)}_id', 'id', " +
                           $"'id', '{Helper.MakeSnakelike(relationObject.aimModuleObject.name)}_id');" +
                           "\r\n    }\r\n";
                case Relation.TypeEnum.HasOneThrough: // 远程一
                    return anns +
                           "\r\n    " +
                           $"public function {Helper.MakeSnakelike(relationObject.aimModuleObject.name)}(): " +
                           "\\Illuminate\\Database\\Eloquent\\Relations\\HasOneThrough" + "\r\n    {" +
                           $"\r\n        return $this->hasOneThrough({relationObject.aimModuleObject.name}::class, " +
                           $"Pivots\\{modelName}::class,\r\n            " +
                           $"'{Helper.MakeSnakelike(relationObject.moduleObject.name)}_id', 'id', " +
                           $"'id', '{Helper.MakeSnakelike(relationObject.aimModuleObject.name)}_id');" +
                           "\r\n    }\r\n";
                case Relation.TypeEnum.HasManyThrough: // 远程多
                    return anns +
                           "\r\n    " +
                           $"public function {Helper.MakePlural(Helper.MakeSnakelike(relationObject.aimModuleObject.name))}(): " +
                           "\\Illuminate\\Database\\Eloquent\\Relations\\HasManyThrough" + "\r\n    {" +
                           $"\r\n        return $this->hasManyThrough({relationObject.aimModuleObject.name}::class, " +
                           $"Pivots\\{modelName}::class,\r\n            " +
                           $"'{Helper.MakeSnakelike(relationObject.moduleObject.name)}_id', 'id', " +
                           $"'id', '{Helper.MakeSnakelike(relationObject.aimModuleObject.name)}_id');" +
                           "\r\n    }\r\n";
            }

            // Same fallback as in GetRealRelationString: a comment in place of a method for an
            // unmatched type.
            return anns + $"\r\n    // error relation for {relationObject.aimModuleObject.name}\r\n";
        }

        /// <summary>
        /// 获取查询条件代码段
        /// </summary>
        /// <param name="fieldObjects">字段列表</param>
        /// <returns></returns>
        private static string GetSearchString(List<FieldObject> fieldObjects)
        {
            // Builds a chain of ->coderWhen(field, closure) calls that is appended directly after
            // $query. Integer, IntegerIndex, TinyInteger and Image fields compare for equality,
            // String and StringIndex fields use like '%value%', and Datetime fields call
            // coderWhereDate. Text, Decimal, Array and the other types are not searchable.
            var searchString = "";
            fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Integer:
                        searchString +=
                            $"->coderWhen('{fo.name}', function ($query, $value)" + "{" +
                            $"\r\n            $query->where('{fo.name}', $value);" +
                            "\r\n        })";
                        break;
                    case Field.TypeEnum.IntegerIndex:
                        searchString +=
                            $"->coderWhen('{fo.name}', function ($query, $value)" + "{" +
                            $"\r\n            $query->where('{fo.name}', $value);" +
                            "\r\n        })";
                        break;
                    case Field.TypeEnum.String:
                        searchString +=
                            $"->coderWhen('{fo.name}', function ($query, $value)" + "{" +
                            $"\r\n            $query->where('{fo.name}', 'like', '%' . $value . '%');" +
                            "\r\n        })";
                        break;
                    case Field.TypeEnum.StringIndex:
                        searchString +=
                            $"->coderWhen('{fo.name}', function ($query, $value)" + "{" +
                            $"\r\n            $query->where('{fo.name}', 'like', '%' . $value . '%');" +
                            "\r\n        })";
                        break;
                    case Field.TypeEnum.TinyInteger:
                        searchString +=
                            $"->coderWhen('{fo.name}', function ($query, $value)" + "{" +
                            $"\r\n            $query->where('{fo.name}', $value);" +
                            "\r\n        })";
                        break;
                    case Field.TypeEnum.Image:
                        searchString +=
                            $"->coderWhen('{fo.name}', function ($query, $value)" + "{" +
                            $"\r\n            $query->where('{fo.name}', $value);" +
                            "\r\n        })";
                        break;
                    // Unlike the other cases, this closure takes no $value and passes only the
                    // field name to coderWhereDate, so reading the date range from the request is
                    // left to that method.
                    case Field.TypeEnum.Datetime:
                        searchString +=
                            $"->coderWhen('{fo.name}', function ($query)" + "{" +
                            $"\r\n            $query->coderWhereDate('{fo.name}');" +
                            "\r\n        })";
                        break;
                }
            });

            return searchString;
        }

        /// <summary>
        /// 生成关联方法名
        /// </summary>
        /// <param name="relationObjects"></param>
        /// <returns></returns>
        private static string GetRelationsFuncName(List<RelationObject> relationObjects)
        {
            // Produces the relation names for with([...]) in getList. Each name must be spelled
            // exactly like the method that GetRealRelationString or GetMiddleRelationString wrote,
            // otherwise eager loading refers to a method that does not exist.
            var funcNames = new List<string>();
            relationObjects.ForEach(ro =>
            {
                switch (ro.type)
                {
                    case Relation.TypeEnum.BelongsTo: // 反向一对一
                        funcNames.Add(Helper.MakeSnakelike(ro.aimModuleObject.name));
                        break;
                    case Relation.TypeEnum.HasMany: // 一对多
                        funcNames.Add(Helper.MakePlural(Helper.MakeSnakelike(ro.aimModuleObject.name)));
                        break;
                    case Relation.TypeEnum.BelongsToMany: // 多对多
                        funcNames.Add(Helper.MakePlural(Helper.MakeSnakelike(ro.aimModuleObject.name)));
                        break;
                    case Relation.TypeEnum.HasOne: // 一对一
                        funcNames.Add(Helper.MakeSnakelike(ro.aimModuleObject.name));
                        break;
                    case Relation.TypeEnum.HasOneThrough: // 远程一对一
                        funcNames.Add(Helper.MakeSnakelike(ro.aimModuleObject.name));
                        break;
                    case Relation.TypeEnum.HasManyThrough: // 远程一对多
                        funcNames.Add(Helper.MakePlural(Helper.MakeSnakelike(ro.aimModuleObject.name)));
                        break;
                }
            });

            // The names are quoted and joined with commas, for example ["user", "tags"] gives
            // 'user', 'tags'. An empty list gives an empty string, which leaves with([]) in the
            // output.
            return string.Join(", ", funcNames.Select(n => $"'{n}'"));
        }
    }
}
