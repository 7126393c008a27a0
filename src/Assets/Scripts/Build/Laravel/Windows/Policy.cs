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
            string _const = moduleObject.name;
            string _model = Helper.MakeSmallHump(moduleObject.name);

            string policyContent = @"<?php

namespace App\Policies;

use App\Models\"+_const+@";
use App\Models\User;
use Illuminate\Auth\Access\HandlesAuthorization;

class "+_const+@"Policy extends Policy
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
     * @param  "+_const+@"  $"+_model+@"
     * @return mixed
     */
    public function view(User $user, "+_const+@" $"+_model+@"): bool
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
     * @param  "+_const+@"  $"+_model+@"
     * @return mixed
     */
    public function update(User $user, "+_const+@" $"+_model+@"): bool
    {
        //
        return true;
    }

    /**
     * destroy
     *
     * @param User $user
     * @param  "+_const+@"  $"+_model+@"
     * @return mixed
     */
    public function delete(User $user, "+_const+@" $"+_model+@"): bool
    {
        //
        return true;
    }

    /**
     * Determine whether the user can restore the model.
     *
     * @param User $user
     * @param  "+_const+@"  $"+_model+@"
     * @return mixed
     */
    public function restore(User $user, "+_const+@" $"+_model+@"): bool
    {
        //
        return true;
    }

    /**
     * Determine whether the user can permanently delete the model.
     *
     * @param User $user
     * @param  "+_const+@"  $"+_model+@"
     * @return mixed
     */
    public function forceDelete(User $user, "+_const+@" $"+_model+@"): bool
    {
        //
        return true;
    }
}
";

            string policyPath = projectSrc + "\\app\\Policies\\"+_const+"Policy.php";
            FileHelper.CreateNewFile(policyPath, policyContent);
        }
    }
    
}
