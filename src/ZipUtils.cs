using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
public class ZipUtils
{
    public ZipUtils() { }

    /// <summary>
    /// Adds entries for every file under source, recursing into folders; s is left open for the
    /// caller to finish and close.
    /// </summary>
    public static void Compress(string source, ZipOutputStream s)
    {
        string[] filenames = Directory.GetFileSystemEntries(source);
        foreach (string file in filenames)
        {
            if (Directory.Exists(file))
            {
                Compress(file, s);
            }
            else
            {
                using (FileStream fs = File.OpenRead(file))
                {
                    byte[] data = new byte[4096];
                    var entry = new ZipEntry(Path.GetFileName(file));
                    entry.DateTime = System.DateTime.Now;
                    s.PutNextEntry(entry);

                    int size;
                    do
                    {
                        size = fs.Read(data, 0, data.Length);
                        s.Write(data, 0, size);
                    } while (size > 0);
                }
            }
        }
    }

    #region 解压方法
    /// <summary>
    /// 解压Zip包文件(也可用于.rar .cab .jar .war)(线程上下文)
    /// </summary>
    /// <param name="sourceFile">要解压的文件地址</param>
    /// <param name="targetPath">解压文件输出路径</param>
    /// <returns></returns>
    public static bool DecompressSync(string sourceFile, string targetPath)
    {
        // A missing source throws rather than returning false; the method always returns true
        // otherwise.
        if (!File.Exists(sourceFile))
        {
            throw new FileNotFoundException(string.Format("未能找到文件 '{0}' ", sourceFile));
        }

        if (!Directory.Exists(targetPath))
        {
            Directory.CreateDirectory(targetPath);
        }

        // One trailing separator makes the prefix test exact, so "/out" cannot match "/outer/x".
        string targetRoot = Path.GetFullPath(targetPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

        using (ZipInputStream inputStream = new ZipInputStream(File.OpenRead(sourceFile)))
        {
            ZipEntry theEntry;
            while ((theEntry = inputStream.GetNextEntry()) != null)
            {
                // Directory entries are skipped; folders are created from each file's path below.
                if (theEntry.IsDirectory)
                {
                    continue;
                }
                string directoryName = Path.Combine(targetPath, Path.GetDirectoryName(theEntry.Name));

                string Name = Path.Combine(directoryName, Path.GetFileName(theEntry.Name));

                // Entries resolving outside targetRoot, e.g. "../a.txt", are skipped without
                // error; the comparison ignores case.
                if (!Path.GetFullPath(Name).StartsWith(targetRoot, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }

                if (!string.IsNullOrEmpty(Name))
                {
                    // File.Create overwrites an existing file of the same name.
                    using (FileStream streamWriter = File.Create(Name))
                    {
                        int size = 0;
                        byte[] data = new byte[4096];
                        // Read returns only the current entry's bytes, and 0 at its end.
                        size = inputStream.Read(data, 0, data.Length);
                        while (size > 0)
                        {
                            streamWriter.Write(data, 0, size);
                            size = inputStream.Read(data, 0, data.Length);
                        }
                    }
                }
            }
        }
        return true;
    }
    #endregion
}
