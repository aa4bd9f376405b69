// Stand-in for Mono.Android's Java.IO: File, a path on this machine's file system, and IOException.
using System;
using System.IO;

namespace Java.IO
{
    public partial class File : Java.Lang.Object
    {
        public static readonly string Separator = System.IO.Path.DirectorySeparatorChar.ToString();

        public File(string pathname)
        {
            Path = pathname;
        }

        public File(File parent, string child)
        {
            // A rooted child replaces the parent here, while Java joins the two.
            Path = System.IO.Path.Combine(parent.Path, child);
        }

        public string Path { get; }

        /// <summary>
        /// This also collapses . and .. segments, which Java's getAbsolutePath keeps as written.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        /// <summary>Deletes the file, or the directory if it is empty; false when nothing was deleted.</summary>
        public bool Delete()
        {
            try
            {
                if (System.IO.File.Exists(Path))
                {
                    System.IO.File.Delete(Path);
                    return true;
                }
                if (Directory.Exists(Path))
                {
                    Directory.Delete(Path);
                    return true;
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return false;
        }

        public override string ToString() => Path;
    }

    public partial class IOException : Java.Lang.Throwable
    {
        public IOException(string message) : base(message)
        {
        }
    }
}
