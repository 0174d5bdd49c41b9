/*
 * Splits paths of id.KIND segments joined by slashes into the last segment's id, its kind and the
 * leading part, and walks up a path to its nearest segment of given kinds. A null or empty path
 * gives empty strings, not an error.
 */
using System;

namespace VALRELIO.Workflow.Common
{
    /// <summary>
    /// 编号路径工具，路径由 id.KIND 段组成，如 1.D/2.D/10.S
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// 最后一段去掉后缀：1.D/2.D/10.S => 10
        /// </summary>
        public static string GetFileNameOnly(string path)
        {
            string name = GetLastPart(path);
            int dot = name.LastIndexOf('.');
            // A last segment with no dot, such as 10, is returned whole.
            return dot < 0 ? name : name.Substring(0, dot);
        }

        /// <summary>
        /// 最后一段的后缀：1.D/2.D/10.S => S
        /// </summary>
        public static string GetFileSuffix(string path)
        {
            string name = GetLastPart(path);
            int dot = name.LastIndexOf('.');
            return dot < 0 ? "" : name.Substring(dot + 1);
        }

        /// <summary>
        /// 去掉最后一段：1.D/2.D/10.S => 1.D/2.D
        /// </summary>
        public static string GetFileDir(string path)
        {
            if (string.IsNullOrEmpty(path))
                return "";
            int slash = path.LastIndexOf('/');
            // A one-segment path such as 1.D has no slash, so its leading part is the empty
            // string.
            return slash < 0 ? "" : path.Substring(0, slash);
        }

        /// <summary>
        /// 截到最后一个后缀属于 kinds 的段：1.D/2.D/10.S (D,P) => 1.D/2.D
        /// </summary>
        public static string GetFileDirOfKind(string path, params string[] kinds)
        {
            string dir = path ?? "";
            // Each pass drops one segment. For 1.D/2.D/10.S with D and P, kind S does not match,
            // then 1.D/2.D ends in D and is returned. Kinds match without regard to case, and a
            // path with no match ends as the empty string.
            while (dir.Length > 0)
            {
                string suffix = GetFileSuffix(dir);
                if (Array.Exists(kinds, k => k.Equals(suffix, StringComparison.OrdinalIgnoreCase)))
                    return dir;
                dir = GetFileDir(dir);
            }
            return "";
        }

        private static string GetLastPart(string path)
        {
            if (string.IsNullOrEmpty(path))
                return "";
            // With no slash LastIndexOf gives -1, so the whole path is kept.
            return path.Substring(path.LastIndexOf('/') + 1);
        }
    }
}
