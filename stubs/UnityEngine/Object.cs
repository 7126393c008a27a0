// 此文件是 Unity 引擎的替身（stand-in）：只提供本项目脚本与宿主调用到的成员，不是 Unity 本身。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// 所有引擎对象的基类：名称、克隆与延迟销毁
    /// </summary>
    public class Object
    {
        private string _name;

        public string name
        {
            get { return this is Component component ? component.gameObject.name : _name; }
            // On a component this sets a private name that the getter never reads; in Unity it
            // renames the GameObject.
            set { _name = value; }
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        /// <summary>
        /// 深度克隆对象，名称加 (Clone)，公开字段按 Unity 序列化方式复制，指向原层级的引用改指克隆
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            // Only public fields are copied and no Awake is called; Unity also copies serialized
            // private fields and sends Awake to active clones.
            var map = new Dictionary<object, object>();
            var clone = CloneHierarchy(original, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyPublicFields(pair.Key, pair.Value, map);
                }
            }
            clone.transform.position = position;
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            else
            {
                PlayerLoop.roots.Add(clone);
            }
            return clone;
        }

        /// <summary>
        /// 延迟到本帧结束时销毁，如同 Unity
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Destroying a component removes its whole GameObject here; Unity's Destroy removes
            // only that component.
            PlayerLoop.destroyQueue.Add(obj as GameObject ?? ((Component) obj).gameObject);
        }

        private static GameObject CloneHierarchy(GameObject original, Dictionary<object, object> map)
        {
            var clone = new GameObject(original.name, false);
            clone.activeSelf = original.activeSelf;
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (var component in original.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                var newComponent = (Component) Activator.CreateInstance(component.GetType());
                clone.Attach(newComponent);
                map[component] = newComponent;
            }
            foreach (Transform child in original.transform)
            {
                CloneHierarchy(child.gameObject, map).transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        private static void CopyPublicFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var field in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var value = field.GetValue(from);
                // An array is not a generic type, so an array field stays shared between template
                // and copy; Unity gives the copy its own array.
                if (value is IList list && value.GetType().IsGenericType)
                {
                    var newList = (IList) Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(Mapped(item, map));
                    }
                    value = newList;
                }
                field.SetValue(to, Mapped(value, map));
            }
        }

        private static object Mapped(object value, Dictionary<object, object> map)
        {
            return value != null && map.TryGetValue(value, out var mapped) ? mapped : value;
        }
    }

    /// <summary>
    /// 场景中的对象：层级、激活状态与组件
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null ? PlayerLoop.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool root)
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
            if (root)
            {
                PlayerLoop.roots.Add(this);
            }
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            return component;
        }

        /// <summary>
        /// 按名称查找层级中激活的对象
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var root in PlayerLoop.roots.ToArray())
            {
                var found = FindActive(root, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindActive(GameObject gameObject, string name)
        {
            if (!gameObject.activeInHierarchy)
            {
                return null;
            }
            if (gameObject.name == name)
            {
                return gameObject;
            }
            foreach (Transform child in gameObject.transform)
            {
                var found = FindActive(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    /// <summary>
    /// 变换：父子层级与位置
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 position { get; set; }
        public Vector3 right { get; set; }

        /// <summary>
        /// worldPositionStays is ignored; Unity recomputes the local position when it is true.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            else
            {
                PlayerLoop.roots.Remove(gameObject);
            }
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else
            {
                PlayerLoop.roots.Add(gameObject);
            }
        }

        /// <summary>
        /// Matches only a direct child's exact name; Unity's Transform.Find also takes
        /// slash-separated paths.
        /// </summary>
        public Transform Find(string name)
        {
            return children.Find(t => t.gameObject.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
