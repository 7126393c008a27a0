/*
 * End-to-end tests drive the app as a user would, through a Session. Each command clicks a handler
 * on, types into, or picks an option of an object named by its scene path. The returned screen is
 * the scene tree, printed as indented names with their values. Each test starts from its own empty
 * data folder, and Restart launches a new host on that same data to check what was saved. Build
 * tests run the real generators against a folder that holds only marker files, and poll the screen
 * until the background build ends.
 */
using System.IO;
using Xunit;
using static HammerDesktop.Tests.Session;

namespace HammerDesktop.Tests
{
    /// <summary>
    /// 每项工作一个测试，经由宿主搭建的场景与命令
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// A first start on an empty folder creates the database file and seeds the settings:
        /// Laravel, AllForMiddle, and five default fields in this order.
        /// </summary>
        [Fact]
        public void StartMakesTheDatabaseOnceAndShowsTheMenu()
        {
            using var session = new Session();
            Assert.Equal("Canvas\n  MenuPanel(Clone)\n", session.screen);
            Assert.True(File.Exists(Path.Combine(session.dataPath, "quaviro-coder.db")));
            var setting = Models.Setting.Get();
            Assert.Equal(Models.Setting.ProgramLanguageEnum.Laravel, setting.programLanguage);
            Assert.Equal(Models.Setting.ModuleRelationTypeEnum.AllForMiddle, setting.moduleRelationType);
            Assert.Equal(new[] { "id", "status", "admin_remark", "timestamps", "deleted_at" },
                System.Array.ConvertAll(setting.defaultFields, f => f.name));

            // Making one project and restarting on the same data must leave exactly one project
            // row and still one settings row, so a second start does not seed again.
            session.Run($"click {Menu} OnProjectListClick", $"click {ProjectList} OnNewProjectClick");
            session.Restart();
            var sqLiteHelp = new SqLiteHelp();
            Assert.Single(Models.Project.GetListFromSqLiteDataReader(sqLiteHelp.ReadFullTable("projects")));
            var settingRows = 0;
            // Rows are counted by reading until Read returns false; the connection is closed
            // before the assert.
            for (var reader = sqLiteHelp.ReadFullTable("settings"); reader.Read();)
            {
                settingRows++;
            }
            sqLiteHelp.CloseSqlConnection();
            Assert.Equal(1, settingRows);
        }

        [Fact]
        public void MenuOpensTheProjectListAndTheSettings()
        {
            using var session = new Session();
            // A fresh data folder has no projects, so the list shows only its empty ProjectBox.
            Assert.Equal("Canvas\n  ProjectListPanel(Clone)\n    ProjectBox\n", session.Run($"click {Menu} OnProjectListClick"));
            session.Run($"click {ProjectList} OnExitClick");
            // Only the start of the settings screen is checked here; its values are checked in the
            // next test.
            Assert.StartsWith("Canvas\n  SettingPanel(Clone)\n", session.Run($"click {Menu} OnSettingClick"));
        }

        [Fact]
        public void SettingsAreSavedAndShownAgainAfterARestart()
        {
            using var session = new Session();
            var screen = session.Run($"click {Menu} OnSettingClick");
            // Text inputs print quoted values, and dropdowns print their selected option in angle
            // brackets.
            Assert.Contains("AuthorName: \"please edit at ggt setting\"\n    ProgramLanguage: <Laravel>\n    ModuleRelationType: <AllForMiddle>", screen);
            Assert.Equal(5, Count(screen, "DefaultField(Clone)"));

            // A "#n" suffix picks the nth child with that name. The five default fields are #1 to
            // #5, so the field added by OnCreateFieldClick is #6, #2 is status, #3 is admin_remark
            // and #5 is deleted_at.
            var field = Setting + "/DefaultFieldBox/DefaultField(Clone)";
            // Pick indexes start at 0. Option 1 of ProgramLanguage is Gorm, option 1 of
            // ModuleRelationType is RealRelation, and option 2 of a field type is String, as the
            // asserts after the restart show.
            session.Run(
                $"type {Setting}/AuthorName coder", $"click {Setting} OnAuthorNameGameObjectChange",
                $"pick {Setting}/ProgramLanguage 1", $"click {Setting} OnProgramLanguageGameObjectChange",
                $"pick {Setting}/ModuleRelationType 1", $"click {Setting} OnModuleRelationTypeGameObjectChange",
                $"click {Setting} OnCreateFieldClick",
                $"type {field}#6/Name sort", $"click {field}#6 OnNameChange",
                $"type {field}#2/Description state", $"click {field}#2 OnDescriptionChange",
                $"pick {field}#3/Type 2", $"click {field}#3 OnTypeChange",
                $"click {field}#5 OnDeleteClick");
            Assert.Equal("Canvas\n  MenuPanel(Clone)\n", session.Run($"click {Setting} OnExitClick"));

            // Every edit must come back from the database after the restart, and the deleted
            // deleted_at field must stay gone.
            session.Restart();
            screen = session.Run($"click {Menu} OnSettingClick");
            Assert.Contains("AuthorName: \"coder\"\n    ProgramLanguage: <Gorm>\n    ModuleRelationType: <RealRelation>", screen);
            Assert.Contains("Description: \"state\"\n        Name: \"status\"", screen);
            Assert.Contains("Name: \"admin_remark\"\n        Type: <String>", screen);
            Assert.Contains("Name: \"sort\"", screen);
            Assert.DoesNotContain("deleted_at", screen);
        }

        [Fact]
        public void ProjectListMakesAndOpensProjects()
        {
            using var session = new Session();
            session.Run($"click {Menu} OnProjectListClick");
            // A new project opens straight away under the default name "new-project".
            Assert.Contains("Name: \"new-project\"", session.Run($"click {ProjectList} OnNewProjectClick"));
            var screen = session.Run($"click {Project} OnExitClick");
            // After leaving the project, its button appears in the list, and clicking it reopens
            // the same project.
            Assert.Contains("ProjectButton(Clone)\n        Text: \"new-project\"", screen);
            Assert.StartsWith("Canvas\n  ProjectContentPanel(Clone)\n    Name: \"new-project\"",
                session.Run($"click {ProjectList}/ProjectBox/ProjectButton(Clone) OnButtonClick"));
            session.Run($"click {Project} OnExitClick");
            Assert.Equal("Canvas\n  MenuPanel(Clone)\n", session.Run($"click {ProjectList} OnExitClick"));
        }

        [Fact]
        public void ProjectIsRenamedGainsModulesAndIsDeletedAfterAsking()
        {
            using var session = new Session();
            session.Run($"click {Menu} OnProjectListClick", $"click {ProjectList} OnNewProjectClick",
                $"type {Project}/Name blog", $"click {Project} OnNameChanged");
            // A new module opens its own panel; its name field reads "NewModule", while its button
            // in the project reads "New Module".
            Assert.Contains("Name: \"NewModule\"", session.Run($"click {Project} OnCreateModuleClick"));
            Assert.Contains("ModuleButton(Clone)\n            Text: \"New Module\"", session.Run($"click {Module} OnExitClick"));
            Assert.StartsWith("Canvas\n  ModuleContentPanel(Clone)", session.Run($"click {LevelBox}/ModuleButton(Clone) OnButtonClick"));
            session.Run($"click {Module} OnExitClick");

            // Delete first asks for confirmation. The dialog prints after the scene as a bracketed
            // label and buttons, and press answers it.
            Assert.EndsWith("[label: Delete blog ?]\n[button: No]\n[button: Yes]\n", session.Run($"click {Project} OnDeleteClick"));
            // No closes the dialog and keeps the project, whose button stays in the list.
            var screen = session.Run("press No");
            Assert.StartsWith("Canvas\n  ProjectContentPanel(Clone)", screen);
            Assert.DoesNotContain("[label", screen);
            Assert.Contains("Text: \"blog\"", session.Run($"click {Project} OnExitClick"));

            session.Run($"click {ProjectList}/ProjectBox/ProjectButton(Clone) OnButtonClick", $"click {Project} OnDeleteClick");
            // Yes deletes the project and returns to the now empty list.
            Assert.Equal("Canvas\n  ProjectListPanel(Clone)\n    ProjectBox\n", session.Run("press Yes"));
        }

        [Fact]
        public void ModuleFieldsAndRelationsAreEditedAndTheModuleDeleted()
        {
            using var session = new Session();
            var field = Module + "/ModuleFieldBox/ModuleField(Clone)";
            var relation = Module + "/ModuleRelationsBox/ModuleRelation(Clone)";
            // Makes two modules. The second is named blog_posts and gains a titleText string field
            // as #6. It loses default field #2, status. It gets a relation of type option 0 to
            // module option 1. A second relation is then added and deleted.
            session.Run($"click {Menu} OnProjectListClick", $"click {ProjectList} OnNewProjectClick",
                $"click {Project} OnCreateModuleClick", $"click {Module} OnExitClick", $"click {Project} OnCreateModuleClick",
                $"type {Module}/Name blog_posts", $"type {Module}/Description 文章", $"click {Module} OnChange",
                $"click {Module} OnNewFieldClick",
                $"type {field}#6/Name titleText", $"type {field}#6/Description 标题", $"pick {field}#6/Type 2", $"click {field}#6 OnChange",
                $"click {field}#2 OnDeleteClick",
                $"click {Module} OnNewRelationClick", $"pick {relation}/Module 1", $"pick {relation}/Type 0", $"click {relation} OnChange",
                $"click {Module} OnNewRelationClick", $"click {relation}#2 OnDeleteClick");

            var screen = session.Run($"click {Module} OnExitClick");
            // The module button shows the description, and a Line(Clone) appears once the modules
            // are related.
            Assert.Contains("ModuleLevelBox(Clone)\n          ModuleButton(Clone)\n            Text: \"文章\"", screen);
            Assert.Contains("      Line(Clone)\n", screen);
            screen = session.Run($"click {LevelBox}#2/ModuleButton(Clone) OnButtonClick");
            // Names are normalised on save: blog_posts shows as BlogPost and titleText as
            // title_text. Type option 0 is BelongsTo, and module option 1 is the first module,
            // NewModule.
            Assert.Contains("Name: \"BlogPost\"\n    Description: \"文章\"", screen);
            Assert.Contains("Type: <BelongsTo>\n        Module: <NewModule>", screen);
            Assert.Equal(1, Count(screen, "ModuleRelation(Clone)"));
            Assert.Contains("Description: \"标题\"\n        Name: \"title_text\"\n        Type: <String>", screen);
            Assert.DoesNotContain("status", screen);

            session.Run($"click {Module} OnExitClick");
            screen = session.Run($"click {LevelBox}#1/ModuleButton(Clone) OnButtonClick");
            // The first module shows the reverse HasMany relation to BlogPost, although it was
            // never added there.
            Assert.Contains("Type: <HasMany>\n        Module: <BlogPost>", screen);
            session.Run($"click {Module} OnDeleteClick");
            screen = session.Run("press Yes");
            // Deleting BlogPost removes its button, the Line, and the reverse relation left on
            // NewModule.
            Assert.Equal(1, Count(screen, "ModuleButton(Clone)"));
            Assert.DoesNotContain("Line(Clone)", screen);
            Assert.DoesNotContain("ModuleRelation(Clone)", session.Run($"click {LevelBox}/ModuleButton(Clone) OnButtonClick"));
        }

        [Fact]
        public void FullBuildWritesEveryModuleAndIncrementBuildOnlyNewOnes()
        {
            using var session = new Session();
            // The target folder holds only the files that receive inserted content, each with its
            // marker lines.
            var laravel = session.MakeLaravel();
            var relation = Module + "/ModuleRelationsBox/ModuleRelation(Clone)";
            // Makes two modules: posts, stored as Post, and Tag with a BelongsTo relation to Post.
            session.Run($"click {Menu} OnProjectListClick", $"click {ProjectList} OnNewProjectClick",
                $"click {Project} OnCreateModuleClick", $"type {Module}/Name posts", $"click {Module} OnChange", $"click {Module} OnExitClick",
                $"click {Project} OnCreateModuleClick", $"type {Module}/Name Tag", $"click {Module} OnChange", $"click {Module} OnNewRelationClick",
                $"pick {relation}/Module 1", $"pick {relation}/Type 0", $"click {relation} OnChange", $"click {Module} OnExitClick");
            Assert.Contains("Build: <FullBuild>", session.screen);
            // Build first asks for the source folder, which starts empty.
            Assert.Contains("SrcInputPanel\n      Src: \"\"", session.Run($"click {Project} OnBuildClick"));
            session.Run($"type {Project}/SrcInputPanel/Src {laravel}", $"click {Project} OnSrcChanged", $"click {Project} OnFullBuildClick");
            // The build runs on another thread, so the test waits for the CompleteButton that ends
            // it. One Info message per module is expected.
            var screen = session.WaitFor("CompleteButton");
            Assert.Contains("InfoText(Clone): \"Build Post\"", screen);
            Assert.Contains("SuccessText(Clone)", screen);

            // Models are named in the singular (Post.php) and seeders in the plural (PostsSeeder).
            // The migration name has a changing prefix, hence the file pattern.
            Assert.Contains("class Post extends Model", File.ReadAllText(Path.Combine(laravel, "app/Models/Post.php")));
            Assert.Contains("class PostsSeeder extends Seeder", File.ReadAllText(Path.Combine(laravel, "database/seeders/PostsSeeder.php")));
            Assert.True(File.Exists(Path.Combine(laravel, "tests/Unit/PostTest.php")));
            Assert.Single(Directory.GetFiles(Path.Combine(laravel, "database/migrations"), "*_create_posts_table.php"));
            var routes = File.ReadAllText(Path.Combine(laravel, "routes/api.php"));
            // Each route is inserted above its marker, which stays last.
            Assert.Matches("Route::resource\\('tags', .*TagsController::class\\).*\\s*//<------ route api↑", routes);
            var doc = File.ReadAllText(Path.Combine(laravel, "docs/project_api.yaml"));
            Assert.Contains("  - name: Post", doc);
            Assert.Matches("/post/\\{id\\}:\\s+parameters:\\s+- name: id\\s+in: path", doc);
            Assert.Matches("tags:\\s+type: array\\s+items:\\s+\\$ref: \"#/definitions/Tag\"", doc);
            // No marker may end up glued to inserted text; each must follow whitespace or open the
            // file.
            Assert.DoesNotMatch("\\S#<------", doc);

            // Completing switches the project to increment builds and closes the message panel.
            screen = session.Run($"click {Project} OnCompleteClick");
            Assert.Contains("Build: <IncrementBuild>", screen);
            Assert.DoesNotContain("BuildMessagePanel", screen);

            // Post.php is overwritten by hand before an increment build that adds a Comment
            // module.
            File.WriteAllText(Path.Combine(laravel, "app/Models/Post.php"), "edited");
            session.Run($"click {Project} OnCreateModuleClick", $"type {Module}/Name Comment", $"click {Module} OnChange",
                $"click {Module} OnExitClick", $"click {Project} OnBuildClick");
            session.WaitFor("CompleteButton");
            // The increment build leaves the edited model alone while writing the new module's
            // files.
            Assert.Equal("edited", File.ReadAllText(Path.Combine(laravel, "app/Models/Post.php")));
            // Comment has no relations, so its with list is empty.
            Assert.Contains("->with([])->", File.ReadAllText(Path.Combine(laravel, "app/Models/Comment.php")));
            // The pivot migration for Post and Tag exists exactly once after both builds.
            Assert.Single(Directory.GetFiles(Path.Combine(laravel, "database/migrations"), "*_create_post_tag_table.php"));
            routes = File.ReadAllText(Path.Combine(laravel, "routes/api.php"));
            // Routes of modules built before are not inserted again, and the new module's route is
            // added once.
            Assert.Equal(1, Count(routes, "Route::resource('posts'"));
            Assert.Equal(1, Count(routes, "Route::resource('comments'"));
        }

        [Fact]
        public void BuildReportsAMissingFolderOrTagAndCancelClosesTheInput()
        {
            using var session = new Session();
            session.Run($"click {Menu} OnProjectListClick", $"click {ProjectList} OnNewProjectClick",
                $"click {Project} OnCreateModuleClick", $"click {Module} OnExitClick", $"click {Project} OnBuildClick");
            // Cancelling closes the folder input without building.
            Assert.DoesNotContain("SrcInputPanel", session.Run($"click {Project} OnFullCancelClick"));
            session.Run($"click {Project} OnBuildClick",
                $"type {Project}/SrcInputPanel/Src {session.folder}/none", $"click {Project} OnSrcChanged", $"click {Project} OnFullBuildClick");
            // A missing folder fails the directory check: the input stays open, the error shows,
            // and no CompleteButton appears.
            var screen = session.WaitFor("SrcInputPanel");
            Assert.Contains($"DangerText(Clone): \"Directory not found: {session.folder}/none\"", screen);
            Assert.DoesNotContain("CompleteButton", screen);

            // An existing empty folder passes that check. The first insert into a missing file
            // then throws, so the build ends with a File not found error and no success message.
            Directory.CreateDirectory(Path.Combine(session.folder, "empty"));
            session.Run($"type {Project}/SrcInputPanel/Src {session.folder}/empty", $"click {Project} OnSrcChanged", $"click {Project} OnFullBuildClick");
            screen = session.WaitFor("CompleteButton");
            Assert.Contains("DangerText(Clone): \"File not found: ", screen);
            Assert.DoesNotContain("SuccessText", screen);
        }
    }
}
