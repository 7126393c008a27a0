/*
 * Registers one module's REST routes by inserting a Route::resource line into routes\api.php at
 * the route api marker, doing so only on a full build or while the module is still UnBuild.
 */
using System.Collections.Generic;
using Build.OS.Windows;
using Models;

namespace Build.Laravel.Windows
{
    public static class Route
    {
        public static  void Build(ModuleObject moduleObject,bool fullBuild, string projectSrc)
        {
            //--->判断是否重新生成全部build <-----------------------------------开始
            if (fullBuild||moduleObject.build==Module.BuildEnum.UnBuild)
            {
                // The URI is the plural snake-case module name and the controller is Api\<plural
                // name>Controller; only index, show, store, update and destroy are routed, so
                // create and edit have no routes.
                string insertContent = @"
                // " + moduleObject.description + @"
                Route::resource('" + Helper.MakePlural(Helper.MakeSnakelike(moduleObject.name)) + "', \\App\\Http\\Controllers\\Api\\" + Helper.MakePlural(moduleObject.name) + @"Controller::class)->only(['index', 'show', 'store', 'update', 'destroy']);
                ";
                string routePath = projectSrc+"\\routes\\api.php";
           
                var fileInsertContents = new List<FileInsertContent>
                {
                    new FileInsertContent{insertContent = insertContent,tagString = "//<------ route api↑"}
                };
                FileHelper.InsertContentToFile(routePath, fileInsertContents);
            }

            //--->判断是否重新生成全部build <-----------------------------------结束

            
        }
    }
}
