/*
 * Test harness. Each Session makes its own temp folder, starts the Host on a data subfolder, and
 * feeds it text commands, keeping the last printed screen. Standard error is captured, and Dispose
 * deletes the folder and fails the test if anything was written there. Tests in this assembly run
 * one at a time, because Console.SetError swaps a writer shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HammerDesktop.Tests
{
    /// <summary>
    /// 一次测试会话：临时数据目录中启动宿主，逐条执行命令
    /// </summary>
    public class Session : IDisposable
    {
        /// <summary>
        /// Scene paths of the panels, used as command targets.
        /// </summary>
        public const string Menu = "Canvas/MenuPanel(Clone)";
        public const string ProjectList = "Canvas/ProjectListPanel(Clone)";
        public const string Setting = "Canvas/SettingPanel(Clone)";
        public const string Project = "Canvas/ProjectContentPanel(Clone)";
        public const string Module = "Canvas/ModuleContentPanel(Clone)";
        /// <summary>
        /// The level boxes inside the project panel's module link box, each holding module buttons.
        /// </summary>
        public const string LevelBox = Project + "/ModuleLinkBoxContainer/ModuleLinkBox(Clone)/ModuleLevelBox(Clone)";

        /// <summary>
        /// The GUID keeps sessions from ever sharing a folder.
        /// </summary>
        public readonly string folder = Path.Combine(Path.GetTempPath(), "hammer-" + Guid.NewGuid().ToString("N"));
        public string screen;
        private Host _host;
        private readonly StringWriter _log = new StringWriter();

        public Session()
        {
            // Captured before the first Start, so errors during startup are caught too.
            Console.SetError(_log);
            Restart();
        }

        public string dataPath
        {
            get { return Path.Combine(folder, "data"); }
        }

        public void Restart()
        {
            // Keeps the data folder, so a restart shows only what was saved.
            _host = new Host(dataPath);
            screen = _host.Start();
        }

        /// <summary>
        /// 如同用户，逐条执行命令；每条都须顺利执行，返回最后的屏幕
        /// </summary>
        public string Run(params string[] lines)
        {
            foreach (var line in lines)
            {
                // A command that returns anything other than "" fails the test at that command.
                Assert.Equal("", _host.Run(line));
            }
            screen = _host.Run("show");
            return screen;
        }

        /// <summary>
        /// 运行帧直到屏幕出现指定内容
        /// </summary>
        public string WaitFor(string text)
        {
            var stopwatch = Stopwatch.StartNew();
            // Each pass runs "wait 0.1" and reprints the screen. The empty loop ends when the text
            // appears or after 30 seconds, and the assert then reports the missing text.
            while (!Run("wait 0.1").Contains(text) && stopwatch.Elapsed.TotalSeconds < 30)
            {
            }
            Assert.Contains(text, screen);
            return screen;
        }

        /// <summary>
        /// 带有各标记文件的 Laravel 目录
        /// </summary>
        public string MakeLaravel()
        {
            var laravel = Path.Combine(folder, "laravel");
            // Marker lines the generators insert before; the API doc holds four.
            var files = new Dictionary<string, string>
            {
                { "routes/api.php", "<?php\n//<------ route api↑\n" },
                { "database/seeders/DatabaseSeeder.php", "<?php\n//<------ databaseSeeder↑\n" },
                { "app/Providers/ObserverProvider.php", "<?php\n//<------ observer↑\n" },
                { "docs/project_api.yaml", "#<------ tags↑\n#<------ paths↑\n#<------ parameters↑\n#<------ definitions↑\n" },
            };
            foreach (var file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(laravel, file.Key)));
                File.WriteAllText(Path.Combine(laravel, file.Key), file.Value);
            }
            return laravel;
        }

        public static int Count(string text, string part)
        {
            // Splitting yields one more piece than there are matches: "xAyAz" split on "A" gives 3
            // pieces, so 2.
            return text.Split(part).Length - 1;
        }

        /// <summary>
        /// 帧中记录的异常也算失败
        /// </summary>
        public void Dispose()
        {
            // The folder is deleted before the log check, so it is removed even when the check
            // fails.
            Directory.Delete(folder, true);
            Assert.Equal("", _log.ToString());
        }
    }
}
