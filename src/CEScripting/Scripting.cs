/*
 * Manages the project's script files under SolutionFolder: there is one .cs file per class, named
 * after it, which is found by a recursive search, read, or written. AddDocument can pick a free
 * name and rename the class in the text to match.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CEScripting
{
    // The project's scripting solution: a folder of C# documents, one a class, in sub-folders
    public static class Scripting
    {
        public static string SolutionFolder { get; set; }

        static string FindDocument(string folder, string className, bool ignoreCase)
        {
            if (!Directory.Exists(folder))
                return null;

            var comparison = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture;
            // Searches every sub-folder and returns the first .cs file whose name, without
            // extension, equals the class name; a missing folder gives null.
            return Directory.EnumerateFiles(folder, "*.cs", SearchOption.AllDirectories)
                .FirstOrDefault(p => Path.GetFileNameWithoutExtension(p).Equals(className, comparison));
        }

        public static bool ClassNameExists(string className)
        {
            return FindDocument(SolutionFolder, className, true) != null;
        }

        // The document's text, or null where the class has none
        public static string DocumentLoadAndGetText(string className, string folderName, string subFolder, bool searchAllFolders, bool ignoreCase)
        {
            string folder = searchAllFolders ? SolutionFolder : Path.Combine(SolutionFolder, folderName, subFolder);
            string path = FindDocument(folder, className, ignoreCase);
            return path == null ? null : File.ReadAllText(path);
        }

        // Returns the class name used: with useFreeName, where the name is taken, a free one
        public static string AddDocument(string folderName, string className, string text, bool useFreeName, bool overwrite)
        {
            string name = className;
            // Example: with AcceptYes taken, AcceptYes2 is tried, then AcceptYes3; names are
            // checked ignoring case.
            for (int i = 2; useFreeName && ClassNameExists(name); i++)
                name = className + i;

            if (name != className)
                text = Regex.Replace(text, @"\b" + Regex.Escape(className) + @"\b", name, RegexOptions.IgnoreCase);

            if (overwrite || !ClassNameExists(name))
                OverwriteDocument(folderName, name, text);

            return name;
        }

        public static void OverwriteDocument(string folderName, string className, string text)
        {
            // An existing file is found anywhere in the solution, ignoring case, and written in
            // place; only a new file goes into folderName.
            string path = FindDocument(SolutionFolder, className, true) ?? Path.Combine(SolutionFolder, folderName, className + ".cs");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }
    }
}
