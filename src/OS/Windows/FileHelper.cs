using System;
using System.Collections.Generic;
using System.IO;

namespace Build.OS.Windows
{
    /// <summary>
    /// Writes generated files. Paths are built with '\' and work on any OS.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Writes content as UTF-8 without a byte order mark, replacing an older file and
        /// creating missing folders.
        /// </summary>
        public static void CreateNewFile(string path, string content)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        /// <summary>
        /// Inserts each entry's content at the end of the line above its tag's line, just before
        /// that line's break. An entry whose tag is not in the file is left out.
        /// </summary>
        public static void InsertContentToFile(string path, List<FileInsertContent> list)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            string text = File.ReadAllText(path);
            list.ForEach(fic =>
            {
                int index = text.IndexOf(fic.tagString, StringComparison.Ordinal);
                if (index < 0)
                {
                    return;
                }
                int at = text.LastIndexOf('\n', index);
                if (at > 0 && text[at - 1] == '\r')
                {
                    at--;
                }
                text = text.Insert(Math.Max(at, 0), fic.insertContent);
            });
            File.WriteAllText(path, text);
        }
    }
}
