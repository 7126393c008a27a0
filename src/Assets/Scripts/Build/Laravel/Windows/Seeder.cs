/*
 * Generates a database seeder for one module whose run() creates 50 records through the model's
 * factory. It then registers that seeder by inserting a $this->call line, headed by the module
 * description as a PHP comment, into DatabaseSeeder.php at the marker "//<------ databaseSeeder↑".
 * Both steps run only on a full build or for a module still marked UnBuild.
 */
using System.Collections.Generic;
using Build.OS.Windows;
using Models;

namespace Build.Laravel.Windows
{
    public static class Seeder
    {
        public static void Build(ModuleObject moduleObject, bool fullBuild, string projectSrc)
        {
            if (fullBuild || moduleObject.build == Module.BuildEnum.UnBuild)
            {
                var content = $@"<?php
namespace Database\Seeders;

use App\Models\{moduleObject.name};
use Illuminate\Database\Seeder;

class {Helper.MakePlural(moduleObject.name)}Seeder extends Seeder
{{
    /**
     * Run the database seeds.
     *
     * @return void
     */
    public function run()
    {{
        //生成数据集合
        {moduleObject.name}::factory(50)->create();
    }}
}}
";
                OS.Windows.FileHelper.CreateNewFile($"{projectSrc}\\database\\seeders\\{Helper.MakePlural(moduleObject.name)}Seeder.php", content);
                // The leading line break and indentation put the call on its own line, indented
                // like the surrounding run() body.
                var insertContent = $@"
            // {moduleObject.description}
            $this->call({Helper.MakePlural(moduleObject.name)}Seeder::class);";
                // This is a verbatim string, so its single backslashes give the same path
                // separators as the doubled ones in the regular string above.
                var insertFilePath = $@"{projectSrc}\database\seeders\DatabaseSeeder.php";
                var fileInsertContent = new List<FileInsertContent>
                {
                    new FileInsertContent
                    {
                        insertContent = insertContent,
                        tagString = "//<------ databaseSeeder↑"
                    }
                };
                // The inserted class name comes from the same MakePlural call as the seeder file
                // name, so the registered call and the written class match.
                FileHelper.InsertContentToFile(insertFilePath, fileInsertContent);
            }
        }
    }
}
