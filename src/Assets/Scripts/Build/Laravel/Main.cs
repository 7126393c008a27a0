/*
 * Builds a Laravel project in two steps. Init, on the main thread, stores the project id and mode
 * and captures the message list of the open project panel. StartBuild, on the build thread, checks
 * the source folder, runs the generators for each module in turn, and marks the project, each
 * module and its original relations as built. Progress and errors are appended to the captured
 * list for the panel to show, so Init must run before StartBuild.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Models;
using PanelScripts;
using UnityEngine;

namespace Build.Laravel
{
    /// <summary>
    /// 生成 Laravel 项目文件：按模块依次调用各生成器
    /// </summary>
    public class Main
    {
        /// <summary>
        /// StartBuild's outcome: DirectoryError when the source path is empty or missing, OsError
        /// when a file or access error stops the build, and Success otherwise.
        /// </summary>
        public enum ResponseStatusEnum
        {
            Success,
            OsError,
            DirectoryError
        }

        private int _projectId;
        /// <summary>
        /// Passed to every generator; when it is set, OpenApi also runs for modules that were
        /// already built.
        /// </summary>
        private bool _fullBuild;
        private List<TextObject> _textObjects;

        /// <summary>
        /// 在主线程初始化，取得显示中的项目面板的消息列表
        /// </summary>
        public void Init(int projectId, bool fullBuild)
        {
            _projectId = projectId;
            _fullBuild = fullBuild;
            // Unity scene lookups belong on the main thread, which is why this happens here rather
            // than in StartBuild. If the project panel is not open, this line throws.
            _textObjects = GameObject.Find("Canvas").transform.Find("ProjectContentPanel(Clone)")
                .GetComponent<ProjectContentPanel>().textObjects;
        }

        /// <summary>
        /// 在生成线程执行生成
        /// </summary>
        public ResponseStatusEnum StartBuild()
        {
            var projectObject = Project.Find(_projectId);
            var projectSrc = projectObject.src;
            // The folder check runs before anything is written.
            if (string.IsNullOrEmpty(projectSrc) || !Directory.Exists(projectSrc))
            {
                AddText(TextObject.TypeEnum.Danger, "Directory not found: " + projectSrc);
                return ResponseStatusEnum.DirectoryError;
            }

            // Only IO and access exceptions are caught; any other exception reaches the caller.
            // Modules written before a failure stay on disk, and the project is not marked built.
            try
            {
                var setting = Setting.Get();
                foreach (var moduleObject in Project.GetModuleList(_projectId))
                {
                    BuildModule(moduleObject, setting, projectSrc);
                }
                // Reached only after every module has been built.
                projectObject.build = Project.BuildEnum.BuildOver;
                Project.Update(projectObject);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                AddText(TextObject.TypeEnum.Danger, e.Message);
                return ResponseStatusEnum.OsError;
            }

            AddText(TextObject.TypeEnum.Success, "Build complete");
            return ResponseStatusEnum.Success;
        }

        private void BuildModule(ModuleObject moduleObject, Setting setting, string projectSrc)
        {
            var moduleCollection = new ModuleCollection
            {
                moduleObject = moduleObject,
                fieldObjects = Module.GetFields(moduleObject.id),
                relationObjects = Module.GetRelations(moduleObject.id).FindAll(ro => ro.aimModuleId != 0)
            };
            AddText(TextObject.TypeEnum.Info, "Build " + moduleObject.name);

            // The generators run in a fixed order. Some receive only the module, others the whole
            // collection and the setting.
            Windows.Model.Build(moduleCollection, setting, _fullBuild, projectSrc);
            Windows.Migration.Build(moduleCollection, setting, _fullBuild, projectSrc);
            Windows.Observer.Build(moduleObject, _fullBuild, projectSrc);
            Windows.Policy.Build(moduleObject, _fullBuild, projectSrc);
            Windows.Request.Build(moduleCollection, setting, _fullBuild, projectSrc);
            Windows.Resource.Build(moduleCollection, _fullBuild, projectSrc);
            Windows.Route.Build(moduleObject, _fullBuild, projectSrc);
            Windows.Rule.Build(moduleObject, _fullBuild, projectSrc);
            Windows.Seeder.Build(moduleObject, _fullBuild, projectSrc);
            Windows.Test.Build(moduleCollection, setting, _fullBuild, projectSrc);
            // In an increment build, a module already marked BuildOver skips the OpenApi step.
            if (_fullBuild || moduleObject.build == Module.BuildEnum.UnBuild)
            {
                Windows.OpenApi.Build(moduleCollection, projectSrc);
            }

            // Reached only when every generator returned, so a module whose build threw keeps its
            // earlier build state.
            moduleObject.build = Module.BuildEnum.BuildOver;
            Module.Save(moduleObject);
            // Only relations flagged original are marked built and saved.
            moduleCollection.relationObjects.FindAll(ro => ro.original).ForEach(ro =>
            {
                ro.build = Relation.BuildEnum.BuildOver;
                Relation.Save(ro);
            });
        }

        private void AddText(TextObject.TypeEnum typeEnum, string text)
        {
            // Writes to the list captured in Init, which the panel shows by message type.
            _textObjects.Add(new TextObject { typeEnum = typeEnum, text = text });
        }
    }
}
