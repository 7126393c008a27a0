/*
 * Builds in code the objects and field wiring the scripts expect from the scene and prefabs.
 * InitDatabase, Canvas and CutPanelScript become active roots. Every template hangs under the
 * Prefabs root, which is deactivated before its children are added, so no template behaviour is
 * started or updated and Host path lookups cannot reach them. Instantiate of a template remaps
 * only references inside the copied hierarchy, so a field that points at another template still
 * points at that template in the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bootstraps;
using ItemsScripts;
using Models;
using PanelScripts;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// 在代码中搭建 Unity 会从场景与预制体加载的对象，如同检视器里的连线
    /// </summary>
    public static class Scene
    {
        public static void Build()
        {
            // Roots are collected in creation order, so InitDatabase's Start runs before
            // CutPanel's in the first frame.
            new GameObject("InitDatabase").AddComponent<InitDatabase>();
            // Host.Screen prints only what lies under Canvas.
            new GameObject("Canvas");
            var cutPanel = new GameObject("CutPanelScript").AddComponent<CutPanel>();
            var prefabs = new GameObject("Prefabs");
            // Everything added below is inactive in hierarchy; a copy takes activeSelf from its
            // template, so copies start active unless the template object itself was hidden.
            prefabs.SetActive(false);

            var moduleField = Add<ModuleField>(prefabs, "ModuleField");
            moduleField.descriptionGameObject = Add<InputField>(moduleField.gameObject, "Description").gameObject;
            moduleField.nameGameObject = Add<InputField>(moduleField.gameObject, "Name").gameObject;
            moduleField.typeGameObject = AddDropdown(moduleField.gameObject, "Type", typeof(Field.TypeEnum));

            var moduleRelation = Add<ModuleRelation>(prefabs, "ModuleRelation");
            moduleRelation.relationTypeGameObject = AddDropdown(moduleRelation.gameObject, "Type", typeof(Relation.TypeEnum));
            // Left without options; the Dropdown setter ignores value while the list is empty, so
            // it stays 0 until options are filled.
            moduleRelation.moduleListGameObject = Add<Dropdown>(moduleRelation.gameObject, "Module").gameObject;

            var moduleContentPanel = Add<ModuleContentPanel>(prefabs, "ModuleContentPanel");
            moduleContentPanel.nameInput = Add<InputField>(moduleContentPanel.gameObject, "Name").gameObject;
            moduleContentPanel.descriptionInput = Add<InputField>(moduleContentPanel.gameObject, "Description").gameObject;
            moduleContentPanel.moduleRelationsBox = Child(moduleContentPanel.gameObject, "ModuleRelationsBox");
            moduleContentPanel.moduleFieldBox = Child(moduleContentPanel.gameObject, "ModuleFieldBox");
            moduleContentPanel.moduleRelation = moduleRelation.gameObject;
            moduleContentPanel.moduleField = moduleField.gameObject;

            var moduleButton = Add<ModuleButton>(prefabs, "ModuleButton");
            moduleButton.nameText = Add<Text>(moduleButton.gameObject, "Text").gameObject;
            var moduleLevelBox = Add<ModuleLevelBox>(prefabs, "ModuleLevelBox").gameObject;
            var moduleLinkBox = Add<ModuleLinkBox>(prefabs, "ModuleLinkBox");
            moduleLinkBox.moduleLevelBox = moduleLevelBox;
            moduleLinkBox.moduleButton = moduleButton.gameObject;
            // A generic list field is rebuilt for each copy, so copies of ModuleLinkBox do not
            // share this list.
            moduleLinkBox.moduleLevelBoxGameObjects = new List<GameObject>();

            var projectContentPanel = Add<ProjectContentPanel>(prefabs, "ProjectContentPanel");
            var projectContent = projectContentPanel.gameObject;
            projectContentPanel.nameGameObject = Add<InputField>(projectContent, "Name").gameObject;
            projectContentPanel.buildDropdown = AddDropdown(projectContent, "Build", typeof(ProjectContentPanel.BuildEnum));
            projectContentPanel.moduleLinkBoxContainer = Child(projectContent, "ModuleLinkBoxContainer");
            projectContentPanel.moduleLinkBox = moduleLinkBox.gameObject;
            projectContentPanel.moduleLevelBox = moduleLevelBox;
            projectContentPanel.lineGameObject = Child(prefabs, "Line");
            projectContentPanel.srcInputPanel = Child(projectContent, "SrcInputPanel");
            // SrcInputPanel, BuildMessagePanel and CompleteButton start hidden, and copies keep
            // that, so frames, Screen and FindPath skip them until SetActive(true).
            projectContentPanel.srcInputPanel.SetActive(false);
            projectContentPanel.srcInputGameObject = Add<InputField>(projectContentPanel.srcInputPanel, "Src").gameObject;
            projectContentPanel.buildMessagePanel = Child(projectContent, "BuildMessagePanel");
            projectContentPanel.buildMessagePanel.SetActive(false);
            projectContentPanel.buildMessageBox = Child(projectContentPanel.buildMessagePanel, "BuildMessageBox");
            projectContentPanel.buildMessageVertical = Add<Scrollbar>(projectContentPanel.buildMessagePanel, "Scrollbar").gameObject;
            projectContentPanel.completeButtonGameObject = Child(projectContentPanel.buildMessagePanel, "CompleteButton");
            projectContentPanel.completeButtonGameObject.SetActive(false);
            // These text templates sit under Prefabs, outside ProjectContentPanel, so a copied
            // panel still refers to these same objects.
            projectContentPanel.infoTextGameObject = Add<Text>(prefabs, "InfoText").gameObject;
            projectContentPanel.warmTextGameObject = Add<Text>(prefabs, "WarmText").gameObject;
            projectContentPanel.successTextGameObject = Add<Text>(prefabs, "SuccessText").gameObject;
            projectContentPanel.dangerTextGameObject = Add<Text>(prefabs, "DangerText").gameObject;

            var projectButton = Add<ProjectButton>(prefabs, "ProjectButton");
            projectButton.text = Add<Text>(projectButton.gameObject, "Text").gameObject;
            // Points at the ProjectContentPanel template, outside the ProjectButton hierarchy, so
            // a copied button keeps this same reference.
            projectButton.projectContentGameObject = projectContent;

            var projectListPanel = Add<ProjectListPanel>(prefabs, "ProjectListPanel");
            projectListPanel.projectBoxGameObject = Child(projectListPanel.gameObject, "ProjectBox");
            projectListPanel.projectButtonGameObject = projectButton.gameObject;

            var defaultField = Add<DefaultField>(prefabs, "DefaultField");
            defaultField.descriptionGameObject = Add<InputField>(defaultField.gameObject, "Description").gameObject;
            defaultField.nameGameObject = Add<InputField>(defaultField.gameObject, "Name").gameObject;
            defaultField.typeGameObject = AddDropdown(defaultField.gameObject, "Type", typeof(Field.TypeEnum));

            var settingPanel = Add<SettingPanel>(prefabs, "SettingPanel");
            settingPanel.authorNameGameObject = Add<InputField>(settingPanel.gameObject, "AuthorName").gameObject;
            settingPanel.programLanguageGameObject = AddDropdown(settingPanel.gameObject, "ProgramLanguage", typeof(Setting.ProgramLanguageEnum));
            settingPanel.moduleRelationTypeGameObject = AddDropdown(settingPanel.gameObject, "ModuleRelationType", typeof(Setting.ModuleRelationTypeEnum));
            settingPanel.defaultFieldBox = Child(settingPanel.gameObject, "DefaultFieldBox");
            settingPanel.moduleFieldBoxGameObject = defaultField.gameObject;
            settingPanel.defaultFieldList = new List<GameObject>();

            // MenuPanel gets no wiring of its own; CutPanel holds the panel templates.
            cutPanel.menuPanel = Add<MenuPanel>(prefabs, "MenuPanel").gameObject;
            cutPanel.projectListPanel = projectListPanel.gameObject;
            cutPanel.settingPanel = settingPanel.gameObject;
            cutPanel.projectContentPanel = projectContent;
            cutPanel.moduleContentPanel = moduleContentPanel.gameObject;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            // The constructor registers a root; SetParent then removes it from the roots and
            // appends it to the parent's children, so sibling order is creation order.
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent.transform, false);
            return gameObject;
        }

        private static T Add<T>(GameObject parent, string name) where T : Component, new()
        {
            // The component goes on the new child, added after it is parented.
            return Child(parent, name).AddComponent<T>();
        }

        /// <summary>
        /// 下拉框，选项为枚举的名称
        /// </summary>
        private static GameObject AddDropdown(GameObject parent, string name, Type enumType)
        {
            // Options follow Enum.GetNames, ordered by underlying value, so with default numbering
            // the index equals the enum value: for {A, B, C}, index 1 shows B.
            var dropdown = Add<Dropdown>(parent, name);
            dropdown.options = Enum.GetNames(enumType).Select(n => new Dropdown.OptionData { text = n }).ToList();
            return dropdown.gameObject;
        }
    }
}
