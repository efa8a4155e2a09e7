/*
 * Downloads a URL and returns its body as text, decoded with the named charset or with the system
 * default encoding when the charset is empty. Any exception during the request or the read is
 * swallowed and the method returns null, so callers must check for null instead of catching.
 */
using System;
using System.Text;
using System.IO;

namespace NorleRen
{
    /// <summary>
    /// 操作Html代码操作类
    /// </summary>
    public class FHtml
    {
        /// <summary>
        /// 获取HTML源代码
        /// </summary>
        /// <param name="Url">连接地址</param>
        /// <param name="Charset">网页的编码方式</param> 
        /// <returns>String</returns>
        public string GetHtml(string Url, string Charset)
        {
            string CurrentHtml = null;
            try
            {
                System.Net.WebRequest myHtmlWebRequest = System.Net.WebRequest.Create(Url);
                myHtmlWebRequest.UseDefaultCredentials = false;
                System.IO.Stream myStream = myHtmlWebRequest.GetResponse().GetResponseStream();
                StreamReader htmlReader = null;
                if (Charset == "")
                {
                    htmlReader = new StreamReader(myStream, Encoding.Default);
                }
                else
                {
                    // The charset name is upper-cased before lookup, so "utf-8" is looked up as
                    // "UTF-8".
                    htmlReader = new StreamReader(myStream, Encoding.GetEncoding(Charset.ToUpper()));
                }
                CurrentHtml = htmlReader.ReadToEnd();
                htmlReader.Close();
                htmlReader.Dispose();
            }
            catch { }
            return CurrentHtml;
        }
    }
}
