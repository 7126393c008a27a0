/*
 * Generates a Laravel API resource class that shapes one module's JSON output and writes it to
 * app\Http\Resources\<Name>Resource.php. Build regenerates it on a full build; otherwise
 * IncrementBuild does so only while the module is UnBuild. FullBuild emits relation entries via
 * GetRelationString first, then each field's entries via GetFieldString, inside a fixed toArray
 * template.
 */
using System;
using UnityEngine;
using Models;
using Build.OS.Windows;

namespace Build.Laravel.Windows
{
    public static class Resource
    {
        public static  void Build( ModuleCollection moduleCollection,bool fullBuild, string projectSrc)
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
            string resourceContent = @"<?php

namespace App\Http\Resources;

use App\Models\" + moduleCollection.moduleObject.name + @";

class " + moduleCollection.moduleObject.name + @"Resource extends JsonResource
{
    /**
     * Transform the resource into an array.
     *
     * @param  \Illuminate\Http\Request  $request
     * @return array
     */
    public function toArray($request): array
    {
        return [";

            // Relations come before fields in the returned array, and each is wrapped in
            // whenLoaded, so it appears only when that relation was eager loaded.
            moduleCollection.relationObjects.ForEach(ro =>
            {
                resourceContent += GetRelationString(ro.type, ro.aimModuleObject.name);
            });
            resourceContent += @"
            //<------ relations↑";


            moduleCollection.fieldObjects.ForEach(fo =>
            {
                resourceContent +=GetFieldString(fo.type,fo.name,moduleCollection.moduleObject.name);
            });
            // The mergeWhen block is written inside a PHP comment, so it is only a template in the
            // generated file and does not run.
            resourceContent += @"
            //<------ fields↑
            /*$this->mergeWhen(Account::isPlatform(), [
            ]),*/
        ];
    }
}
";

            var resourcePath = projectSrc + "\\app\\Http\\Resources\\" + moduleCollection.moduleObject.name +
                               "Resource.php";
            FileHelper.CreateNewFile(resourcePath, resourceContent);
        }

        private static void IncrementBuild(ModuleCollection moduleCollection, string projectSrc)
        {
            // Without fullBuild, the resource file is written only while the module is still
            // UnBuild.
            if (moduleCollection.moduleObject.build == Module.BuildEnum.UnBuild)
            {
                FullBuild(moduleCollection, projectSrc);
            }
        }
        
        
        private static string GetRelationString(Relation.TypeEnum typeEnum, string name)
        {
            switch (typeEnum)
            {
                case Relation.TypeEnum.BelongsTo:    return "\r\n            '" + Helper.MakeSnakelike(name) + "' => new " + name + "Resource($this->whenLoaded('" + Helper.MakeSnakelike(name) + "')),";
                case Relation.TypeEnum.HasOne:       return "\r\n            '" + Helper.MakeSnakelike(name) + "' => new " + name + "Resource($this->whenLoaded('" + Helper.MakeSnakelike(name) + "')),";
                case Relation.TypeEnum.HasOneThrough:return "\r\n            '" + Helper.MakeSnakelike(name) + "' => new " + name + "Resource($this->whenLoaded('" + Helper.MakeSnakelike(name) + "')),";
                // Single relations wrap the loaded model in new <Target>Resource; all other kinds
                // use <Target>Resource::collection under a key that pluralizes the name before
                // snake-casing it. The key passed to whenLoaded must equal the model's relation
                // name for the data to appear.
                default: return "\r\n            '" + Helper.MakeSnakelike(Helper.MakePlural(name)) + "' => " + name + "Resource::collection($this->whenLoaded('"+ Helper.MakeSnakelike(Helper.MakePlural(name)) +"')),";
            }
        }
        
        
        private static string GetFieldString(Field.TypeEnum typeEnum,string name,string moduleName)
        {
            switch (typeEnum)
            {
                // TinyInteger outputs the label from the model's static get<Field>Name() map,
                // indexed by the stored code, instead of the raw number.
                case Field.TypeEnum.TinyInteger:           return "\r\n            '" + name + "' => " + moduleName + "::get" + Helper.MakeBigHump(name) + "Name()[$this->"+name+"],";
                // Timestamps expands to four keys: a toDatetimeString value and a diffForHumans
                // value for each of created_at and updated_at. Datetime does the same for its own
                // name, adding a _diff key.
                case Field.TypeEnum.Timestamps:            return "\r\n            'created_at' => $this->created_at->toDatetimeString(),\r\n            'created_at_diff' => $this->created_at->diffForHumans(),\r\n            'updated_at' => $this->updated_at->toDatetimeString(),\r\n            'updated_at_diff' => $this->updated_at->diffForHumans(),";
                case Field.TypeEnum.Datetime:              return "\r\n            '"+name+"' => $this->"+name+"->toDatetimeString(),\r\n            '"+name+"_diff' => $this->"+name+"->diffForHumans(),";
                // Decimal values pass through formatDecimal, SoftDelete adds nothing, and every
                // other kind copies the attribute unchanged.
                case Field.TypeEnum.Decimal:               return "\r\n            '"+ name + "'   => formatDecimal($this->" + name + "),";
                case Field.TypeEnum.SoftDelete:            return "";
                default:                                   return "\r\n            '" + name + "' => $this->" + name + ",";
            }
        }       
        
    }
    
}
