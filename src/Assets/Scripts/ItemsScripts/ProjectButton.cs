/*
 * Entry in the project list. SetValue shows the project's name and keeps its ProjectObject, and a
 * click switches the cut panel to the project content panel and passes it that project.
 */
using Models;
using PanelScripts;
using UnityEngine;
using UnityEngine.UI;

namespace ItemsScripts
{
    /// <summary>
    /// 项目列表里的单个项目按钮交互
    /// </summary>
    public class ProjectButton: BasicItem
    {
        public ProjectObject projectObject;
        public GameObject text;
        public GameObject projectContentGameObject;

        public void Start()
        {
            InitItem();
        }
        
        /// <summary>
        /// 设置点击的项目数据
        /// </summary>
        /// <param name="initProjectObject"></param>
        public void SetValue(ProjectObject initProjectObject)
        {
            text.GetComponent<Text>().text = initProjectObject.name;
            projectObject = initProjectObject;
        }
        
        /// <summary>
        /// 按钮点击时，传递切入面板脚本，并且传递此次点击的项目数据
        /// </summary>
        public void OnButtonClick()
        {
            // Cut returns the panel object it switches to, and that object's ProjectContentPanel
            // receives the data; cutPanelScript comes from Start through InitItem.
            cutPanelScript
                .Cut(projectContentGameObject)
                .GetComponent<ProjectContentPanel>()
                .SetData(projectObject);
        }
    }
}
