/*
 * Builds HTML fragments for list tables: sortable header cells, plain cells, row checkboxes with
 * their script hooks, and a page-number bar. Paging reads the Po and Pum query values through
 * GetPageNo and GetPageNum, and GetPagination writes the same two names back into every link it
 * builds, so the page size carries across pages. Sort headers likewise append an orderBy value of
 * the form field_asc or field_desc to the given query string. Every fragment is built by string
 * concatenation, with titles, classes and parameters inserted as given.
 */
using System;
using System.Web;

namespace NorleRen
{
    /// <summary>
    /// 列表显示相关类
    /// 代码如有修改，注明详细说明
    /// </summary>
    public class FList
    {
        /// <summary>
        /// 列表的Th（或td）的字段权修改，并且自动将UrlParam重新定位。例：<code><td><a href="?id=1">标题<span class="asc"></span></a></td></code>
        /// </summary>
        /// <param name="tdTitle">排序字段的标题</param>
        /// <param name="UrlParam">原始链接参数</param>
        /// <param name="currentOrder">当前排序规则字符串，例如 id_ASC</param>
        /// <param name="orderBy">当前字段排序的判断值，例如：id</param>
        /// <returns>返回列表的th（td）代码</returns>
        public string GetOrderByTd(string tdTitle, string UrlParam, string currentOrder, string orderBy)
        {
            // An empty title becomes a non-breaking space so the cell still has visible content.
            if (tdTitle == "")
            {
                tdTitle = "&nbsp;";
            }
            string orderCode = "";
            // Compares case-insensitively: currentOrder "id_ASC" with orderBy "Id" matches here,
            // so the link asks for id_desc and the icon class tdOrderCode_ASC shows the current
            // order.
            if (currentOrder.ToLower() == orderBy.ToLower() + "_asc")
            {
                // The ampersand is added only when there are existing parameters, so an empty
                // UrlParam gives "?orderBy=...".
                UrlParam = UrlParam + (UrlParam.Length > 0 ? "&" : "") + "orderBy=" + orderBy.ToLower() + "_desc";
                orderCode = "tdOrderCode_ASC";
            }
            else if (currentOrder.ToLower() == orderBy.ToLower() + "_desc")
            {
                UrlParam = UrlParam + (UrlParam.Length > 0 ? "&" : "") + "orderBy=" + orderBy.ToLower() + "_asc";
                orderCode = "tdOrderCode_DESC";
            }
            else
            {
                // When the list is not sorted by this field, the link asks for descending first
                // and the class gets no direction suffix.
                UrlParam = UrlParam + (UrlParam.Length > 0 ? "&" : "") + "orderBy=" + orderBy.ToLower() + "_desc";
                orderCode = "tdOrderCode_";
            }
            return "<td><a href=\"?" + UrlParam + "\"><span>" + tdTitle + "</span><code class=\"" + orderCode + "\"></code></a></td>";
        }
        /// <summary>
        /// 列表的Th（或td）的字段权修改，并且自动将UrlParam重新定位。例：<code><td class="tdClass"><a href="?id=1">标题<span class="asc"></span></a></td></code>
        /// </summary>
        /// <param name="tdTitle">排序字段的标题</param>
        /// <param name="UrlParam">原始链接参数</param>
        /// <param name="currentOrder">当前排序规则字符串，例如 id_ASC</param>
        /// <param name="orderBy">当前字段排序的判断值，例如：id</param>
        /// <param name="tdClass">Td类名</param>
        /// <returns>返回列表的th（td）代码</returns>
        public string GetOrderByTd(string tdTitle, string UrlParam, string currentOrder, string orderBy, string tdClass)
        {
            if (tdTitle == "")
            {
                tdTitle = "&nbsp;";
            }
            string orderCode = "";
            // Same toggling as the overload above; only the td class attribute differs.
            if (currentOrder.ToLower() == orderBy.ToLower() + "_asc")
            {
                UrlParam = UrlParam + (UrlParam.Length > 0 ? "&" : "") + "orderBy=" + orderBy.ToLower() + "_desc";
                orderCode = "tdOrderCode_ASC";
            }
            else if (currentOrder.ToLower() == orderBy.ToLower() + "_desc")
            {
                UrlParam = UrlParam + (UrlParam.Length > 0 ? "&" : "") + "orderBy=" + orderBy.ToLower() + "_asc";
                orderCode = "tdOrderCode_DESC";
            }
            else
            {
                UrlParam = UrlParam + (UrlParam.Length > 0 ? "&" : "") + "orderBy=" + orderBy.ToLower() + "_desc";
                orderCode = "tdOrderCode_";
            }
            return "<td class=\"" + tdClass + "\"><a href=\"?" + UrlParam + "\"><span>" + tdTitle + "</span><code class=\"" + orderCode + "\"></code></a></td>";
        }
        /// <summary>
        /// 列表显示的th（td）。例：<code><td><span>标题</span></td></code>
        /// </summary>
        public string GetTd(string tdTitle)
        {
            if (tdTitle == "")
            {
                tdTitle = "&nbsp;";
            }
            return "<td><span>" + tdTitle + "</span></td>";
        }
        /// <summary>
        /// 列表显示的th（td）。例：<code><td class="tdClass"><span>标题</span></td></code>
        /// </summary>
        public string GetTd(string tdTitle, string tdClass)
        {
            if (tdTitle == "")
            {
                tdTitle = "&nbsp;";
            }
            return "<td class=\"" + tdClass + "\"><span>" + tdTitle + "</span></td>";
        }
        /// <summary>
        /// 获取状态的显示名称
        /// </summary>
        public string GetFlagName(bool Flag)
        {
            // True yields 禁用 (disabled) and false yields 启用 (enabled).
            if (Flag)
            {
                return "禁用";
            }
            else
                return "启用";
        }
        /// <summary>
        /// 列表显示中，列表选择框头部复选框表述，添加事件。例如：<td class="tdSelect"><input type="checkbox" name="listObjects" value="" onclick="listSelectAll(this);" /></td>
        /// </summary>
        public string GetSelectAllTd()
        {
            // Uses the default checkbox name listObjects, the same default used by
            // GetSelectCurrentTd and GetTableScript.
            return GetSelectAllTd("listObjects");
        }
        /// <summary>
        /// 列表显示中，列表选择框头部复选框表述，添加事件。例如：<td class="tdSelect"><input type="checkbox" name="listObjects" value="" onclick="listSelectAll(this);" /></td>
        /// </summary>
        /// <param name="controlName">复选框的名称，一般为listObjects</param>
        public string GetSelectAllTd(string controlName)
        {
            return "<td class=\"tdSelect\"><input type=\"checkbox\" name=\"" + controlName + "\" value=\"\" onclick=\"listSelectAll(this);\" /></td>";

        }
        /// <summary>
        /// 列表显示中，列表选择框复选框表述，添加事件。例如：<td class="tdSelect"><input type="checkbox" name="listObjects" value="12" onclick="listSelectCurrent(this);" /></td>
        /// </summary>
        /// <param name="controlValue">当前复选框的值</param>
        public string GetSelectCurrentTd(string controlValue)
        {
            // The two-argument overload takes the name first, then the value.
            return GetSelectCurrentTd("listObjects", controlValue);
        }
        /// <summary>
        /// 列表显示中，列表选择框复选框表述，添加事件。例如：<td class="tdSelect"><input type="checkbox" name="listObjects" value="12" onclick="listSelectCurrent(this);" /></td>
        /// </summary>
        /// <param name="controlValue">当前复选框的值</param>
        /// <param name="controlName">复选框的名称，一般为listObjects</param>
        public string GetSelectCurrentTd(string controlName, string controlValue)
        {
            return "<td class=\"tdSelect\"><input type=\"checkbox\" name=\"" + controlName + "\" value=\"" + controlValue + "\" onclick=\"listSelectCurrent(this);\" /></td>";
        }
        /// <summary>
        /// 每一行列表的事件脚本
        /// </summary>
        public string GetTrScript()
        {
            // Returns attributes only, to be placed inside a row's opening tr tag; each handler
            // receives the row element.
            return "onclick=\"listObject_Click(this);\" onmouseover=\"listObject_Over(this);\" onmouseout=\"listObject_Out(this);\"";
        }
        /// <summary>
        /// 列表选择的相当script执行
        /// </summary>
        public string GetTableScript()
        {
            return GetTableScript("listObjects");
        }
        /// <summary>
        /// 列表选择的相当script执行
        /// </summary>
        public string GetTableScript(string controlName)
        {
            // Emits an inline script that calls listSelectOriginal with the checkbox name, so the
            // name here should match the one given to the checkbox cells.
            return "<script language=\"javascript\" type=\"text/javascript\">listSelectOriginal('" + controlName + "');</script>";
        }

        /// <summary>
        /// 获取当前页面编号
        /// </summary>
        /// <returns>返回“Po”参数值，在取值出现错误的时候返回默认值1</returns>
        public int GetPageNo()
        {
            int pageNo = 1;
            try
            {
                // int.Parse throws on a missing or non-numeric Po, which the empty catch turns
                // into the default page 1.
                pageNo = int.Parse(HttpContext.Current.Request.QueryString["Po"]);
            }
            catch { }
            // Zero and negative page numbers also fall back to 1.
            if (pageNo < 1)
            {
                pageNo = 1;
            }
            return pageNo;
        }
        /// <summary>
        /// 获取每页显示数量
        /// </summary>
        /// <returns>返回“Pum”参数值，在取值出现错误的时候返回默认值15</returns>
        public int GetPageNum()
        {
            int pageNum = 15;
            try
            {
                // A missing, non-numeric, zero or negative Pum gives 15 per page; GetPagination
                // itself falls back to 20 only when passed a value below 1.
                pageNum = int.Parse(HttpContext.Current.Request.QueryString["Pum"]);
            }
            catch { }
            if (pageNum < 1)
            {
                pageNum = 15;
            }
            return pageNum;
        }

        /// <summary>
        /// 获取分页的A链接列表
        /// </summary>
        /// <param name="RecordsCount">记录总数</param>
        /// <param name="PageNo">当前页码（获取“Po”参数固定的方法为：GetPageNo()）</param>
        /// <param name="PageNum">每页显示的记录数（获取“Pum”参数固定的方法为：GetPageNum()）</param>
        /// <param name="SubcriptNum">分页下标总显示数量</param>
        /// <param name="UrlParam">Url参数</param>
        /// <returns>返回页面上当前页码的下标分页列表的A列表HTML代码</returns>
        public string GetPagination(int RecordsCount, int PageNo, int PageNum, int SubcriptNum, string UrlParam)
        {
            string str = "";
            // No records means no pagination markup at all, not even the wrapping div.
            if (RecordsCount <= 0)
            {
                return str;
            }
            str = str + "<div class=\"Pagination\">";
            if (RecordsCount < 0)
            {
                RecordsCount = 0;
            }
            //当前页码
            int CurrentPage = 1;
            //总页数
            int PageCount = 0;
            // A page size below 1 becomes 20, so the page-count division cannot be by zero.
            if (PageNum < 1)
            {
                PageNum = 20;
            }
            //获取总计页数
            PageCount = RecordsCount / PageNum + (RecordsCount % PageNum > 0 ? 1 : 0);

            //判断参数合法性
            CurrentPage = PageNo;
            // The page count rounds up: 95 records at 20 per page give 4 full pages plus 1 for the
            // remainder, 5 in all. An out-of-range PageNo is clamped into 1..PageCount, so asking
            // for page 9 of 5 shows page 5.
            if (PageNo < 1)
            {
                CurrentPage = 1;
            }
            if (PageNo > PageCount)
            {
                CurrentPage = PageCount;
            }
            // Previous and next targets are clamped so the arrows on the first and last page point
            // at that same page.
            int UpPage = CurrentPage - 1, DownPage = CurrentPage + 1;
            if (UpPage < 1)
            {
                UpPage = 1;
            }
            if (DownPage > PageCount)
            {
                DownPage = PageCount;
            }

            //下标起始页码和结束页码
            int SubcriptStart = 1, SubcriptEnd = 1;

            //页码，首页、上1页
            str = str + "<a href=\"?" + UrlParam + (UrlParam.Length > 0 ? "&" : "") + "Po=1&Pum=" + PageNum + "\"><code>&laquo;</code></a> ";
            str = str + "<a href=\"?" + UrlParam + (UrlParam.Length > 0 ? "&" : "") + "Po=" + UpPage + "&Pum=" + PageNum + "\"><code>&lsaquo;</code></a> ";

            //计算下标的显示起点值和数量
            if (PageCount <= SubcriptNum)
            {
                // All pages fit in the window, so every page number is shown.
                SubcriptStart = 1;
                SubcriptEnd = PageCount;
            }
            else
            {
                if (CurrentPage <= SubcriptNum / 2)
                {
                    // Near the start: with 12 pages and SubcriptNum 5, page 2 is at most 5/2 = 2
                    // and shows pages 1 to 5.
                    SubcriptStart = 1;
                    SubcriptEnd = SubcriptNum;
                }
                else
                {
                    if (CurrentPage > PageCount - SubcriptNum / 2)
                    {
                        // Near the end: page 11 exceeds 12 - 2 = 10, so the window is 12 - 5 + 1 =
                        // 8 to 12.
                        SubcriptStart = PageCount - SubcriptNum + 1;
                        SubcriptEnd = PageCount;
                    }
                    else
                    {
                        // Centred window: page 6 gives 6-2-1+1 = 4 to 6+2 = 8. For an even
                        // SubcriptNum of 6 the start is 6-3-0+1 = 4 and the end 9, still six
                        // numbers. A SubcriptNum of 0 makes the start one past the end, so no
                        // numbers are drawn.
                        SubcriptStart = CurrentPage - SubcriptNum / 2 - SubcriptNum % 2 + 1;
                        SubcriptEnd = CurrentPage + SubcriptNum / 2;
                    }
                }
            }

            //页码生成
            for (int i = SubcriptStart; i <= SubcriptEnd; ++i)
            {
                if (i == CurrentPage)
                {
                    // The current page is a span rather than a link.
                    str = str + "<span>" + i + "</span>";
                }
                else
                {
                    str = str + "<a href=\"?" + UrlParam + (UrlParam.Length > 0 ? "&" : "") + "Po=" + i + "&Pum=" + PageNum + "\">" + i + "</a> ";
                }
            }

            //页码，下1页、尾页
            if (DownPage > PageCount)
            {
                DownPage = PageCount;
            }
            str = str + "<a href=\"?" + UrlParam + (UrlParam.Length > 0 ? "&" : "") + "Po=" + DownPage + "&Pum=" + PageNum + "\"><code>&rsaquo;</code></a> ";
            // The last-page link also closes the div opened at the start.
            str = str + "<a href=\"?" + UrlParam + (UrlParam.Length > 0 ? "&" : "") + "Po=" + PageCount + "&Pum=" + PageNum + "\"><code>&raquo;</code></a> </div>";
            return str;
        }
    }

}
