/*
 * Generates a Laravel form request class for one module, with validation rules for the store and
 * show actions plus attribute labels, and writes it to app\Http\Requests\Api\<Name>Request.php.
 * Build uses FullBuild on a full build and otherwise IncrementBuild, which regenerates only
 * modules still marked UnBuild. FullBuild concatenates PHP text from the module's relations and
 * fields, and GetStoreFieldRule supplies each field's rule expression.
 */
using System;
using UnityEngine;
using Models;
using Build.OS.Windows;

namespace Build.Laravel.Windows
{
    public static class Request
    {
        public static  void Build( ModuleCollection moduleCollection,Setting setting,bool fullBuild, string projectSrc)
        {
            //--->判断是否重新生成全部build <-----------------------------------开始
            if (fullBuild)
            {
                FullBuild(moduleCollection,projectSrc);
            }
            else
            {
                IncrementBuild(moduleCollection,projectSrc);
                    
            }

            //--->判断是否重新生成全部build <-----------------------------------结束

            
        }

        private static void FullBuild(ModuleCollection moduleCollection,string projectSrc)
        {
            // The generated rules switch on the route's action method: store gets the field rules,
            // show checks id against the module's table, and every other action, update included,
            // returns an empty rule list.
            string requestContent = @"<?php

namespace App\Http\Requests\Api;

use App\Models\"+moduleCollection.moduleObject.name+@";
use Illuminate\Validation\Rule;

class "+moduleCollection.moduleObject.name+@"Request extends FormRequest
{
    public function rules(): array
    {

        // required
        switch (request()->route()->getActionMethod()) {
            case 'store':
                return [";
            
            moduleCollection.relationObjects.ForEach(ro =>
            {
                // Each relation adds a required integer <target>_id checked by a rule class named
                // Check<Target>IdTo<Target>, which must exist in App\Rules of the generated
                // project.
                requestContent += "\r\n                    '"+ Helper.MakeSnakelike(ro.aimModuleObject.name) +"_id' => ['required', 'integer', new \\App\\Rules\\Check"+ro.aimModuleObject.name+"IdTo"+ro.aimModuleObject.name+"],";
            });

            requestContent += @"
                    //<------ relations↑";
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    // Timestamps expands to optional created_at and updated_at date rules, while
                    // Primary and SoftDelete fields get no store rule.
                    case Field.TypeEnum.Timestamps:
                        requestContent += @"
                    'created_at' => 'sometimes|nullable|date',
                    'updated_at' => 'sometimes|nullable|date',";
                        break;
                    case Field.TypeEnum.Primary:
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        // GetStoreFieldRule returns either a pipe-separated string or a PHP array
                        // literal, and the trailing comma lets the next entry follow directly.
                        requestContent += "\r\n                    '" + fo.name + "' => " + GetStoreFieldRule(fo.type,moduleCollection.moduleObject,fo)+",";
                        break;
                }
            });
            // The exists rule names the table as the pluralized snake-case module name with column
            // id; module OrderItem gives exists: followed by MakePlural("order_item") and ,id.
            requestContent += @"
                    //<------ fields↑
                ];
            case 'show':
                return [
                    'id' => 'required|integer|exists:" + Helper.MakePlural(Helper.MakeSnakelike(moduleCollection.moduleObject.name))+ @",id',
                ];
            default:
                return [];
        }
    }

    public function messages(): array
    {
        return [
            'example.demo' => '自定义返回信息示例',
        ];
    }

    public function attributes(): array
    {
        return [";
            
            moduleCollection.relationObjects.ForEach(ro =>
            {
                requestContent += "\r\n            '"+ Helper.MakeSnakelike(ro.aimModuleObject.name) +"_id' => '"+ro.aimModuleObject.description+" ID',";
            });
            
            // Attribute labels have no type filter, so every field, Primary, Timestamps and
            // SoftDelete included, gets an entry keyed by its own name and labelled with its
            // description.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                requestContent += "\r\n            '"+fo.name+"' => '"+fo.description+"',";
            });
            requestContent += @"
            //<------ attributes↑
        ];
    }
}
";
            string requestPath=projectSrc+"\\app\\Http\\Requests\\Api\\"+moduleCollection.moduleObject.name+"Request.php";
            FileHelper.CreateNewFile(requestPath,requestContent);
        }

        private static void IncrementBuild(ModuleCollection moduleCollection, string projectSrc)
        {
            // Without fullBuild, the request file is written only while the module is still
            // UnBuild; otherwise this method does nothing.
            if (moduleCollection.moduleObject.build == Module.BuildEnum.UnBuild)
            {
                FullBuild(moduleCollection, projectSrc);
            }
        }
        
        private static string GetStoreFieldRule(Field.TypeEnum typeEnum,ModuleObject moduleObject,FieldObject fieldObject)
        {
            switch (typeEnum)
            {
                case Field.TypeEnum.Integer:               return "'sometimes|nullable|integer'";
                case Field.TypeEnum.IntegerIndex:          return "'sometimes|nullable|integer'";
                case Field.TypeEnum.String:                return "'sometimes|nullable|string'";
                case Field.TypeEnum.StringIndex:           return "'sometimes|nullable|string'";
                // TinyInteger accepts only the module's <FIELD>_CODE_NORMAL and <FIELD>_CODE_CLOSE
                // constants, with the field name upper-cased; field status on module Order gives
                // Rule::in(Order::STATUS_CODE_NORMAL, Order::STATUS_CODE_CLOSE, ).
                case Field.TypeEnum.TinyInteger:           return "['sometimes', 'nullable', 'integer', Rule::in("+ moduleObject.name + "::" + fieldObject.name.ToUpper() + "_CODE_NORMAL, " + moduleObject.name + "::" + fieldObject.name.ToUpper() + "_CODE_CLOSE, )]";
                case Field.TypeEnum.Text:                  return "'sometimes|nullable|string'";
                case Field.TypeEnum.Decimal:               return "'sometimes|nullable|numeric'";
                case Field.TypeEnum.Datetime:              return "'sometimes|nullable|date'";
                case Field.TypeEnum.Array:                 return "'sometimes|nullable|array'";
                case Field.TypeEnum.Timestamps:            return "'sometimes|nullable|date'";
                // Image and any other kind without a case get the literal '' as their rule.
                default:  return "''";
            }
        }

    }
    
}
