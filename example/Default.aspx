<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="System.IO" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="NorleRen" %>
<script runat="server">
    /// <summary>
    /// NorleRen示例：上传图片、生成缩略图、记入Cookie，并分页列出已上传的图片
    /// </summary>
    string message = "";
    string lastUpload = "";
    string orderBy = "";
    List<FileInfo> pageFiles = new List<FileInfo>();
    string pagination = "";
    FList list = new FList();

    void Page_Load(object sender, EventArgs e)
    {
        string uploadPath = Server.MapPath("~/upload/");
        FCookies cookies = new FCookies();
        lastUpload = cookies.GetCookie("lastUpload");
        if (Request.HttpMethod == "POST" && Request.Files.Count > 0)
        {
            message = new FUpload().Upload(Request.Files[0], 1, "jpg,png,gif", "", uploadPath, true);
            if (message.StartsWith("Fn:"))
            {
                string fileName = message.Substring(3);
                new FImage().CreateThumbnailImage(uploadPath + fileName, 100, -1, uploadPath + "thumb/", fileName, false);
                cookies.SetCookie("lastUpload", fileName, 1);
                message = "已上传：" + fileName;
            }
        }

        orderBy = new FParameter().GetValidParam("orderBy");
        List<FileInfo> files = new FFile().FolderRead(uploadPath, ".jpg,.png,.gif");
        files.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
        if (orderBy == "name_desc")
        {
            files.Reverse();
        }
        int pageNo = list.GetPageNo(), pageNum = list.GetPageNum();
        pageFiles = files.Skip((pageNo - 1) * pageNum).Take(pageNum).ToList();
        pagination = list.GetPagination(files.Count, pageNo, pageNum, 5, orderBy == "" ? "" : "orderBy=" + orderBy);
    }
</script>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<%= new FPage().GetHead("NorleRen 示例", "NorleRen", "上传图片并分页列出", "List.css") %>
</head>
<body>
<form method="post" enctype="multipart/form-data">
    <input type="file" name="file" /> <input type="submit" value="上传" />
</form>
<p id="message"><%= Server.HtmlEncode(message) %></p>
<p id="lastUpload">上次上传：<%= Server.HtmlEncode(lastUpload) %></p>
<table>
    <tr><%= list.GetSelectAllTd() %><%= list.GetOrderByTd("名称", "", orderBy, "name") %><%= list.GetTd("缩略图") %></tr>
<% foreach (FileInfo file in pageFiles) { %>
    <tr <%= list.GetTrScript() %>><%= list.GetSelectCurrentTd(file.Name) %><%= list.GetTd(file.Name) %><%= list.GetTd("<img src=\"upload/thumb/" + file.Name + "\" alt=\"\" />") %></tr>
<% } %>
</table>
<%= pagination %>
</body>
</html>
