/*
 * Writes an Eloquent observer class for a module into app\Observers, with an empty created()
 * handler, and registers it by inserting a Model::observe(...) line into ObserverProvider.php at
 * the tag '//<------ observer↑'. Because both Build and FullBuild check the module's build state,
 * files are written only for a module that is still UnBuild, even when fullBuild is set.
 */
using System.Collections.Generic;
using Models;
using Build.OS.Windows;

namespace Build.Laravel.Windows
{
    /// <summary>
    /// 创建观察者
    /// </summary>
    public static class Observer
    {
        /// <summary>
        /// 内容生成类
        /// </summary>
        /// <param name="moduleObject">模块对象</param>
        /// <param name="fullBuild">是否为全量生成</param>
        /// <param name="projectSrc">项目根目录</param>
        public static void Build(ModuleObject moduleObject, bool fullBuild, string projectSrc)
        {
            // 生成观察者
            if (fullBuild || moduleObject.build == Module.BuildEnum.UnBuild)
            {
                FullBuild(moduleObject, projectSrc);
            }
        }

        /// <summary>
        /// 全量生成
        /// </summary>
        /// <param name="moduleObject">模块对象</param>
        /// <param name="projectSrc">项目根目录</param>
        private static void FullBuild(ModuleObject moduleObject, string projectSrc)
        {
            // This second check means a full build never writes the observer of an already built
            // module again, and never registers it a second time in the provider.
            if (moduleObject.build == Module.BuildEnum.UnBuild)
            {
                // 生成类内容
                #region 后续可能会做成模板文件

                var fileContent = "<?php\r\n\r\nnamespace App\\Observers;\r\n\r\nuse App\\Models\\" +
                                  moduleObject.name +
                                  ";" +
                                  "\r\n\r\n" + "// creating, created, updating, updated, saving,\r\n// saved,  deleting, deleted, restoring, restored\r\n" +
                                  "\r\n" +
                                  $"class {moduleObject.name}Observer\r\n" +
                                  "{" +
                                  $"\r\n    public function created({moduleObject.name} ${Helper.MakeSmallHump(moduleObject.name)})" +
                                  "\r\n    {\r\n        \r\n    }\r\n}\r\n";

                #endregion

                FileHelper.CreateNewFile(
                    $"{projectSrc}\\app\\Observers\\{moduleObject.name}Observer.php", fileContent);

                // The registration line is indented for the provider method body and is preceded
                // by a comment holding the module's description.
                var content = "\r\n        // " + moduleObject.description +
                              $"\r\n        \\App\\Models\\{moduleObject.name}::observe(\\App\\Observers\\{moduleObject.name}Observer::class);\r\n";

                var observerProvider = $"{projectSrc}\\app\\Providers\\ObserverProvider.php";

                // FileHelper.InsertContentToFile places the content in the existing provider file
                // using the tag string as its anchor, so the tag must be present in
                // ObserverProvider.php.
                FileHelper.InsertContentToFile(observerProvider, new List<FileInsertContent>()
                {
                    new FileInsertContent()
                    {
                        insertContent = content,
                        tagString = "//<------ observer↑",
                    }
                });
            }
        }
    }
}
