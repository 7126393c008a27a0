// 此文件是 Unity 引擎的替身（stand-in）：只提供本项目脚本与宿主调用到的成员，不是 Unity 本身。
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// 帧循环：对层级中激活的脚本依次调用 Start（首次 Update 之前一次，Start 中新建的对象同帧开始）、Update、OnGUI，最后执行延迟的销毁
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();

        /// <summary>
        /// 清空场景，回到空白状态
        /// </summary>
        public static void Clear()
        {
            roots.Clear();
            destroyQueue.Clear();
            GUI.drawn.Clear();
            GUI.pressed = null;
        }

        /// <summary>
        /// No Awake, OnEnable or LateUpdate is sent here; Unity calls Awake and OnEnable before
        /// Start.
        /// </summary>
        public static void RunFrame()
        {
            List<MonoBehaviour> starting;
            while ((starting = ActiveBehaviours().FindAll(b => !b.started)).Count > 0)
            {
                foreach (var behaviour in starting)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (var behaviour in ActiveBehaviours())
            {
                if (behaviour.started)
                {
                    Call(behaviour, "Update");
                }
            }
            GUI.drawn.Clear();
            // OnGUI runs once per frame here; Unity calls it several times per frame, once per GUI
            // event.
            foreach (var behaviour in ActiveBehaviours())
            {
                if (behaviour.started)
                {
                    Call(behaviour, "OnGUI");
                }
            }
            GUI.pressed = null;
            // Destroyed objects are only detached from the hierarchy; no OnDestroy is sent, unlike
            // Unity.
            foreach (var gameObject in destroyQueue.ToArray())
            {
                gameObject.transform.SetParent(null, false);
                roots.Remove(gameObject);
            }
            destroyQueue.Clear();
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            var behaviours = new List<MonoBehaviour>();
            foreach (var root in roots.ToArray())
            {
                Collect(root, behaviours);
            }
            return behaviours;
        }

        private static void Collect(GameObject gameObject, List<MonoBehaviour> behaviours)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var component in gameObject.components)
            {
                if (component is MonoBehaviour behaviour)
                {
                    behaviours.Add(behaviour);
                }
            }
            foreach (Transform child in gameObject.transform)
            {
                Collect(child.gameObject, behaviours);
            }
        }

        /// <summary>
        /// 如同 Unity 按名称调用消息方法，私有的也调用；异常只记录，不中断本帧
        /// </summary>
        private static void Call(MonoBehaviour behaviour, string methodName)
        {
            if (!behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            var method = behaviour.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }
}
