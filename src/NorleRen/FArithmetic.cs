/*
 * Wraps the ASP.NET FormsAuthentication MD5 helper to return either the full 32-character hex
 * digest or a 16-character slice of it.
 */
using System;

namespace NorleRen
{
    /// <summary>
    /// 常用计算封装类
    /// 代码如有修改，注明详细说明
    /// 内容包括MD5
    /// </summary>
    public class FArithmetic
    {
        /// <summary>
        /// 获取MD5加密结果
        /// </summary>
        /// <param name="str">需要MD5加密的字符串</param>
        /// <param name="code">加密位数：16位或者32位</param>
        /// <returns>返回md5加密结果</returns>
        public string md5(string str, int code)
        {
            if (code == 16)
            {
                // Lowercases the digest, then takes its middle 16 of 32 hex characters, indices 8
                // through 23.
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16);
            }
            else if (code == 32)
            {
                // Returned as the helper produces it, without the lowercasing done in the
                // 16-character branch.
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5");
            }
            else
                return "00000000000000000000000000000000";
        }
    }
}
