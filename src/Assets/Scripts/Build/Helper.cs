/*
 * Converts names between snake case, upper camel case and lower camel case, and between singular
 * and plural, for use in generated code. It also makes random sample values. MakeSmallHump works
 * by lowercasing the first letter of MakeBigHump's result. SortRelationModuleName orders two
 * module names so that both sides of a relation get the same joined name. The three random helpers
 * share one Random instance.
 */
using System;
using System.Text;
using Models;

namespace Build
{
    /// <summary>
    /// 生成代码用的命名转换与示例数据
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// One instance shared by RandomNumber, RandomString and RandomDate.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// 转为蛇形命名：UserGroup、userGroup -> user_group
        /// </summary>
        public static string MakeSnakelike(string name)
        {
            var builder = new StringBuilder();
            for (var i = 0; i < name.Length; i++)
            {
                // An underscore goes only before an uppercase letter that is not first and does
                // not already follow an underscore. For example, "UserGroup" gives "user_group",
                // "user_group" passes through unchanged, and "HTTPCode" gives "h_t_t_p_code".
                if (char.IsUpper(name[i]) && i > 0 && name[i - 1] != '_')
                {
                    builder.Append('_');
                }
                builder.Append(char.ToLower(name[i]));
            }
            return builder.ToString();
        }

        /// <summary>
        /// 转为大驼峰：user_group、userGroup -> UserGroup
        /// </summary>
        public static string MakeBigHump(string name)
        {
            var builder = new StringBuilder();
            // RemoveEmptyEntries drops leading, trailing and doubled underscores, so part[0]
            // always exists. Only each part's first letter is raised: "userGroup" is one part and
            // gives "UserGroup". Empty or all-underscore input gives "".
            foreach (var part in name.Split('_', StringSplitOptions.RemoveEmptyEntries))
            {
                builder.Append(char.ToUpper(part[0])).Append(part.Substring(1));
            }
            return builder.ToString();
        }

        /// <summary>
        /// 转为小驼峰：UserGroup、user_group -> userGroup
        /// </summary>
        public static string MakeSmallHump(string name)
        {
            var bigHump = MakeBigHump(name);
            // The length check covers the empty result of MakeBigHump, where indexing [0] would
            // throw.
            return bigHump.Length == 0 ? bigHump : char.ToLower(bigHump[0]) + bigHump.Substring(1);
        }

        /// <summary>
        /// 转为复数：Post -> Posts，Category -> Categories，Box -> Boxes
        /// </summary>
        public static string MakePlural(string name)
        {
            // Suffixes are tested on a lowercased copy so case does not matter, while the returned
            // text keeps the original casing.
            var lower = name.ToLower();
            // A consonant before y turns y into "ies" ("Category" gives "Categories"), while a
            // vowel before it just adds s ("Day" gives "Days").
            if (lower.EndsWith("y") && lower.Length > 1 && "aeiou".IndexOf(lower[lower.Length - 2]) < 0)
            {
                return name.Substring(0, name.Length - 1) + "ies";
            }
            // "Box" gives "Boxes" and "Address" gives "Addresses".
            if (lower.EndsWith("s") || lower.EndsWith("x") || lower.EndsWith("z") || lower.EndsWith("ch") || lower.EndsWith("sh"))
            {
                return name + "es";
            }
            return name + "s";
        }

        /// <summary>
        /// 转为单数，单数保持不变：Categories -> Category，Addresses -> Address
        /// </summary>
        public static string MakeSingle(string name)
        {
            var lower = name.ToLower();
            // The order matters here: "ies" comes before the "es" endings, and these come before
            // the bare "s".
            if (lower.EndsWith("ies"))
            {
                return name.Substring(0, name.Length - 3) + "y";
            }
            if (lower.EndsWith("sses") || lower.EndsWith("xes") || lower.EndsWith("zes") || lower.EndsWith("ches") || lower.EndsWith("shes"))
            {
                // Removes only the "es": "Addresses" gives "Address" and "Boxes" gives "Box".
                return name.Substring(0, name.Length - 2);
            }
            // The "ss" exclusion leaves an already singular "Address" as it is, while "Posts"
            // gives "Post".
            if (lower.EndsWith("s") && !lower.EndsWith("ss"))
            {
                return name.Substring(0, name.Length - 1);
            }
            return name;
        }

        /// <summary>
        /// 关联双方模块名按序拼接，使两侧得到同一个中间表名：Post 与 Tag -> PostTag
        /// </summary>
        public static string SortRelationModuleName(RelationObject relationObject)
        {
            var names = new[] { relationObject.moduleObject.name, relationObject.aimModuleObject.name };
            // Ordinal sorting makes the result independent of which side owns the relation: Tag
            // with Post and Post with Tag both give "PostTag".
            Array.Sort(names, StringComparer.Ordinal);
            return names[0] + names[1];
        }

        /// <summary>
        /// The upper bound of Next is exclusive, so the result is between 1 and 999.
        /// </summary>
        public static int RandomNumber()
        {
            return _random.Next(1, 1000);
        }

        public static string RandomString(int length)
        {
            var builder = new StringBuilder();
            for (var i = 0; i < length; i++)
            {
                // Appends one lowercase ASCII letter per step; a length of zero or less gives "".
                builder.Append((char) ('a' + _random.Next(26)));
            }
            return builder.ToString();
        }

        public static DateTime RandomDate()
        {
            // Today's midnight minus 0 to 364 days, plus 0 to 86399 seconds, so the result falls
            // within the last 365 days, today included.
            return DateTime.Today.AddDays(-_random.Next(365)).AddSeconds(_random.Next(86400));
        }
    }
}
