/*
 * Generates the Swagger 2.0 YAML fragments that document one module's CRUD API, then inserts them
 * into the project's docs\project_api.yaml. Build assembles four strings from the module's
 * description, fields and relations: a tag, the paths, shared form parameters for TinyInteger
 * fields, and definitions. It then hands each string to FileHelper with the marker string it
 * belongs at. GetPaths joins five per-operation builders whose output depends on their order.
 * GetFieldType, GetFieldExample and GetRelationName supply the YAML type, a sample value and a
 * property name for each field or relation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Models;
using Build.OS.Windows;

namespace Build.Laravel.Windows
{
    public static class OpenApi
    {
        /// <summary>
        /// Indentation inside every fragment is significant YAML: tag items, parameter names and
        /// definition names start at two spaces and properties at six, so the literals must keep
        /// their exact leading spaces and CRLF breaks.
        /// </summary>
        public static void Build(ModuleCollection moduleCollection, string projectSrc)
        {
            //--->open api文档 <---------------------------------------开始
            string tagContent = "\r\n  - name: " + moduleCollection.moduleObject.name
                                    + "\r\n    description: " + moduleCollection.moduleObject.description;
            // Produces both the collection path and the /{id} path with all five operations; see
            // GetPaths for why its parts are joined in a fixed order.
            string pathsContent = GetPaths(moduleCollection);
            //参数
            var parametersString = "";
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    // Only TinyInteger fields get a reusable top-level parameter, named the module
                    // name followed by MakeBigHump of the field name (module Order, field status
                    // gives Order plus MakeBigHump("status")); Store and Update refer to it
                    // through #/parameters/ by that exact name, so both spellings must stay in
                    // step.
                    case Field.TypeEnum.TinyInteger:
                        // The code list under description is a YAML literal block (|), so its
                        // lines must be indented deeper than description; the codes 1 and 9 are
                        // fixed text and are not read from the field.
                        parametersString += "\r\n  " + moduleCollection.moduleObject.name + Helper.MakeBigHump(fo.name) + @":
    name: " + fo.name + @"
    in: formData
    type: integer
    description: |
      " + moduleCollection.moduleObject.description + fo.description +
                                        @"
      - 1: 正常
      - 9: 取消";
                        break;
                }
            });

            //定义
            string definitionsContent = "\r\n  " + moduleCollection.moduleObject.name + ":" +
                                            "\r\n    description: " + moduleCollection.moduleObject.description +
                                            "\r\n    type: object" +
                                            "\r\n    properties:";
            moduleCollection.relationObjects.ForEach(ro =>
            {
                // A relation counts as to-many unless it is BelongsTo, HasOne or HasOneThrough.
                // To-many relations become an array whose items point at the target's definition,
                // while single ones point at it directly. For a HasMany to Comment, the property
                // is GetRelationName's pluralized snake name, with type: array and items: $ref
                // #/definitions/Comment.
                var many = ro.type != Relation.TypeEnum.BelongsTo && ro.type != Relation.TypeEnum.HasOne && ro.type != Relation.TypeEnum.HasOneThrough;
                // Relations are appended before any field, so relation properties come first in
                // the properties list.
                definitionsContent += "\r\n      " + GetRelationName(ro.type, ro.aimModuleObject.name) + ":" +
                                      "\r\n        " + (many ? "type: array\r\n        items:\r\n          " : "") +
                                      "$ref: \"#/definitions/" + ro.aimModuleObject.name + "\"";
            });
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    // A single Timestamps field expands into the two properties created_at and
                    // updated_at.
                    case Field.TypeEnum.Timestamps:
                        definitionsContent += @"
      created_at:
        description: 创建日期
        type: string
      updated_at:
        description: 更新日期
        type: string";
                        break;
                    case Field.TypeEnum.TinyInteger:
                        // TinyInteger properties carry no inline type; they $ref the
                        // <Module><Field>Enum definition appended by the next loop, so the name
                        // built here must match the one built there.
                        definitionsContent += "\r\n      " + fo.name + ":" + "\r\n        $ref: \"#/definitions/" + moduleCollection.moduleObject.name + Helper.MakeBigHump(fo.name) + "Enum\"";
                        break;
                    // SoftDelete fields are left out of the schema, as they are in the request
                    // parameters and response examples below.
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        // Other types take their description and a type from GetFieldType; a type
                        // with no mapping there is written as '-'.
                        definitionsContent += "\r\n      " + fo.name + ":" + "\r\n        description: " + fo.description + "\r\n        type: " + GetFieldType(fo.type);
                        break;
                }
            });
            // Enum definitions are appended in a separate pass after all properties because they
            // start at two spaces, as siblings of the module definition. Emitting one inside the
            // properties loop would close the properties mapping early and misplace the properties
            // after it.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.TinyInteger:
                        definitionsContent += "\r\n  " + moduleCollection.moduleObject.name + Helper.MakeBigHump(fo.name) +
                                              "Enum:" +
                                              "\r\n    description: |" +
                                              "\r\n      " + moduleCollection.moduleObject.description + fo.description +
                                              "\r\n      - 1: 正常" +
                                              "\r\n      - 9: 关闭" +
                                              "\r\n    type: integer";
                        break;
                }
            });


            //生成文档
            string docFilePath = projectSrc + "\\docs\\project_api.yaml";
            // Each fragment is paired with the marker string FileHelper uses to place it in
            // project_api.yaml, and each fragment ends with a CRLF.
            List<FileInsertContent> fileInsertContents = new List<FileInsertContent>
            {
                new FileInsertContent {tagString = "#<------ tags↑", insertContent = tagContent + "\r\n"},
                new FileInsertContent {tagString = "#<------ paths↑", insertContent = pathsContent + "\r\n"},
                new FileInsertContent {tagString = "#<------ parameters↑", insertContent = parametersString + "\r\n"},
                new FileInsertContent {tagString = "#<------ definitions↑", insertContent = definitionsContent + "\r\n"}
            };
            FileHelper.InsertContentToFile(docFilePath, fileInsertContents);

            //--->open api文档 <---------------------------------------结束
        }

        private static string GetPaths(ModuleCollection moduleCollection)
        {
            // The concatenation order matters. Index opens the collection path key, and Store
            // appends post under it without repeating the key. Show opens the /{id} key, which
            // Update's put and Destroy's delete then extend. Reordering would attach operations to
            // the wrong path.
            return GetPathsIndex(moduleCollection) + GetPathsStore(moduleCollection) + GetPathsShow(moduleCollection) +
                   GetPathsUpdate(moduleCollection) + GetPathsDestroy(moduleCollection);
        }

        /// <summary>
        /// Documents the list endpoint: a GET on the snake-case module name whose response example
        /// data is a YAML list built from the module's fields.
        /// </summary>
        private static string GetPathsIndex(ModuleCollection moduleCollection)
        {
            //pathsIndex
            string pathsIndexString = "\r\n  /" + Helper.MakeSnakelike(moduleCollection.moduleObject.name) +
                                      @":
    get:
      tags:
        - " + moduleCollection.moduleObject.name + @"
      summary: 获取" + moduleCollection.moduleObject.description + @"列表
      description: 获取" + moduleCollection.moduleObject.description + @"列表
      parameters:
        - $ref: '#/parameters/Accept'
        - $ref: '#/parameters/Authorization'
      responses:
        200:
          description: 请求成功后返回的信息
          schema:
            type: object
            properties:
              res:
                $ref: ""#/definitions/Res""
              mes:
                $ref: ""#/definitions/Mes""
              data:
                $ref: ""#/definitions/" + moduleCollection.moduleObject.name + @"""
              links:
                $ref: ""#/definitions/Links""
              meta:
                $ref: ""#/definitions/Meta""
            example:
              res: 0
              mes: 1
              data:";

            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Timestamps:
                        // Each timestamp gets its own random date from GetFieldExample, so
                        // created_at and updated_at differ in the example.
                        pathsIndexString += "\r\n                  created_at: " + GetFieldExample(fo.type) +
                                            "\r\n                  updated_at: " + GetFieldExample(fo.type);
                        break;
                    // The Primary field writes the '- ' that opens the single example list item,
                    // and the other fields use 18 spaces instead of 16 so they read as keys of
                    // that same item; the result is one well-formed item when the Primary field
                    // comes first in fieldObjects.
                    case Field.TypeEnum.Primary:
                        pathsIndexString += "\r\n                - " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        pathsIndexString += "\r\n                  " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                }
            });

            return pathsIndexString;
        }

        private static string GetPathsStore(ModuleCollection moduleCollection)
        {
            // Starts directly with the post operation at four spaces, continuing the collection
            // path key that GetPathsIndex left open.
            string pathsStoreString = "\r\n    post:" +
                                      "\r\n      tags:" +
                                      "\r\n        - " + moduleCollection.moduleObject.name +
                                      "\r\n      summary: 创建" + moduleCollection.moduleObject.description +
                                      "\r\n      description: 创建" + moduleCollection.moduleObject.description +
                                      @"
      parameters:
        - $ref: '#/parameters/Accept'
        - $ref: '#/parameters/Authorization'";
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    // In the request, TinyInteger fields reference the shared parameter that Build
                    // defines. Primary, Timestamps and SoftDelete fields are omitted. Every other
                    // field becomes an inline formData parameter typed by GetFieldType.
                    case Field.TypeEnum.TinyInteger:
                        pathsStoreString += "\r\n        - $ref: \"#/parameters/" + moduleCollection.moduleObject.name + Helper.MakeBigHump(fo.name) + "\"";
                        break;
                    case Field.TypeEnum.Primary:
                        break;
                    case Field.TypeEnum.Timestamps:
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        pathsStoreString += "\r\n        - name: " + fo.name +
                                            "\r\n          in: formData" +
                                            "\r\n          type: " + GetFieldType(fo.type) +
                                            "\r\n          description: " + fo.description;
                        break;
                }
            });
            pathsStoreString += @"
      responses:
        200:
          description: 请求成功后返回的信息
          schema:
            type: object
            properties:
              res:
                $ref: ""#/definitions/Res""
              mes:
                $ref: ""#/definitions/Mes""
              data:
                $ref: ""#/definitions/" + moduleCollection.moduleObject.name + @"""
            example:
              res: 0
              mes: 1
              data:";
            // Unlike the list response, data here is a single object, so every field example sits
            // at 16 spaces with no list marker.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Timestamps:
                        pathsStoreString += "\r\n                created_at: " + GetFieldExample(fo.type) +
                                            "\r\n                updated_at: " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.Primary:
                        pathsStoreString += "\r\n                " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        pathsStoreString += "\r\n                " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                }
            });

            return pathsStoreString;
        }

        private static string GetPathsShow(ModuleCollection moduleCollection)
        {
            //pathsShowString段落
            string pathsShowString = "\r\n  /" + Helper.MakeSnakelike(moduleCollection.moduleObject.name) + @"/{id}:
    parameters:
      - name: id
        in: path
        required: true
        type: integer
    get:
      tags:
        - " + moduleCollection.moduleObject.name + @"
      summary: 获取" + moduleCollection.moduleObject.description + @"数据
      description: 获取" + moduleCollection.moduleObject.description + @"数据
      parameters:
        - $ref: '#/parameters/Accept'
        - $ref: '#/parameters/Authorization'
      responses:
        200:
          description: 请求成功后返回的信息
          schema:
            type: object
            properties:
              res:
                $ref: ""#/definitions/Res""
              mes:
                $ref: ""#/definitions/Mes""
              data:
                $ref: ""#/definitions/" + moduleCollection.moduleObject.name + @"""
            example:
              res: 0
              mes: 1
              data:";

            // Same example rules as GetPathsStore: a single object, with Timestamps expanded and
            // SoftDelete omitted.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Timestamps:
                        pathsShowString += "\r\n                created_at: " + GetFieldExample(fo.type) +
                                           "\r\n                updated_at: " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.Primary:
                        pathsShowString += "\r\n                " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        pathsShowString += "\r\n                " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                }
            });

            return pathsShowString;
        }

        private static string GetPathsUpdate(ModuleCollection moduleCollection)
        {
            //pathsUpdate
            string pathsStoreString = "\r\n    put:" +
                                      "\r\n      tags:" +
                                      "\r\n        - " + moduleCollection.moduleObject.name +
                                      "\r\n      summary: 修改" + moduleCollection.moduleObject.description +
                                      "\r\n      description: 修改" + moduleCollection.moduleObject.description +
                                      @"
      parameters:
        - $ref: '#/parameters/Accept'
        - $ref: '#/parameters/Authorization'";
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.TinyInteger:
                        pathsStoreString += "\r\n        - $ref: \"#/parameters/" + moduleCollection.moduleObject.name + Helper.MakeBigHump(fo.name) + "\"";
                        break;
                    case Field.TypeEnum.Primary:
                        break;
                    case Field.TypeEnum.Timestamps:
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        pathsStoreString += "\r\n        - name: " + fo.name +
                                            "\r\n          in: formData" +
                                            "\r\n          type: " + GetFieldType(fo.type) +
                                            "\r\n          description: " + fo.description;
                        break;
                }
            });
            pathsStoreString += @"
      responses:
        200:
          description: 请求成功后返回的信息
          schema:
            type: object
            properties:
              res:
                $ref: ""#/definitions/Res""
              mes:
                $ref: ""#/definitions/Mes""
              data:
                $ref: ""#/definitions/" + moduleCollection.moduleObject.name + @"""
            example:
              res: 0
              mes: 1
              data:";
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Timestamps:
                        pathsStoreString += "\r\n                created_at: " + GetFieldExample(fo.type) +
                                            "\r\n                updated_at: " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.Primary:
                        pathsStoreString += "\r\n                " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        pathsStoreString += "\r\n                " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                }
            });

            return pathsStoreString;
        }

        private static string GetPathsDestroy(ModuleCollection moduleCollection)
        {
            //pathsDestroy
            return @"
    delete:
      tags:
        - " + moduleCollection.moduleObject.name + @"
      summary: 删除" + moduleCollection.moduleObject.description + @"
      description: 删除" + moduleCollection.moduleObject.description + @"
      parameters:
        - $ref: '#/parameters/Accept'
        - $ref: '#/parameters/Authorization'
      responses:
        200:
          description: 请求成功后返回的信息
          schema:
            type: object
            properties:
              res:
                $ref: ""#/definitions/Res""
              mes:
                $ref: ""#/definitions/Mes""
            example:
              res: 0
              mes: 1";
        }

        private static string GetFieldType(Field.TypeEnum typeEnum)
        {
            // Maps a field kind to a Swagger type keyword; Image maps to integer, and kinds with
            // no case, SoftDelete among them, fall through to '-'.
            switch (typeEnum)
            {
                case Field.TypeEnum.Integer: return "integer";
                case Field.TypeEnum.IntegerIndex: return "integer";
                case Field.TypeEnum.String: return "string";
                case Field.TypeEnum.StringIndex: return "string";
                case Field.TypeEnum.TinyInteger: return "integer";

                case Field.TypeEnum.Text: return "string";

                case Field.TypeEnum.Image: return "integer";

                case Field.TypeEnum.Decimal: return "number";

                case Field.TypeEnum.Datetime: return "string";

                case Field.TypeEnum.Array: return "array";
                case Field.TypeEnum.Primary: return "integer";
                case Field.TypeEnum.Timestamps: return "string";
                default: return "-";
            }
        }

        private static string GetFieldExample(Field.TypeEnum typeEnum)
        {
            // Numeric and string samples come from Helper's random generators, so each build
            // writes different examples. String lengths differ by kind: 16 for String, 5 for
            // StringIndex and 36 for Text. Dates use the pattern yyyy-M-d HH:mm:ss, so month and
            // day are not zero-padded while the time parts are. TinyInteger always yields 1, and
            // Array and unmapped kinds yield '-'.
            switch (typeEnum)
            {
                case Field.TypeEnum.Integer: return Helper.RandomNumber().ToString();
                case Field.TypeEnum.IntegerIndex: return Helper.RandomNumber().ToString();
                case Field.TypeEnum.String: return Helper.RandomString(16);
                case Field.TypeEnum.StringIndex: return Helper.RandomString(5);
                case Field.TypeEnum.TinyInteger: return "1";

                case Field.TypeEnum.Text: return Helper.RandomString(36);

                case Field.TypeEnum.Image: return Helper.RandomNumber().ToString();

                case Field.TypeEnum.Decimal: return Helper.RandomNumber().ToString();

                case Field.TypeEnum.Datetime: return Helper.RandomDate().ToString("yyyy-M-d HH:mm:ss");

                case Field.TypeEnum.Array: return "-";
                case Field.TypeEnum.Primary: return Helper.RandomNumber().ToString();
                case Field.TypeEnum.Timestamps: return Helper.RandomDate().ToString("yyyy-M-d HH:mm:ss");
                default: return "-";
            }
        }

        private static string GetRelationName(Relation.TypeEnum typeEnum, string name)
        {
            // Single relations (BelongsTo, HasOne, HasOneThrough) use the snake-case target name,
            // and all other kinds pluralize it, matching the array-or-object choice made in Build.
            switch (typeEnum)
            {
                case Relation.TypeEnum.BelongsTo:
                    return Helper.MakeSnakelike(name);
                case Relation.TypeEnum.HasOne:
                    return Helper.MakeSnakelike(name);
                case Relation.TypeEnum.HasOneThrough:
                    return Helper.MakeSnakelike(name);
                default:
                    return Helper.MakePlural(Helper.MakeSnakelike(name));
            }
        }
    }
}
