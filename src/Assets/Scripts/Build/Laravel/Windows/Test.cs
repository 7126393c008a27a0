/*
 * Generates Laravel PHPUnit test files for one module: four feature test classes covering read,
 * store, update and delete through api.v1 routes, and one unit test class for the model's
 * relations and pagination. Build first fills the static name fields from the module name and the
 * current date. Then, only on a full build or for an unbuilt module, it runs FullBuild, which
 * writes the feature files before the unit file. Every Create and GetRelation*TestString method
 * reads those static fields instead of taking parameters, so they produce matching output only
 * after Build has set them for the current module.
 */
using Models;

namespace Build.Laravel.Windows
{
    public static class Test
    {
        /// <summary>
        /// These name variants are shared by every generator method below. Each Build call
        /// overwrites them, so they always describe the module most recently passed to Build.
        /// </summary>
        private static string bigHumpModuleName;
        private static string smallHumpModuleName;
        private static string bigHumpModuleNamePlural;
        /// <summary>
        /// This snake-case form appears in test method names and in route names such as
        /// api.v1.{snake}.index. Its plural names the table checked by assertDatabaseHas,
        /// assertDatabaseMissing and assertSoftDeleted.
        /// </summary>
        private static string snakelikeModuleName;
        private static string snakelikeModuleNamePlural;
        private static string todayDateTime;

        public static void Build(ModuleCollection moduleCollection, Setting setting, bool fullBuild, string projectSrc)
        {
            //预先准备用于写入测试文件的参数
            bigHumpModuleName = moduleCollection.moduleObject.name;
            // The lower-first form names the PHP variables in the generated tests, for example
            // ${smallHump} and ${smallHump}Data.
            smallHumpModuleName = Helper.MakeSmallHump(bigHumpModuleName);
            bigHumpModuleNamePlural = Helper.MakePlural(moduleCollection.moduleObject.name);
            // The snake-case form is derived from the small-hump form, not from the original name,
            // and the snake plural is then derived from it in turn.
            snakelikeModuleName = Helper.MakeSnakelike(smallHumpModuleName);
            snakelikeModuleNamePlural = Helper.MakePlural(snakelikeModuleName);
            // DateTime.Now is local time, and the format gives a zero-padded year-month-day
            // string.
            todayDateTime = System.DateTime.Now.ToString("yyyy-MM-dd");

            // This is the same gate as the rule and seeder generators. A full build regenerates
            // tests for every module, otherwise only modules still marked UnBuild get files. The
            // name fields above are set either way.
            if (fullBuild || moduleCollection.moduleObject.build == Module.BuildEnum.UnBuild)
            {
                FullBuild(moduleCollection, setting, projectSrc);
            }
        }

        private static void FullBuild(ModuleCollection moduleCollection, Setting setting, string projectSrc)
        {
            // The two steps share nothing but the static fields, and each creates its own
            // directory, so neither depends on the other having run.
            CreateFeatureFiles(moduleCollection.moduleObject, setting, projectSrc);
            CreateUnitFiles(moduleCollection, setting, projectSrc);
        }

        /// <summary>
        /// 创建功能性测试文件 Feature tests
        /// </summary>
        /// <param name="moduleObject"></param>
        /// <param name="setting"></param>
        /// <param name="projectSrc"></param>
        private static void CreateFeatureFiles(ModuleObject moduleObject, Setting setting, string projectSrc)
        {
            // CreateDirectory also creates missing parent folders and does nothing when the folder
            // exists, so repeated builds do not fail here. The folder name matches the
            // Tests\Feature\{Plural} namespace used by all four generated classes.
            System.IO.Directory.CreateDirectory($"{projectSrc}\\tests\\Feature\\{bigHumpModuleNamePlural}");

            // In the read tests, guests get 401 on index and show. A signed-in user who does not
            // own the record gets 200 on index without seeing its id, and 403 on show. A record
            // created with user_id set to the signed-in user is visible on both routes. The
            // generated code relies on a global create() helper, a signIn() method on
            // Tests\TestCase and a user_id column on the model.
            var getListContent = $@"<?php

namespace Tests\Feature\{bigHumpModuleNamePlural};

use App\Models\{bigHumpModuleName};
use Tests\TestCase;

class Get{bigHumpModuleNamePlural}Test extends TestCase
{{

    /**
     * @test
     * @description 未登录用户无法查看{moduleObject.description}列表
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function guests_cannot_get_{snakelikeModuleNamePlural}()
    {{
        $this->withExceptionHandling();
        create({bigHumpModuleName}::class, [], 2);

        $this->get(route('api.v1.{snakelikeModuleName}.index'))
            ->assertStatus(401);
    }}

    /**
     * @test
     * @description 未登录用户无法查看{moduleObject.description}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function guests_cannot_get_{snakelikeModuleName}()
    {{
        $this->withExceptionHandling();
        ${smallHumpModuleName} = create({bigHumpModuleName}::class);

        $this->get(route('api.v1.{snakelikeModuleName}.show', ${smallHumpModuleName}->id))
            ->assertStatus(401);
    }}

    /**
     * @test
     * @description 未授权用户无法查看{moduleObject.description}列表
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function unauthorized_users_cannot_get_{snakelikeModuleNamePlural}()
    {{
        $this->signIn();

        ${smallHumpModuleName} = create({bigHumpModuleName}::class);

        $this->get(route('api.v1.{snakelikeModuleName}.index'))
            ->assertStatus(200)
            ->assertDontSee(${smallHumpModuleName}->id);
    }}

    /**
     * @test
     * @description 未授权用户无法查看{moduleObject.description}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function unauthorized_users_cannot_get_{snakelikeModuleName}()
    {{
        $this->signIn()->withExceptionHandling();

        ${smallHumpModuleName} = create({bigHumpModuleName}::class);

        $this->get(route('api.v1.{snakelikeModuleName}.show', ${smallHumpModuleName}->id))
            ->assertStatus(403);
    }}

    /**
     * @test
     * @description 已授权用户可以查看{moduleObject.description}列表
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function authorized_users_can_get_{snakelikeModuleNamePlural}()
    {{
        $this->signIn();

        ${smallHumpModuleName} = create({bigHumpModuleName}::class, ['user_id' => auth()->id()]);

        $this->get(route('api.v1.{snakelikeModuleName}.index'))
            ->assertStatus(200)
            ->assertSee(${smallHumpModuleName}->id);
    }}

    /**
     * @test
     * @description 已授权用户可以查看{moduleObject.description}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function authorized_users_can_get_{snakelikeModuleName}()
    {{
        $this->signIn();

        ${smallHumpModuleName} = create({bigHumpModuleName}::class, ['user_id' => auth()->id()]);

        $this->get(route('api.v1.{snakelikeModuleName}.show', ${smallHumpModuleName}->id))
            ->assertStatus(200);
    }}

}}
";
            // Each feature file is named after the class it contains, inside the per-module folder
            // created above.
            OS.Windows.FileHelper.CreateNewFile($"{projectSrc}\\tests\\Feature\\{bigHumpModuleNamePlural}\\Get{bigHumpModuleNamePlural}Test.php", getListContent);

            // The store tests post the factory's definition() as the request body. On success they
            // drop created_at and updated_at from the data before assertDatabaseHas, then assert
            // that no row carries the factory's timestamp pair, so the endpoint must set its own
            // timestamps rather than keep the submitted ones. The required-field test is emitted
            // as PHP comments and does not run.
            var storeContent = $@"<?php

namespace Tests\Feature\{bigHumpModuleNamePlural};

use App\Models\{bigHumpModuleName};
use Tests\TestCase;

class Store{bigHumpModuleNamePlural}Test extends TestCase
{{

    /**
     * @test
     * @description 已登录用户可以创建{moduleObject.description}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function authorized_user_can_store_{snakelikeModuleName}()
    {{
        $this->signIn();

        ${smallHumpModuleName}Data = {bigHumpModuleName}::factory()->definition();

        $this->post(route('api.v1.{snakelikeModuleName}.store'), ${smallHumpModuleName}Data)
                ->assertStatus(200);

        // 加入或修改应正确数据
        $missingData = [
            'created_at' => ${smallHumpModuleName}Data['created_at'],
            'updated_at' => ${smallHumpModuleName}Data['updated_at'],
        ];
        unset(${smallHumpModuleName}Data['created_at']);
        unset(${smallHumpModuleName}Data['updated_at']);

        $this->assertDatabaseHas('{snakelikeModuleNamePlural}', ${smallHumpModuleName}Data);
        $this->assertDatabaseMissing('{snakelikeModuleNamePlural}', $missingData);

    }}

    /**
     * @test
     * @description 未登录用户不能创建{moduleObject.description}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function guests_cannot_store_{snakelikeModuleName}()
    {{
        $this->withExceptionHandling();

        ${smallHumpModuleName}Data = {bigHumpModuleName}::factory()->definition();

        $this->post(route('api.v1.{snakelikeModuleName}.store'), ${smallHumpModuleName}Data)
            ->assertStatus(401);
    }}

//    /**
//     * @test
//     * @description content 是必填项
//     * @author {setting.authorName}
//     * @date {todayDateTime}
//     */
//    public function content_is_required_to_store_{snakelikeModuleName}()
//    {{
//        $this->withExceptionHandling();
//
//        $this->signIn();
//
//        ${smallHumpModuleName}Data = {bigHumpModuleName}::factory()->definition();
//        ${smallHumpModuleName}Data['content'] = null;
//
//        $this->post(route('api.v1.{snakelikeModuleName}.store'), ${smallHumpModuleName}Data)->assertStatus(422);
//    }}
    }}
    ";
            OS.Windows.FileHelper.CreateNewFile(
                $"{projectSrc}\\tests\\Feature\\{bigHumpModuleNamePlural}\\Store{bigHumpModuleNamePlural}Test.php", storeContent);

            // The update tests put fresh factory data to the update route. They expect 200 for a
            // signed-in user, 401 for a guest and 403 in the signed-in case run with exception
            // handling. The content-immutability test is emitted inside PHP comments.
            var updateContent = $@"<?php

namespace Tests\Feature\{bigHumpModuleNamePlural};

use App\Models\{bigHumpModuleName};
use Tests\TestCase;

class Update{bigHumpModuleNamePlural}Test extends TestCase
{{

    /**
     * @test
     * @description 已授权用户可以修改{moduleObject.description}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function authorized_user_can_update_{snakelikeModuleName}()
    {{
        $this->signIn();

        ${smallHumpModuleName} = create({bigHumpModuleName}::class);
        ${smallHumpModuleName}Data = {bigHumpModuleName}::factory()->definition();

        $this->put(route('api.v1.{snakelikeModuleName}.update', ${smallHumpModuleName}->id), ${smallHumpModuleName}Data)
            ->assertStatus(200);
    }}

    /**
     * @test
     * @description 未登录用户不能修改{moduleObject.description}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function guests_cannot_update_{snakelikeModuleName}()
    {{
        $this->withExceptionHandling();

        ${smallHumpModuleName} = create({bigHumpModuleName}::class);
        ${smallHumpModuleName}Data = {bigHumpModuleName}::factory()->definition();

        $this->put(route('api.v1.{snakelikeModuleName}.update', ${smallHumpModuleName}->id), ${smallHumpModuleName}Data)
            ->assertStatus(401);
    }}

    /**
     * @test
     * @description 未授权用户无法修改{moduleObject.description}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function unauthorized_user_cannot_update_{snakelikeModuleName}()
    {{
        $this->withExceptionHandling();
        $this->signIn();

        ${smallHumpModuleName} = create({bigHumpModuleName}::class);
        ${smallHumpModuleName}Data = {bigHumpModuleName}::factory()->definition();

        $this->put(route('api.v1.{snakelikeModuleName}.update', ${smallHumpModuleName}->id), ${smallHumpModuleName}Data)
            ->assertStatus(403);
    }}


//    /**
//     * @test
//     * @description content 无法修改
//     * @author {setting.authorName}
//     * @date {todayDateTime}
//     */
//    public function {snakelikeModuleName}_cannot_update_content()
//    {{
//        $this->withExceptionHandling();
//
//        $this->signIn();
//
//        ${smallHumpModuleName} = create({bigHumpModuleName}::class);
//        ${smallHumpModuleName}Data = {bigHumpModuleName}::factory()->definition();
//
//        $this->put(route('api.v1.{snakelikeModuleName}.update', ${smallHumpModuleName}->id), [
//            'content'   => ${smallHumpModuleName}Data['content'],
//        ])->assertStatus(200)
//            ->assertDontSee(${smallHumpModuleName}Data['content']);
//    }}
}}
";

            OS.Windows.FileHelper.CreateNewFile($"{projectSrc}\\tests\\Feature\\{bigHumpModuleNamePlural}\\Update{bigHumpModuleNamePlural}Test.php", updateContent);

            // The delete tests expect 401 for guests, 403 for a signed-in non-owner and 200 for
            // the owner. The owner case also calls assertSoftDeleted on the plural snake-case
            // table, so that table needs a soft-delete column for the generated test to pass.
            var deleteContent = $@"<?php

namespace Tests\Feature\{bigHumpModuleNamePlural};

use App\Models\{bigHumpModuleName};
use Illuminate\Foundation\Testing\RefreshDatabase;
use Illuminate\Foundation\Testing\WithFaker;
use Tests\TestCase;

class Delete{bigHumpModuleNamePlural}Test extends TestCase
{{

    /**
     * @test
     * @description 未登录用户无法删除{moduleObject.description}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function guests_cannot_delete_{snakelikeModuleName}()
    {{
        $this->withExceptionHandling();
        ${smallHumpModuleName} = create({bigHumpModuleName}::class);

        $this->delete(route('api.v1.{snakelikeModuleName}.destroy', ${smallHumpModuleName}->id))
            ->assertStatus(401);
    }}

    /**
     * @test
     * @description 未授权用户无法删除{moduleObject.description}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function unauthorized_users_cannot_delete_{snakelikeModuleName}()
    {{
        $this->signIn()->withExceptionHandling();

        ${smallHumpModuleName} = create({bigHumpModuleName}::class);

        $this->delete(route('api.v1.{snakelikeModuleName}.destroy', ${smallHumpModuleName}->id))
            ->assertStatus(403);
    }}

    /**
     * @test
     * @description 已登录用户可以删除{moduleObject.description}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function authorized_users_can_delete_{snakelikeModuleName}()
    {{
        $this->signIn();

        ${smallHumpModuleName} = create({bigHumpModuleName}::class, ['user_id' => auth()->id()]);
        $this->delete(route('api.v1.{snakelikeModuleName}.destroy', ${smallHumpModuleName}->id))
            ->assertStatus(200);
        $this->assertSoftDeleted('{snakelikeModuleNamePlural}', ['id'=>${smallHumpModuleName}->id]);
    }}
}}
";
            OS.Windows.FileHelper.CreateNewFile(
                $"{projectSrc}\\tests\\Feature\\{bigHumpModuleNamePlural}\\Delete{bigHumpModuleNamePlural}Test.php", deleteContent);
        }

        /// <summary>
        /// 创建单元测试文件 Unit tests
        /// </summary>
        /// <param name="moduleCollection"></param>
        /// <param name="setting"></param>
        /// <param name="projectSrc"></param>
        private static void CreateUnitFiles(ModuleCollection moduleCollection, Setting setting, string projectSrc)
        {
            // The unit file is built as one string in three stages. First comes the class header,
            // left open after its brace. Next comes a docblock and a test method for each
            // relation. Last comes the pagination test, whose trailing brace closes the class.
            // Relation tests must be appended between the header and that final stage, and the
            // file is written only after the closing brace is added.
            System.IO.Directory.CreateDirectory($"{projectSrc}\\tests\\Unit\\");

            //新建基础框架
            var unitContent = $@"<?php

namespace Tests\Unit;

use App\Models\{bigHumpModuleName};
use Tests\TestCase;

class {bigHumpModuleName}Test extends TestCase
{{
    ";

            //写入关联测试语句
            if (setting.moduleRelationType == Setting.ModuleRelationTypeEnum.RealRelation)
            {
                // With RealRelation, each relation type gets its own helper, so a BelongsTo
                // relation yields a BelongsTo assertion, HasMany a HasMany assertion, and so on.
                // relationObjects is walked in list order, which becomes the method order in the
                // file.
                moduleCollection.relationObjects.ForEach(ro =>
                {
                    // The docblock is appended before the switch, so a relation type outside the
                    // six listed cases leaves a docblock with no method after it.
                    unitContent += $@"
    /**
     * @test
     * @description {ro.aimModuleObject.name}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */";
                    switch (ro.type)
                    {
                        case Relation.TypeEnum.BelongsTo:
                            unitContent += GetRelationBelongsToTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.HasMany:
                            unitContent += GetRelationHasManyTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.BelongsToMany:
                            unitContent += GetRelationBelongsToManyTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.HasOne:
                            unitContent += GetRelationHasOneTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.HasManyThrough:
                            unitContent += GetRelationHasManyThroughTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.HasOneThrough:
                            unitContent += GetRelationHasOneThroughTestString(ro.aimModuleObject.name);
                            break;
                    }
                });
            }
            else
            {
                // Without real relations, every type maps to a through-style test. BelongsTo,
                // HasOne and HasOneThrough produce the HasOneThrough test. HasMany, BelongsToMany
                // and HasManyThrough produce the HasManyThrough test. Both of those call the
                // model's middleSync method.
                moduleCollection.relationObjects.ForEach(ro =>
                {
                    // Here the description also names the relation type, since the generated
                    // method name only says has_one_through or has_many_through.
                    unitContent +=
                    $@"
    /**
     * @test
     * @description {ro.aimModuleObject.name} {ro.type}
     * @author {setting.authorName}
     * @date {todayDateTime}
     */";
                    switch (ro.type)
                    {
                        case Relation.TypeEnum.BelongsTo:
                            unitContent += GetRelationHasOneThroughTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.HasMany:
                            unitContent += GetRelationHasManyThroughTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.BelongsToMany:
                            unitContent += GetRelationHasManyThroughTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.HasOne:
                            unitContent += GetRelationHasOneThroughTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.HasManyThrough:
                            unitContent += GetRelationHasManyThroughTestString(ro.aimModuleObject.name);
                            break;
                        case Relation.TypeEnum.HasOneThrough:
                            unitContent += GetRelationHasOneThroughTestString(ro.aimModuleObject.name);
                            break;
                    }
                });
            }

            //写入单测通用语句
            unitContent += $@"
    /**
     * @test
     * @description 分页查询
     * @author {setting.authorName}
     * @date {todayDateTime}
     */
    public function {snakelikeModuleName}_can_paginate()
    {{
        ${smallHumpModuleName} = create({bigHumpModuleName}::class);
        $this->assertInstanceOf('Illuminate\Pagination\LengthAwarePaginator', ${smallHumpModuleName}->getList(request()));
    }}
}}

";

            // The unit test file uses the singular module name, matching the {Name}Test class, and
            // every module's unit file shares the tests\Unit folder. The pagination test appended
            // just before expects the model to expose getList(request()) returning a
            // LengthAwarePaginator.
            OS.Windows.FileHelper.CreateNewFile($"{projectSrc}\\tests\\Unit\\{bigHumpModuleName}Test.php", unitContent);
        }

        /// <summary>
        /// Builds a test that first creates the related model, then creates this module's model
        /// with {relation snake}_id pointing at it. It checks that the relation method returns a
        /// BelongsTo and that the loaded relation has the same id. The method name and both the key
        /// column and the accessor use MakeSnakelike of the relation name.
        /// </summary>
        private static string GetRelationBelongsToTestString(string relationName)
        {
            var ret = $@"
    public function {snakelikeModuleName}_belongs_to_{Helper.MakeSnakelike(relationName)}()
    {{
        ${Helper.MakeSmallHump(relationName)} = create(\App\Models\{relationName}::class);
        ${smallHumpModuleName} = create({bigHumpModuleName}::class, ['{Helper.MakeSnakelike(relationName)}_id' => ${Helper.MakeSmallHump(relationName)}->id]);
        $this->assertInstanceOf('Illuminate\Database\Eloquent\Relations\BelongsTo', ${smallHumpModuleName}->{Helper.MakeSnakelike(relationName)}());
        $this->assertEquals(${smallHumpModuleName}->{Helper.MakeSnakelike(relationName)}->id, ${Helper.MakeSmallHump(relationName)}->id);
    }}";
            return ret;
        }

        private static string GetRelationHasManyTestString(string relationName)
        {
            // The method name and the accessor use the plural snake form. The test only asserts
            // the returned relation class and creates no related records.
            var relationNameSnakelikePlural = Helper.MakePlural(Helper.MakeSnakelike(relationName));
            var ret = $@"
    public function {snakelikeModuleName}_has_many_{relationNameSnakelikePlural}()
    {{
        ${smallHumpModuleName} = create({bigHumpModuleName}::class);
        $this->assertInstanceOf('Illuminate\Database\Eloquent\Relations\HasMany', ${smallHumpModuleName}->{relationNameSnakelikePlural}());
    }}";
            return ret;
        }

        private static string GetRelationBelongsToManyTestString(string relationName)
        {
            // Like the has-many test, this checks only the relation class returned by the plural
            // snake-case accessor.
            var relationNameSnakelike = Helper.MakeSnakelike(relationName);
            var relationNameSnakelikePlural = Helper.MakePlural(relationNameSnakelike);
            var ret = $@"
    public function {snakelikeModuleName}_belongs_to_many_{relationNameSnakelikePlural}()
    {{
        ${smallHumpModuleName} = create({bigHumpModuleName}::class);
        $this->assertInstanceOf('Illuminate\Database\Eloquent\Relations\BelongsToMany', ${smallHumpModuleName}->{relationNameSnakelikePlural}());
    }}";
            return ret;
        }

        private static string GetRelationHasOneTestString(string relationName)
        {
            // The test method name is built from the plural form, while the accessor called inside
            // uses the singular snake form.
            var relationNameSnakelike = Helper.MakeSnakelike(relationName);
            var relationNameSnakelikePlural = Helper.MakePlural(relationNameSnakelike);
            var ret = $@"
    public function {snakelikeModuleName}_has_one_{relationNameSnakelikePlural}()
    {{
        ${smallHumpModuleName} = create({bigHumpModuleName}::class);
        $this->assertInstanceOf('Illuminate\Database\Eloquent\Relations\HasOne', ${smallHumpModuleName}->{relationNameSnakelike}());
    }}";
            return ret;
        }

        private static string GetRelationHasManyThroughTestString(string relationName)
        {
            // The small-hump plural names the PHP variable that holds the created collection. The
            // snake plural names both the test method and the relation accessor.
            var relationNameSmallHump = Helper.MakeSmallHump(relationName);
            var relationNameSmallHumpPlural = Helper.MakePlural(relationNameSmallHump);
            var relationNameSnakelike = Helper.MakeSnakelike(relationName);
            var relationNameSnakelikePlural = Helper.MakePlural(relationNameSnakelike);
            // The test creates five related records, passes the whole collection to middleSync,
            // then expects the through relation to count exactly 5. For it to pass, middleSync
            // must link every record in the collection it receives.
            var ret = $@"
    public function {snakelikeModuleName}_has_many_through_{relationNameSnakelikePlural}()
    {{
        ${smallHumpModuleName} = create({bigHumpModuleName}::class);
        $this->assertInstanceOf('Illuminate\Database\Eloquent\Relations\HasManyThrough', ${smallHumpModuleName}->{relationNameSnakelikePlural}());
        ${relationNameSmallHumpPlural} = create(\App\Models\{relationName}::class, [], 5);
        ${smallHumpModuleName}->middleSync(${relationNameSmallHumpPlural});
        $this->assertEquals(${smallHumpModuleName}->{relationNameSnakelikePlural}->count(), 5);
    }}";
            return ret;
        }

        private static string GetRelationHasOneThroughTestString(string relationName)
        {
            var relationNameSmallHump = Helper.MakeSmallHump(relationName);
            var relationNameSnakelike = Helper.MakeSnakelike(relationName);
            var relationNameSnakelikePlural = Helper.MakePlural(relationNameSnakelike);
            // Same pattern with a single related record. middleSync receives one model, and the
            // relation must then report a count of 1. The test name uses the plural snake form,
            // while the accessor uses the singular.
            var ret = $@"
    public function {snakelikeModuleName}_has_one_through_{relationNameSnakelikePlural}()
    {{
        ${smallHumpModuleName} = create({bigHumpModuleName}::class);
        $this->assertInstanceOf('Illuminate\Database\Eloquent\Relations\HasOneThrough', ${smallHumpModuleName}->{relationNameSnakelike}());
        ${relationNameSmallHump} = create(\App\Models\{relationName}::class);
        ${smallHumpModuleName}->middleSync(${relationNameSmallHump});
        $this->assertEquals(${smallHumpModuleName}->{relationNameSnakelike}->count(), 1);
    }}";
            return ret;
        }
    }
}
