/*
 * Unit tests call the generation code directly. They cover the name conversions, tag insertion in
 * FileHelper, and how the ModuleRelationType setting changes the Model, Test and Request output
 * for one BelongsTo relation. Generated files go to temporary folders.
 */
using System.Collections.Generic;
using System.IO;
using Build;
using Build.OS.Windows;
using Models;
using Xunit;

namespace HammerDesktop.Tests
{
    /// <summary>
    /// 生成所依赖的规则：命名转换、插入标记、关联方式的分支
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void NamesChangeForm()
        {
            // Snake case input stays unchanged, so the conversion can be applied twice.
            Assert.Equal("user_group", Helper.MakeSnakelike("UserGroup"));
            Assert.Equal("user_group", Helper.MakeSnakelike("userGroup"));
            Assert.Equal("user_group", Helper.MakeSnakelike("user_group"));
            Assert.Equal("UserGroup", Helper.MakeBigHump("user_group"));
            Assert.Equal("UserGroup", Helper.MakeBigHump("userGroup"));
            Assert.Equal("userGroup", Helper.MakeSmallHump("UserGroup"));
            Assert.Equal("userGroup", Helper.MakeSmallHump("user_group"));
            Assert.Equal("Categories", Helper.MakePlural("Category"));
            Assert.Equal("Days", Helper.MakePlural("Day"));
            Assert.Equal("Boxes", Helper.MakePlural("Box"));
            Assert.Equal("Addresses", Helper.MakePlural("Address"));
            // Only the last letter decides the plural, so a snake case name just gains "s".
            Assert.Equal("user_groups", Helper.MakePlural("user_group"));
            Assert.Equal("Category", Helper.MakeSingle("Categories"));
            Assert.Equal("Address", Helper.MakeSingle("Addresses"));
            // A name already singular comes back as it is.
            Assert.Equal("Address", Helper.MakeSingle("Address"));
            Assert.Equal("Box", Helper.MakeSingle("Boxes"));
            Assert.Equal("Post", Helper.MakeSingle("Posts"));
            // Tag is the owning module and Post the aim, yet the sorted join still gives PostTag.
            var relation = new RelationObject { moduleObject = new ModuleObject { name = "Tag" }, aimModuleObject = new ModuleObject { name = "Post" } };
            Assert.Equal("PostTag", Helper.SortRelationModuleName(relation));
        }

        [Fact]
        public void InsertedContentPilesUpAboveItsTagAndAMissingFileOrTagIsAnError()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var path = Path.Combine(folder, "api.php");
            File.WriteAllText(path, "<?php\n//<------ route api↑\n");
            // The backslash path reaches the same file on any system. The second insert lands
            // right above the tag, below "one".
            FileHelper.InsertContentToFile(folder + "\\api.php", Insert("one\n", "//<------ route api↑"));
            FileHelper.InsertContentToFile(path, Insert("two\n", "//<------ route api↑"));
            Assert.Equal("<?php\none\ntwo\n//<------ route api↑\n", File.ReadAllText(path));

            // Both failures are IOExceptions: a missing tag names the tag, and a missing file
            // names the file.
            var missingTag = Assert.Throws<IOException>(() => FileHelper.InsertContentToFile(path, Insert("x", "#<------ tags↑")));
            Assert.Contains("#<------ tags↑", missingTag.Message);
            var missingFile = Assert.Throws<IOException>(() => FileHelper.InsertContentToFile(folder + "\\none.php", Insert("x", "//")));
            Assert.Contains("none.php", missingFile.Message);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void RelationTypeSettingChoosesForeignKeyOrPivot()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            // Post belongs to UserGroup, and original is set as for a relation made on this side.
            var relation = new RelationObject
            {
                moduleObject = new ModuleObject { name = "Post" }, aimModuleObject = new ModuleObject { name = "UserGroup" },
                type = Relation.TypeEnum.BelongsTo, original = true
            };
            var moduleCollection = new ModuleCollection
            {
                moduleObject = relation.moduleObject, fieldObjects = new List<FieldObject>(), relationObjects = new List<RelationObject> { relation }
            };

            // With RealRelation, the foreign key user_group_id goes into fillable and the model
            // uses belongsTo without a Pivots folder. The test creates a UserGroup, and the
            // request validates the key with a check rule.
            var real = new Setting { moduleRelationType = Setting.ModuleRelationTypeEnum.RealRelation };
            Build.Laravel.Windows.Model.Build(moduleCollection, real, true, Path.Combine(folder, "real"));
            var model = File.ReadAllText(Path.Combine(folder, "real/app/Models/Post.php"));
            Assert.Contains("$fillable = ['user_group_id', ];", model);
            Assert.Contains("return $this->belongsTo(UserGroup::class);", model);
            Assert.False(Directory.Exists(Path.Combine(folder, "real/app/Models/Pivots")));
            Build.Laravel.Windows.Test.Build(moduleCollection, real, true, Path.Combine(folder, "real"));
            Assert.Contains("$userGroup = create(\\App\\Models\\UserGroup::class);", File.ReadAllText(Path.Combine(folder, "real/tests/Unit/PostTest.php")));
            Build.Laravel.Windows.Request.Build(moduleCollection, real, true, Path.Combine(folder, "real"));
            Assert.Contains("'user_group_id' => ['required', 'integer', new \\App\\Rules\\CheckUserGroupIdToUserGroup],",
                File.ReadAllText(Path.Combine(folder, "real/app/Http/Requests/Api/PostRequest.php")));

            // With AllForMiddle, there is no foreign key in fillable, and the model reaches
            // UserGroup through the pivot model PostUserGroup. That name is what
            // SortRelationModuleName gives for these two modules.
            var middle = new Setting { moduleRelationType = Setting.ModuleRelationTypeEnum.AllForMiddle };
            Build.Laravel.Windows.Model.Build(moduleCollection, middle, true, Path.Combine(folder, "middle"));
            model = File.ReadAllText(Path.Combine(folder, "middle/app/Models/Post.php"));
            Assert.DoesNotContain("user_group_id', ];", model);
            Assert.Contains("return $this->hasOneThrough(UserGroup::class, Pivots\\PostUserGroup::class,", model);
            Assert.Contains("class PostUserGroup extends Pivot", File.ReadAllText(Path.Combine(folder, "middle/app/Models/Pivots/PostUserGroup.php")));
            Build.Laravel.Windows.Test.Build(moduleCollection, middle, true, Path.Combine(folder, "middle"));
            Assert.Contains("$this->assertEquals($post->user_group->count(), 1);", File.ReadAllText(Path.Combine(folder, "middle/tests/Unit/PostTest.php")));
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Wraps one tag insertion in the list that InsertContentToFile takes.
        /// </summary>
        private static List<FileInsertContent> Insert(string content, string tag)
        {
            return new List<FileInsertContent> { new FileInsertContent { insertContent = content, tagString = tag } };
        }
    }
}
