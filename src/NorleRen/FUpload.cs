/*
 * Saves one posted file to disk after checking its size, its extension and its target folder, and
 * reports the outcome as a string. Upload runs the checks in that order and stops at the first
 * failure; each private check writes the shared errInt field and returns it, and the switch at the
 * end turns the final code into the message. On success the message is the saved file name
 * prefixed with "Fn:", so callers tell success apart by that prefix.
 */
namespace NorleRen
{
    /// <summary>
    /// 上传操作类
    /// 代码如有修改，注明详细说明
    /// </summary>
    public class FUpload
    {
        /// <summary>
        /// Result code of the current Upload call: 0 success, 1 too large, 2 wrong type, 3 bad
        /// folder, 4 write failed.
        /// </summary>
        private int errInt = 0;
        /// <summary>
        /// Holds the saved file name until the final switch replaces it with the returned message.
        /// </summary>
        private string errMsg = "";

        /// <summary>
        /// 上传控制
        /// </summary>
        /// <param name="PostedFile">作为局部的上传对象</param>
        /// <param name="upperlimit">设置文件大小上限（单位:M）</param>
        /// <param name="FileTypeAccept">字符型，设置允许上传的文件格式（例如:<code>gif,jpg,png</code>，前后都不需要有"."和","）</param>
        /// <param name="FileName">字符型，需要保存的文件名。若为空，自动获取，若不为空，则根据这里的文件名保存</param>
        /// <param name="UploadPath">字符型，文件上传的路径，包含域名</param>
        /// <param name="AllowCreateFolder">上传目录不存在时，是否自动创建目录</param>
        /// <returns>正常则返回新文件名，否则返回错误信息</returns>
        public string Upload(System.Web.HttpPostedFile PostedFile, int upperlimit, string FileTypeAccept, string FileName, string UploadPath, bool AllowCreateFolder)
        {
            // Reset first, because the check methods only ever set an error code and otherwise
            // return the field unchanged, so a code left from an earlier call would carry over.
            errInt = 0;
            string FileExtension = System.IO.Path.GetExtension(PostedFile.FileName).Trim();
            // Wrapped in commas to the ,gif,jpg,png, form that FileTypeJudge matches against.
            FileTypeAccept = "," + FileTypeAccept + ",";
            errInt = FileLengthJudge(PostedFile, upperlimit);
            if (errInt == 0)
            {
                errInt = FileTypeJudge(FileExtension, FileTypeAccept);
                if (errInt == 0)
                {
                    errInt = FolderJudge(UploadPath, AllowCreateFolder);
                    if (errInt == 0)
                    {
                        if (FileName == "")
                        {
                            // An empty name gets a generated one; a given name gets the upload's
                            // own extension appended, so callers pass it without one.
                            FileName = FileNameCreate(FileExtension, UploadPath);
                        }
                        else
                        {
                            FileName = FileName + FileExtension;
                        }
                        try
                        {
                            UploadDo(PostedFile, UploadPath, FileName);
                            errMsg = FileName;
                        }
                        catch
                        {
                            // Any exception while writing becomes code 4.
                            errInt = 4;
                        }
                    }
                }
            }

            switch (errInt)
            {
                case 0:
                    errMsg = "Fn:" + errMsg;
                    break;
                case 1:
                    errMsg = "上传失败，文件超过 " + upperlimit.ToString() + "M";
                    break;
                case 2:
                    // Strips the wrapping commas again to list the accepted types in the message.
                    errMsg = "上传失败，文件格式限制( " + FileTypeAccept.Substring(1, FileTypeAccept.Length - 2) + " )";
                    break;
                case 3:
                    errMsg = "上传失败，文件路径错误";
                    break;
                case 4:
                    errMsg = "上传失败，建议联系管理员";
                    break;
                default:
                    errMsg = "上传失败，状态错误";
                    break;
            }
            return errMsg;
        }

        /// <summary>
        /// 判断上传文件大小是否合法
        /// </summary>
        /// <param name="PostedFile">作为局部的上传对象</param>
        /// <param name="upperlimit">设置文件大小上限（单位:M）</param>
        /// <returns>非正整数输入时，返回0，无错误；否则判断文件大小属于[0,upperlimit*1024*1024]为合法，返回0表示无错误，返回1则表示文件过大</returns>
        private int FileLengthJudge(System.Web.HttpPostedFile PostedFile, int upperlimit)
        {
            int UploadLength = PostedFile.ContentLength;
            if (upperlimit > 0)
            {
                // Megabytes to bytes: 2 becomes 2097152. Values up to 2047 fit in an int; a limit
                // of 0 or less skips the size check.
                upperlimit = upperlimit * 1024 * 1024;
                if (UploadLength > upperlimit)
                {
                    errInt = 1;
                }
            }
            return errInt;
        }

        /// <summary>
        /// 判断上传文件格式是否正确
        /// </summary>
        /// <param name="FileExtension">操作文件的后缀名，其格式要求.xxx</param>
        /// <param name="FileTypeAccept">字符型，设置允许上传的文件格式（例如:<code>,gif,jpg,png,</code>，前后都需要有","）</param>
        /// <returns>判断文件格式出现不合法输入，将返回2，文件名操作正常则返回0</returns>
        private int FileTypeJudge(string FileExtension, string FileTypeAccept)
        {
            // ".JPG" becomes ",jpg,", which is found in ",gif,jpg,png,"; a file with no extension
            // gives "," and is rejected.
            FileExtension = FileExtension.ToLower().Replace(".", ",") + ",";
            FileTypeAccept = FileTypeAccept.ToLower();
            if (FileExtension == "," || FileTypeAccept.IndexOf(FileExtension) < 0)
            {
                errInt = 2;
            }
            return errInt;
        }

        /// <summary>
        /// 判断文件操作路径是否合法，若路径不存在则根据bool型的AllowCreateFolder设置，是否自动创建
        /// </summary>
        /// <param name="UploadPath">字符型，文件上传的路径</param>
        /// <param name="AllowCreateFolder">bool型，是否自动创建不存在的上传路径，<code>true</code>则创建</param>
        /// <returns>路径合法返回0，非法输入则返回3</returns>
        private int FolderJudge(string UploadPath, bool AllowCreateFolder)
        {
            System.IO.DirectoryInfo df = new System.IO.DirectoryInfo(UploadPath);
            if (!df.Exists)
            {
                if (AllowCreateFolder)
                {
                    // With AllowCreateFolder the missing folder is created and the check passes.
                    df.Create();
                }
                else
                {
                    errInt = 3;
                }
            }
            return errInt;
        }

        /// <summary>
        /// 创建文件名
        /// </summary>
        private string FileNameCreate(string FileExtension, string UploadPath)
        {
            // 32 hex characters from a new GUID without dashes, plus the extension with its dot.
            return System.Guid.NewGuid().ToString().Replace("-", "") + FileExtension;
        }
        
        /// <summary>
        /// 文件上传操作
        /// </summary>
        /// <param name="PostedFile">作为局部的上传对象</param>
        /// <param name="UploadPath">字符型，文件上传的路径</param>
        /// <param name="FileName">字符型，需要保存的文件名</param>
        private void UploadDo(System.Web.HttpPostedFile PostedFile, string UploadPath, string FileName)
        { 
            //全路径
            string FilePath = UploadPath + FileName;

            //创建文件流并写入
            System.IO.Stream streamToRead = PostedFile.InputStream;
            // FileMode.Create overwrites an existing file of the same name; UploadPath and
            // FileName are joined by plain concatenation, so the path needs a trailing separator.
            System.IO.FileStream streamToWrite = new System.IO.FileStream(FilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);

            //按块循环写出--1k/块
            int EachReadLength = 1024;
            byte[] buffer = new byte[EachReadLength];

            int sizeRead = 0;//当前读取部分总长
            do
            {
                // Copies 1024 bytes at a time; the final Read returns 0, writes nothing and ends
                // the loop.
                sizeRead = streamToRead.Read(buffer, 0, EachReadLength);
                streamToWrite.Write(buffer, 0, sizeRead);
                streamToWrite.Flush();
            } while (sizeRead > 0);
            streamToWrite.Close();
        }
    }
}
