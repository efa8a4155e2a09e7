using System;
using System.Text;
using System.Web;

namespace NorleRen
{
    /// <summary>
    /// 传参及参数检验
    /// 代码如有修改，注明详细说明
    /// </summary>
    public class FParameter
    {
        /// <summary>
        /// 转换为有效的数字序列。例如"12.3d23,12" => "12"；"abc" => "0"
        /// </summary>
        /// <param name="idsStr">未经验证的序列源字符串</param>
        /// <param name="LimitLength">序列检测有效合法长度，0为不限</param>
        public string ConvertToValidIds(string idsStr, int LimitLength)
        {
            FRegular FR = new FRegular();
            int getIdsLength = 0;
            string retStr = "";
            if (idsStr != null)
            {
                string[] idsArray = idsStr.Split(',');
                for (int i = 0; i < idsArray.Length; ++i)
                {
                    // The && means int.Parse runs only on pieces FRegular.IsValidInt accepts; zero
                    // and negative values are dropped, while duplicates are kept.
                    if (FR.IsValidInt(idsArray[i]) && int.Parse(idsArray[i]) > 0)
                    {
                        // Each kept id is prefixed with a comma, and the leading one is cut off at
                        // the end.
                        retStr = retStr + "," + idsArray[i];
                        getIdsLength++;
                        // LimitLength caps how many valid ids are kept: "3,5,7" with 2 returns
                        // "3,5"; 0 or less keeps all.
                        if (LimitLength > 0 && getIdsLength >= LimitLength)
                        {
                            break;
                        }
                    }
                }
            }
            // A null input or a list with no valid id returns "0" rather than an empty string.
            if (retStr.Length > 0)
            {
                return retStr.Substring(1);
            }
            else
                return "0";
        }

        /// <summary>
        /// 将字符串转换为GB2312(中文编码)
        /// </summary>
        /// <param name="str">需要转换的字符串</param>
        public string GetGB2312(string str)
        {
            byte[] bytes_gb = System.Text.Encoding.GetEncoding("GB2312").GetBytes(str);
            str = "";
            foreach (byte b in bytes_gb)
            {
                // Each byte becomes % plus two uppercase hex digits; PadLeft keeps small bytes two
                // wide, so byte 10 gives %0A and "A" gives %41.
                string sb = System.Convert.ToString(b, 16).PadLeft(2, '0').ToUpper();
                str += ("%" + sb);
            }
            return str;
        }

        /// <summary>
        /// 取得页面的参数域名。例如：HttpContext.Current.Request.Url.Host.ToLower();
        /// </summary>
        public string GetHost()
        {
            string retHost = HttpContext.Current.Request.Url.Host.ToLower();
            if (retHost.IndexOf("www.") == 0)
            {
                retHost = retHost.Substring(4);
            }
            return retHost;
        }
        /// <summary>
        /// 取得页面的参数域名2。例如：HttpContext.Current.Request.Url.Authority.ToLower();
        /// </summary>
        public string GetHost2()
        {
            // Authority includes the port when it is not the scheme's default, unlike Host.
            string retHost = HttpContext.Current.Request.Url.Authority.ToLower();
            if (retHost.IndexOf("www.") == 0)
            {
                retHost = retHost.Substring(4);
            }
            return retHost;
        }
        /// <summary>
        /// 获取页面默认名称为"id"的参数。
        /// </summary>
        public int GetValidId()
        {
            int getId = 0;
            if (HttpContext.Current.Request.QueryString["id"] != null)
            {
                try
                {
                    // A missing id gives 0 and a non-numeric one is swallowed by the catch, also
                    // leaving 0; negative numbers parse and are returned.
                    getId = int.Parse(HttpContext.Current.Request.QueryString["id"]);
                }
                catch { }
            }
            return getId;
        }
        /// <summary>
        /// 获取id参数
        /// </summary>
        /// <param name="idName">参数名</param>
        public int GetValidId(string idName)
        {
            int getId = 0;
            if (HttpContext.Current.Request.QueryString[idName] != null)
            {
                try
                {
                    getId = int.Parse(HttpContext.Current.Request.QueryString[idName]);
                }
                catch { }
            }
            return getId;
        }
        /// <summary>
        /// 获取id参数，没有取到时，返回默认值
        /// </summary>
        /// <param name="idName">参数名</param>
        /// <param name="original">默认值</param>
        public int GetValidId(string idName, int original)
        {
            // Starts from the caller's default, which survives both a missing and an unparsable
            // value.
            int getId = original;
            if (HttpContext.Current.Request.QueryString[idName] != null)
            {
                try
                {
                    getId = int.Parse(HttpContext.Current.Request.QueryString[idName]);
                }
                catch { }
            }
            return getId;
        }
        /// <summary>
        /// 获取页面“ids”参数。并且将参数转换为有效的数字序列。例如12.3d23,12 => 12;abc => 0
        /// </summary>
        public string GetValidIds()
        {
            string idsParam = HttpContext.Current.Request.QueryString["ids"];
            // Passing 0 as LimitLength keeps every valid id.
            return ConvertToValidIds(idsParam, 0);
        }

        /// <summary>
        /// 获取指定参数名的参数，并且将参数转换为有效的数字序列。例如12.3d23,12 => 12;abc => 0
        /// </summary>
        public string GetValidIds(string idsName)
        {
            string idsParam = HttpContext.Current.Request.QueryString[idsName];
            return ConvertToValidIds(idsParam, 0);
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        public string GetValidParam(string paramName)
        {
            string getParam = "";
            if (HttpContext.Current.Request.QueryString[paramName] != null)
            {
                // A missing parameter gives an empty string, never null.
                getParam = HttpContext.Current.Server.UrlDecode(HttpContext.Current.Request.QueryString[paramName]);
            }
            return getParam;
        }

        public string UrlEnConvert(string str) {
            return str;
        }

        public string UrlUnConvert(string str)
        {
            return str;
        }

        /// <summary>
        /// 以指定的id参数值，判定是否在Field_ids序列内。例如：IdInIds(2,"ids")的功能返回"CHARINDEX(',2,',','+ids+',')>0"
        /// </summary>
        public string IdInIds(int id, string Field_ids)
        {
            // Wrapping both the id and the field value in commas makes only whole entries match:
            // ',2,' is found in ',1,2,3,' but not in ',12,23,'. Field_ids is inserted as raw SQL
            // text, so it must be a column name or expression.
            return "CHARINDEX(',"+id.ToString()+",',','+"+Field_ids+"+',')>0";
        }
    }
}
