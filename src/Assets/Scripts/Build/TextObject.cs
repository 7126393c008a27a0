/*
 * A build message with its display type, which the build adds and the project panel shows.
 */
namespace Build
{
    /// <summary>
    /// 一条生成消息，由项目面板按类型显示
    /// </summary>
    [System.Serializable]
    public class TextObject
    {
        public enum TypeEnum
        {
            Info,
            Warm,
            Success,
            Danger
        }

        public TypeEnum typeEnum;
        public string text;
    }
}
