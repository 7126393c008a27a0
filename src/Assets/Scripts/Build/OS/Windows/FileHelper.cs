/*
 * Writes generated files. Paths given with backslashes are turned into local paths. A file is
 * either created or overwritten whole, or text is inserted before marker tags in an existing file.
 * Reading and writing use UTF-8 without a byte-order mark.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Build.OS.Windows
{
    /// <summary>
    /// 插入内容：insertContent 写在 tagString 之前
    /// </summary>
    public class FileInsertContent
    {
        /// <summary>
        /// Placed immediately before the first occurrence of tagString, which stays in the file.
        /// </summary>
        public string insertContent;
        public string tagString;
    }

    /// <summary>
    /// 文件读写，生成器传入的 Windows 路径转为本系统的分隔符
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// With false, no BOM is written, so each file starts with its own first character, such as
        /// "&lt;?php".
        /// </summary>
        private static readonly Encoding _utf8 = new UTF8Encoding(false);

        /// <summary>
        /// 创建文件，已有则覆盖，缺少的目录一并创建
        /// </summary>
        public static void CreateNewFile(string path, string content)
        {
            path = LocalPath(path);
            // Creates any missing folders and does nothing for those that exist.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content, _utf8);
        }

        /// <summary>
        /// 在模板文件的各标记之前插入内容，新内容堆在标记上方
        /// </summary>
        public static void InsertContentToFile(string path, List<FileInsertContent> fileInsertContents)
        {
            path = LocalPath(path);
            if (!File.Exists(path))
            {
                throw new IOException("File not found: " + path);
            }
            var content = File.ReadAllText(path, _utf8);
            foreach (var fileInsertContent in fileInsertContents)
            {
                // Each insert lands right before the tag, so successive inserts stack in call
                // order: inserting "one" and then "two" gives "one two" above the tag.
                var index = content.IndexOf(fileInsertContent.tagString);
                if (index < 0)
                {
                    // Throwing here leaves the file untouched, even when earlier entries of the
                    // list were already applied in memory.
                    throw new IOException("Tag " + fileInsertContent.tagString + " not found in " + path);
                }
                content = content.Insert(index, fileInsertContent.insertContent);
            }
            File.WriteAllText(path, content, _utf8);
        }

        private static string LocalPath(string path)
        {
            // Only backslashes are converted; forward slashes pass as they are.
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
