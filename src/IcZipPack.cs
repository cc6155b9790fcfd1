/*
 * Extracts each entry of a zip held in memory into a destination folder using SharpZipLib's
 * ZipInputStream, making folders as needed and copying file data through one reused 8 KB buffer.
 * Failures come back as a message string instead of an exception. The causes are empty input, an
 * entry that resolves outside the folder, or any exception thrown. Files written before a failure
 * stay on disk.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Unpacks a downloaded update (a zip) into a folder, keeping the paths inside it.
/// </summary>
public static class IcZipPack
{
    /// <summary>Returns null on success, else what went wrong.</summary>
    public static string Unpack(byte[] data, string strDestDir)
    {
        if (data == null || data.Length == 0)
        {
            return "empty package";
        }

        try
        {
            string root = Path.GetFullPath(strDestDir);
            using (ZipInputStream zip = new ZipInputStream(new MemoryStream(data)))
            {
                ZipEntry entry;
                byte[] buffer = new byte[8192];
                while ((entry = zip.GetNextEntry()) != null)
                {
                    // The full path resolves ".." before the check. For example, "a/../b.txt"
                    // becomes root\b.txt and passes, while "../b.txt" lands outside root and stops
                    // the unpacking.
                    string target = Path.GetFullPath(Path.Combine(root, entry.Name));
                    if (!target.StartsWith(root, StringComparison.Ordinal))
                    {
                        return string.Format("bad entry {0}", entry.Name);
                    }

                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }

                    // A zip may list a file without its folder entry, so the parent folder is
                    // created here as well.
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (FileStream file = File.Create(target))
                    {
                        int n;
                        while ((n = zip.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            file.Write(buffer, 0, n);
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            return e.Message;
        }
        return null;
    }
}
