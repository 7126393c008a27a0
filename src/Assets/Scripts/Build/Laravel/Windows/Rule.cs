/*
 * Generates a Laravel validation rule class for one module and writes it under app\Rules. The
 * generated passes() looks the submitted value up with the model's find(). On a hit it stores the
 * found model on the request under the snake-case module name, where later request handling can
 * read it, and the rule passes. On a miss it fails, and message() returns the module description
 * followed by "not found!".
 */
using Models;

namespace Build.Laravel.Windows
{
    public static class Rule
    {
        public static void Build(ModuleObject moduleObject, bool fullBuild, string projectSrc)
        {
            // Runs on a full build or for a module still marked UnBuild; otherwise nothing is
            // generated and no file is written.
            if (fullBuild || moduleObject.build == Module.BuildEnum.UnBuild)
            {
                var content = $@"<?php

namespace App\Rules;

use App\Models\{moduleObject.name};
use Illuminate\Contracts\Validation\Rule;

class Check{moduleObject.name}IdTo{moduleObject.name} implements Rule
{{
    /**
     * Create a new rule instance.
     *
     * @return void
     */
    public function __construct()
    {{
        //
    }}

    /**
     * Determine if the validation rule passes.
     *
     * @param  string  $attribute
     * @param  mixed  $value
     * @return bool
     */
    public function passes($attribute, $value): bool
    {{
        ${Helper.MakeSnakelike(moduleObject.name)} = {moduleObject.name}::find($value);
        if (${Helper.MakeSnakelike(moduleObject.name)}) {{
            request()->offsetSet('{Helper.MakeSnakelike(moduleObject.name)}', ${Helper.MakeSnakelike(moduleObject.name)});
            return true;
        }} else {{
            return false;
        }}
    }}

    /**
     * Get the validation error message.
     *
     * @return string
     */
    public function message()
    {{
        return '{moduleObject.description}not found!';
    }}
}}
";
                // The file name repeats the generated class name Check{Name}IdTo{Name}, and the
                // backslashes are doubled because this is a regular interpolated string.
                OS.Windows.FileHelper.CreateNewFile($"{projectSrc}\\app\\Rules\\Check{moduleObject.name}IdTo{moduleObject.name}.php", content);
            }
        }
    }
}
