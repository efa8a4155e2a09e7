/*
 * Thin wrappers over System.IO for checking, creating, deleting, reading and writing files and
 * folders, and for listing a folder's entries. Each method works only on the path it is given and
 * keeps no state between calls. The read methods return an empty string on any error instead of
 * throwing, while the write, delete and listing methods have no try block and let System.IO
 * exceptions reach the caller.
 */
using System;
using System.Collections.Generic;

namespace NorleRen 
{
    /// <summary>
    /// 服务器文件读取
    /// </summary>
    public class FFile
    {
        //判断文件是否存在
        public bool CheckFilePath(string FilePath)
        {
            // FileInfo.Exists is false for a path that names a directory, so this checks for files
            // only.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(FilePath);
            return fileInfo.Exists;
        }
        //判断文件夹是否存在
        public bool CheckFolderPath(string FolderPath)
        {
            System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(FolderPath);
            return directoryInfo.Exists;
        }
        //创建文件
        public void CreateFile(string FilePath)
        {
            if (!System.IO.File.Exists(FilePath))
            {
                // File.Create returns an open stream; closing it at once releases the handle so
                // the new empty file can be opened later.
                System.IO.File.Create(FilePath).Close();
            }
        }
        //创建文件夹
        public void CreateFolder(string FolderPath)
        {
            if (!System.IO.Directory.Exists(FolderPath))
            {
                System.IO.Directory.CreateDirectory(FolderPath);
            }
        }
        //删除文件
        public void FileDelete(string FilePath)
        {
            System.IO.File.Delete(FilePath);
        }
        //文件读取
        public string FileRead(string FileFullPath)
        {
            string str = "";
            try
            {
                // Any failure, such as a missing file or denied access, lands in the catch and
                // yields an empty string, so callers cannot tell a failed read from an empty file.
                System.IO.StreamReader read = new System.IO.StreamReader(FileFullPath, System.Text.Encoding.UTF8);
                str = read.ReadToEnd();
                read.Close();
                read.Dispose();
            }
            catch
            {
                str = "";
            }
            return str;
        }
        //文件读取
        public string FileRead(string FilePath, string FileName)
        {
            string str = "";
            try
            {
                // The path is plain concatenation, so FilePath must end with a directory separator
                // for the name to land inside it.
                System.IO.StreamReader read = new System.IO.StreamReader(FilePath + FileName, System.Text.Encoding.UTF8);
                str = read.ReadToEnd();
                read.Close();
                read.Dispose();
            }
            catch
            {
                str = "";
            }
            return str;
        }
        //文件写入
        public void FileWrite(string FileName, string FilePath, string FileContent, bool IsCreateFolder)
        {
            // Without the flag a missing folder is not created, and CreateText below then throws.
            if (IsCreateFolder == true && !System.IO.Directory.Exists(FilePath))
            {
                System.IO.Directory.CreateDirectory(FilePath);
            }
            // CreateText overwrites any existing file, and WriteLine adds a line break after the
            // content.
            System.IO.StreamWriter write = System.IO.File.CreateText(FilePath + FileName);
            write.WriteLine(FileContent);
            write.Flush();
            write.Close();
            write.Dispose();
        }
        //删除文件夹
        public void FolderDelete(string FolderPath)
        {
            // Directory.Delete with only a path removes an empty folder; a folder with contents
            // makes it throw.
            System.IO.Directory.Delete(FolderPath);
        }
        //读取指定文件夹下所有文件夹
        public List<System.IO.FileSystemInfo> FolderRead(string FolderPath)
        {
            List<System.IO.FileSystemInfo> fList = new List<System.IO.FileSystemInfo>();
            System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(FolderPath);
            if (directoryInfo.Exists)
            {
                System.IO.FileSystemInfo[] fileSystemInfo = directoryInfo.GetFileSystemInfos();
                for (int i = 0; i < fileSystemInfo.Length; ++i)
                {
                    System.IO.FileSystemInfo fsInfo = fileSystemInfo[i];
                    // GetFileSystemInfos returns both files and directories; skipping the FileInfo
                    // entries leaves only subfolders.
                    if (!fsInfo.GetType().Equals(typeof(System.IO.FileInfo)))
                    {
                        fList.Add(fsInfo);
                    }
                }
            }
            return fList;
        }
        //读取指定文件夹下所有文件，并且可以指定类型
        public List<System.IO.FileInfo> FolderRead(string FolderPath, string FileFormats)
        {
            List<System.IO.FileInfo> fList = new List<System.IO.FileInfo>();
            System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(FolderPath);
            if (directoryInfo.Exists)
            {
                if (FileFormats != "")
                {
                    // FileInfo extensions include the dot, so formats are given like ".jpg,.png";
                    // wrapping in commas makes each entry match whole, e.g. ",.png," is found in
                    // ",.jpg,.png," while ",.pn," is not.
                    FileFormats = "," + FileFormats.ToLower() + ",";
                    System.IO.FileInfo[] fileInfos = directoryInfo.GetFiles();
                    for (int i = 0; i < fileInfos.Length; i++)
                    {
                        System.IO.FileInfo fileInfo = fileInfos[i];
                        if (FileFormats.IndexOf("," + fileInfo.Extension.ToLower() + ",") >= 0)
                        {
                            fList.Add(fileInfo);
                        }
                    }
                    return fList;
                }
                else
                {
                    // An empty format string returns every file; a missing folder returns an empty
                    // list in either case.
                    System.IO.FileInfo[] fileInfos = directoryInfo.GetFiles();
                    for (int i = 0; i < fileInfos.Length; i++)
                    {
                        fList.Add(fileInfos[i]);
                    }
                }
            }
            return fList;
        }
    }
}
