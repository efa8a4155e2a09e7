/*
 * Produces HTML for a page head: title and meta tags, a style block importing three fixed
 * stylesheets plus any extra ones named by the caller, and a jQuery script tag. A second method
 * returns a row of links to outside bookmarking services.
 */
using System;

namespace NorleRen
{
    /// <summary>
    /// 页面操作相关类
    /// 代码如有修改，注明详细说明
    /// </summary>
    public class FPage
    {
        /// <summary>
        /// 获取网页头部代码
        /// </summary>
        /// <param name="Title">页面标题</param>
        /// <param name="Keywords">网页关键词</param>
        /// <param name="Descirption">网页描述</param>
        /// <param name="CSS">附加的样式文件名，以";"分隔</param>
        public string GetHead(string Title, string Keywords, string Descirption, string CSS)
        {
            System.Text.StringBuilder HeadStr = new System.Text.StringBuilder();
            // Title, keywords and description are inserted as given, without HTML encoding.
            HeadStr.Append("<title>" + Title + "</title>\r\n");
            HeadStr.Append("<meta name=\"keywords\" content=\"" + Keywords + "\" />\r\n");
            HeadStr.Append("<meta name=\"description\" content=\"" + Descirption + "\" />\r\n");
            HeadStr.Append("<style type=\"text/css\">\r\n");
            HeadStr.Append("@import \"/style/css/Main.css\";\r\n");
            HeadStr.Append("@import \"/style/css/LayOut.css\";\r\n");
            HeadStr.Append("@import \"/style/css/Share.css\";\r\n");

            // Each ';'-separated name becomes an @import under /style/css/; an empty CSS string
            // still splits into one empty name, which yields an import of the folder path itself,
            // and a trailing ';' does the same.
            string[] css = CSS.Split(';');
            for (int i = 0; i < css.Length; i++)
            {
                HeadStr.Append("@import \"/style/css/" + css[i] + "\";\r\n");
            }
            HeadStr.Append("</style>\r\n");
            HeadStr.Append("<script language=\"javascript\" type=\"text/javascript\" src=\"/style/js/jquery-1.4.min.js\"></script>\r\n");
            return HeadStr.ToString();
        }

        /// <summary>
        /// Each link opens a pop-up window on a bookmarking service, passing the current page's
        /// title and URL through encodeURIComponent; the first link cuts the title to its first 76
        /// characters.
        /// </summary>
        public string GetCollections()
        {
            System.Text.StringBuilder conStr = new System.Text.StringBuilder();
            conStr.Append("<a href=\"javascript:window.open('http://cang.baidu.com/do/add?it='+encodeURIComponent(document.title.substring(0,76))+'&iu='+encodeURIComponent(location.href)+'&fr=ien#nw=1','_blank','scrollbars=no,width=600,height=450,left=75,top=20,status=no,resizable=yes'); void 0\"><img alt=\"添加到百度搜藏\" src=\"http://cang.baidu.com/-/remote/fav1.jpg\"></a>");
            conStr.Append("<a href=\"javascript:window.open('http://shuqian.qq.com/post?from=3&title='+encodeURIComponent(document.title)+'&uri='+encodeURIComponent(document.location.href)+'&jumpback=2&noui=1','favit','width=930,height=470,left=50,top=50,toolbar=no,menubar=no,location=no,scrollbars=yes,status=yes,resizable=yes');void(0)\"><img src=\"http://shuqian.qq.com/img/add.gif\" alt=\"收藏到QQ书签\"></a>");
            conStr.Append("<a href=\"#\" onclick=\"window.open('http://myweb.cn.yahoo.com/popadd.html?url='+encodeURIComponent(document.location.href)+'&title='+encodeURIComponent(document.title), 'Yahoo','scrollbars=yes,width=440,height=440,left=80,top=80,status=yes,resizable=yes');\"><img src=\"http://cn.yimg.com/i/fav/add2myweb.gif\" alt=\"添加到雅虎收藏\"></a>");
            return conStr.ToString();
        }
    }
}
