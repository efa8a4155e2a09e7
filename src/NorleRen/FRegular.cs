using System;

namespace NorleRen
{
    /// <summary>
    /// 字符串格式验证类
    /// 代码如有修改，注明详细说明
    /// </summary>
    public class FRegular
    {
        /// <summary>
        /// 判断字符串是否为有效的整数（int范围内）。例如"12" => true；"12.3d23" => false
        /// </summary>
        /// <param name="str">需要验证的字符串</param>
        public bool IsValidInt(string str)
        {
            int value;
            // TryParse returns false for null, empty, decimal text and values outside the int
            // range.
            return int.TryParse(str, out value);
        }
    }
}
