/*
 * Generates a Laravel authorization policy class for one module and writes it to
 * app\Policies\<Name>Policy.php. Build regenerates it only on a full build or while the module is
 * still marked UnBuild. FullBuild fills a fixed PHP template with the module's class name and a
 * small-hump variable name.
 */
using UnityEngine;
using Models;
using Build.OS.Windows;

namespace Build.Laravel.Windows
{
    public static class Policy
    {
        public static  void Build( ModuleObject moduleObject,bool fullBuild, string projectSrc)
        {
            //--->判断是否重新生成全部build <-----------------------------------开始
            if (fullBuild ||moduleObject.build==Module.BuildEnum.UnBuild)
            {
                FullBuild(moduleObject,projectSrc);
            }

            //--->判断是否重新生成全部build <-----------------------------------结束

            
        }

        private static void FullBuild(ModuleObject moduleObject, string projectSrc)
        {
            string bigHumpModuleName = moduleObject.name;
            // The module name is used as-is for the PHP class, while MakeSmallHump gives the
            // variable name used in each ability's signature.
            string smallHumpModuleName = Helper.MakeSmallHump(moduleObject.name);

            // This is a verbatim string, so PHP namespace backslashes stay literal; a quote right
            // after a trailing backslash, as in App\Models\, ends the literal instead of being
            // escaped. Every generated ability returns true, so the policy allows every action
            // until it is edited.
            string policyContent = @"<?php

namespace App\Policies;

use App\Models\"+bigHumpModuleName+@";
use App\Models\User;
use Illuminate\Auth\Access\HandlesAuthorization;

class "+bigHumpModuleName+@"Policy extends Policy
{
    use HandlesAuthorization;

    /**
     * index
     *
     * @param User $user
     * @return mixed
     */
    public function viewAny(User $user): bool
    {
        //
        return true;
    }

    /**
     * show
     *
     * @param User $user
     * @param  "+bigHumpModuleName+@"  $"+smallHumpModuleName+@"
     * @return mixed
     */
    public function view(User $user, "+bigHumpModuleName+@" $"+smallHumpModuleName+@"): bool
    {
        //
        return true;
    }

    /**
     * create, store
     *
     * @param User $user
     * @return mixed
     */
    public function create(User $user): bool
    {
        //
        return true;
    }

    /**
     * edit, update
     *
     * @param User $user
     * @param  "+bigHumpModuleName+@"  $"+smallHumpModuleName+@"
     * @return mixed
     */
    public function update(User $user, "+bigHumpModuleName+@" $"+smallHumpModuleName+@"): bool
    {
        //
        return true;
    }

    /**
     * destroy
     *
     * @param User $user
     * @param  "+bigHumpModuleName+@"  $"+smallHumpModuleName+@"
     * @return mixed
     */
    public function delete(User $user, "+bigHumpModuleName+@" $"+smallHumpModuleName+@"): bool
    {
        //
        return true;
    }

    /**
     * Determine whether the user can restore the model.
     *
     * @param User $user
     * @param  "+bigHumpModuleName+@"  $"+smallHumpModuleName+@"
     * @return mixed
     */
    public function restore(User $user, "+bigHumpModuleName+@" $"+smallHumpModuleName+@"): bool
    {
        //
        return true;
    }

    /**
     * Determine whether the user can permanently delete the model.
     *
     * @param User $user
     * @param  "+bigHumpModuleName+@"  $"+smallHumpModuleName+@"
     * @return mixed
     */
    public function forceDelete(User $user, "+bigHumpModuleName+@" $"+smallHumpModuleName+@"): bool
    {
        //
        return true;
    }
}
";

            // The file name must match the generated class name, because Laravel's class
            // autoloading resolves the policy by that name.
            string policyPath = projectSrc + "\\app\\Policies\\"+bigHumpModuleName+"Policy.php";
            FileHelper.CreateNewFile(policyPath, policyContent);
        }
    }
    
}
