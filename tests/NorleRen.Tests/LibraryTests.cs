/*
 * Exercises the NorleRen helpers that need no current request: MD5 hashing, fetching a page over
 * HTTP, resizing and cropping images, file and folder handling, HTML list cells and pagination,
 * and page head markup. Each test builds its own inputs, such as a loopback HTTP server on a free
 * port or a PNG drawn into a fresh temporary folder from RequestTests.NewFolder. It then calls the
 * helper and checks the exact output. Image tests read their results back through SizeOf or
 * Bitmap, and every file test deletes its folder at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using NorleRen;
using Xunit;

namespace NorleRen.Tests
{
    /// <summary>
    /// 不依赖当前请求的各类测试：MD5、HTML读取、图片、文件、列表单元格、页面头部
    /// </summary>
    public class LibraryTests
    {
        private static int FreePort()
        {
            // Binding port 0 lets the system pick a free loopback port. The listener is stopped
            // right away so that HttpListener can take that port for the test server.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void Md5GivesThe32And16CharacterHash()
        {
            FArithmetic a = new FArithmetic();
            // The 32-character form is the uppercase hex digest of the well-known "abc" test
            // vector. The 16-character form is the middle sixteen digits of that digest, from the
            // ninth on, in lowercase.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", a.md5("abc", 32));
            Assert.Equal("3cd24fb0d6963f7d", a.md5("abc", 16));
            // Any other length gives 32 zeros instead of throwing.
            Assert.Equal(new string('0', 32), a.md5("abc", 8));
        }

        [Fact]
        public void GetHtmlReadsAPageInItsCharsetAndNullWhenUnreachable()
        {
            int port = FreePort();
            string url = "http://127.0.0.1:" + port + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // The server answers exactly two requests, both with the same GB2312 bytes. The third
            // GetHtml call below comes after the listener is closed.
            Task serve = Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] page = Encoding.GetEncoding("GB2312").GetBytes("<p>中文 page</p>");
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    context.Response.Close();
                }
            });
            FHtml html = new FHtml();
            // With the matching charset the Chinese text round-trips exactly. With an empty
            // charset only the ASCII tail is checked, because the decoded Chinese depends on the
            // decoder GetHtml chooses.
            Assert.Equal("<p>中文 page</p>", html.GetHtml(url, "gb2312"));
            Assert.Contains(" page</p>", html.GetHtml(url, ""));
            // Waits up to five seconds for both responses to finish before the listener is closed.
            serve.Wait(5000);
            listener.Close();
            // An unreachable address makes GetHtml return null rather than throw.
            Assert.Null(html.GetHtml(url, "gb2312"));
        }

        /// <summary>
        /// Draws a blue image whose top-left quarter is red and saves it as original.png. The
        /// folder must end with a separator, because the path is joined by plain concatenation.
        /// </summary>
        private static string NewImage(string folder, int width, int height)
        {
            Directory.CreateDirectory(folder);
            string path = folder + "original.png";
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Blue);
                    graphics.FillRectangle(Brushes.Red, 0, 0, width / 2, height / 2);
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        private static Size SizeOf(string path)
        {
            // Disposing the image releases its file lock, so the test folder can still be deleted
            // afterwards.
            using (Image image = Image.FromFile(path))
            {
                return image.Size;
            }
        }

        [Fact]
        public void ThumbnailIsWrittenIntoANewFolder()
        {
            string folder = RequestTests.NewFolder();
            string original = NewImage(folder, 200, 100);
            // The thumb/ folder does not exist yet, so CreateThumbnailImage creates it. The 50x30
            // size is used as given, without keeping the 2:1 ratio.
            new FImage().CreateThumbnailImage(original, 50, 30, folder + "thumb/", "t.png", false);
            Assert.Equal(new Size(50, 30), SizeOf(folder + "thumb/t.png"));
            Assert.True(File.Exists(original));
            // Passing true deletes the source image after the thumbnail is written.
            new FImage().CreateThumbnailImage(original, 40, 40, folder + "thumb/", "d.png", true);
            Assert.False(File.Exists(original));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ThumbnailSizeRules()
        {
            string folder = RequestTests.NewFolder();
            string wide = NewImage(folder, 200, 100);
            FImage image = new FImage();
            // A zero height is derived from the ratio, so 200x100 at width 50 gives 50x25, and a
            // zero width at height 50 gives 100x50. With height -1 the longer side is fitted to
            // 40, so the wide image becomes 40x20 and the tall one 20x40.
            image.CreateThumbnailImage(wide, 50, 0, folder, "w0.png", false);
            image.CreateThumbnailImage(wide, 0, 50, folder, "h0.png", false);
            image.CreateThumbnailImage(wide, 40, -1, folder, "wide.png", false);
            Assert.Equal(new Size(50, 25), SizeOf(folder + "w0.png"));
            Assert.Equal(new Size(100, 50), SizeOf(folder + "h0.png"));
            Assert.Equal(new Size(40, 20), SizeOf(folder + "wide.png"));
            string tall = NewImage(folder, 100, 200);
            image.CreateThumbnailImage(tall, 40, -1, folder, "tall.png", false);
            Assert.Equal(new Size(20, 40), SizeOf(folder + "tall.png"));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ZoomImageCutsARegionIntoAJpeg()
        {
            string folder = RequestTests.NewFolder();
            string original = NewImage(folder, 100, 100);
            FImage image = new FImage();
            // The region at (60,60) of size 30x20 lies wholly in blue, since red only covers 0 to
            // 49. The name cut.png is saved as cut.jpg, and the name red, which has no extension,
            // gets .jpg added.
            image.CreateZoomImage(original, 60, 60, 30, 20, folder + "zoom/", "cut.png", false);
            // The first crop keeps the original so that this one can still read it. This crop cuts
            // from the red corner and then deletes the source.
            image.CreateZoomImage(original, 0, 0, 10, 10, folder + "zoom/", "red", true);
            Assert.False(File.Exists(original));
            using (Bitmap cut = new Bitmap(folder + "zoom/cut.jpg"))
            {
                Assert.Equal(ImageFormat.Jpeg, cut.RawFormat);
                Assert.Equal(new Size(30, 20), cut.Size);
                // JPEG is lossy, so colours are checked against thresholds instead of exact
                // values.
                Assert.True(cut.GetPixel(15, 10).B > 200 && cut.GetPixel(15, 10).R < 50);
            }
            using (Bitmap red = new Bitmap(folder + "zoom/red.jpg"))
            {
                Assert.True(red.GetPixel(5, 5).R > 200 && red.GetPixel(5, 5).B < 50);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void FilesAndFoldersAreWrittenReadListedAndDeleted()
        {
            string folder = RequestTests.NewFolder();
            FFile file = new FFile();
            // NewFolder returns a path that does not exist yet.
            Assert.False(file.CheckFolderPath(folder));
            // With the last argument true, FileWrite creates the missing folder. The text reads
            // back with a line break added after it.
            file.FileWrite("a.txt", folder, "中文内容", true);
            Assert.Equal("中文内容" + Environment.NewLine, file.FileRead(folder + "a.txt"));
            Assert.Equal("中文内容" + Environment.NewLine, file.FileRead(folder, "a.txt"));
            // A missing file reads as an empty string. With false, a missing folder makes the
            // write throw an IOException.
            Assert.Equal("", file.FileRead(folder + "none.txt"));
            Assert.ThrowsAny<IOException>(() => file.FileWrite("a.txt", folder + "none/", "内容", false));
            file.CreateFile(folder + "b.JPG");
            Assert.True(file.CheckFilePath(folder + "b.JPG"));
            file.CreateFolder(folder + "sub");
            Assert.True(file.CheckFolderPath(folder + "sub"));

            // FolderRead given only a path lists subfolders. With an extension list it lists only
            // the files whose extension matches, ignoring case. An empty list returns every file
            // (here a.txt and b.JPG) but not sub, and a missing folder gives an empty list.
            Assert.Equal(new[] { "sub" }, file.FolderRead(folder).ConvertAll(f => f.Name));
            Assert.Equal(new[] { "b.JPG" }, file.FolderRead(folder, ".jpg,.png").ConvertAll(f => f.Name));
            Assert.Equal(2, file.FolderRead(folder, "").Count);
            Assert.Empty(file.FolderRead(folder + "none", ""));

            file.FileDelete(folder + "b.JPG");
            file.FolderDelete(folder + "sub");
            Assert.False(file.CheckFilePath(folder + "b.JPG"));
            Assert.False(file.CheckFolderPath(folder + "sub"));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ListCellsAreWritten()
        {
            FList list = new FList();
            // The current order Name_ASC matches column name regardless of case, so the link flips
            // it to name_desc. The code class shows the current direction, ASC, and the extra
            // query Po=2 comes before orderBy.
            Assert.Equal("<td><a href=\"?Po=2&orderBy=name_desc\"><span>名称</span><code class=\"tdOrderCode_ASC\"></code></a></td>", list.GetOrderByTd("名称", "Po=2", "Name_ASC", "name"));
            // Empty text is written as &nbsp;, and the optional second argument becomes the class
            // attribute.
            Assert.Equal("<td><span>&nbsp;</span></td>", list.GetTd(""));
            Assert.Equal("<td class=\"c\"><span>a</span></td>", list.GetTd("a", "c"));
            // true maps to the disabled label and false to the enabled label.
            Assert.Equal("禁用", list.GetFlagName(true));
            Assert.Equal("启用", list.GetFlagName(false));
            Assert.Equal("<td class=\"tdSelect\"><input type=\"checkbox\" name=\"listObjects\" value=\"\" onclick=\"listSelectAll(this);\" /></td>", list.GetSelectAllTd());
            Assert.Equal("<td class=\"tdSelect\"><input type=\"checkbox\" name=\"listObjects\" value=\"12\" onclick=\"listSelectCurrent(this);\" /></td>", list.GetSelectCurrentTd("12"));
            Assert.Equal("onclick=\"listObject_Click(this);\" onmouseover=\"listObject_Over(this);\" onmouseout=\"listObject_Out(this);\"", list.GetTrScript());
            Assert.Equal("<script language=\"javascript\" type=\"text/javascript\">listSelectOriginal('listObjects');</script>", list.GetTableScript());
        }

        [Fact]
        public void OrderByTdTogglesAscAndDesc()
        {
            FList list = new FList();
            // When the table is sorted descending on the same column, the link asks for name_asc
            // and the class ends in DESC. When another column or no column is sorted, the link
            // starts at _desc and the class suffix stays empty.
            Assert.Equal("<td class=\"c\"><a href=\"?orderBy=name_asc\"><span>&nbsp;</span><code class=\"tdOrderCode_DESC\"></code></a></td>", list.GetOrderByTd("", "", "name_desc", "name", "c"));
            Assert.Contains("?orderBy=id_desc\"><span>Id</span><code class=\"tdOrderCode_\">", list.GetOrderByTd("Id", "", "name_asc", "id"));
            Assert.Contains("?orderBy=id_desc\"><span>Id</span><code class=\"tdOrderCode_\">", list.GetOrderByTd("Id", "", "", "id", "c"));
        }

        [Fact]
        public void PaginationShowsAWindowAroundThePage()
        {
            FList list = new FList();
            // Zero rows give no markup at all.
            Assert.Equal("", list.GetPagination(0, 1, 10, 5, ""));
            // 100 rows at 10 per page make 10 pages, and on page 1 the window of 5 shows pages 1
            // to 5. The first and previous links both point to page 1, next points to page 2 and
            // last to page 10. The extra query comes before Po and Pum.
            string first = list.GetPagination(100, 1, 10, 5, "orderBy=name_asc");
            Assert.StartsWith("<div class=\"Pagination\"><a href=\"?orderBy=name_asc&Po=1&Pum=10\"><code>&laquo;</code></a> <a href=\"?orderBy=name_asc&Po=1&Pum=10\"><code>&lsaquo;</code></a> <span>1</span><a href=\"?orderBy=name_asc&Po=2&Pum=10\">2</a> ", first);
            Assert.Contains("Po=5&Pum=10\">5</a> <a href=\"?orderBy=name_asc&Po=2&Pum=10\"><code>&rsaquo;</code></a> <a href=\"?orderBy=name_asc&Po=10&Pum=10\"><code>&raquo;</code></a> </div>", first);
            Assert.DoesNotContain(">6</a>", first);
            // The window centres on the current page, which appears as a span rather than a link.
            // Page 5 with width 5 shows pages 3 to 7, and page 4 with width 4 shows pages 3 to 6.
            Assert.Equal(new[] { "3", "4", "6", "7" }, Pages(list.GetPagination(100, 5, 10, 5, "")));
            Assert.Contains("<span>5</span>", list.GetPagination(100, 5, 10, 5, ""));
            Assert.Equal(new[] { "3", "5", "6" }, Pages(list.GetPagination(100, 4, 10, 4, "")));
            // 95 rows still make 10 pages. Page 99 is clamped to 10, the window shifts to pages 6
            // to 10, and the next link stays on page 10.
            string last = list.GetPagination(95, 99, 10, 5, "");
            Assert.Equal(new[] { "6", "7", "8", "9" }, Pages(last));
            Assert.Contains("<span>10</span><a href=\"?Po=10&Pum=10\"><code>&rsaquo;</code></a>", last);
            // A page size of zero still produces output, with page 1 as the only other page
            // linked.
            Assert.Equal(new[] { "1" }, Pages(list.GetPagination(30, 2, 0, 5, "")));
        }

        /// <summary>
        /// 分页中当前页以外的页码链接
        /// </summary>
        private static string[] Pages(string pagination)
        {
            // The first, previous, next and last links wrap their text in code elements, so this
            // pattern matches only numbered page links.
            return System.Text.RegularExpressions.Regex.Matches(pagination, "\">(\\d+)</a>").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void HeadHoldsTitleMetaStylesAndScript()
        {
            FPage page = new FPage();
            // Style names are split on semicolons and imported after the three fixed sheets. Every
            // line ends with CRLF, and the head ends with the jQuery script tag.
            string head = page.GetHead("标题", "k1,k2", "描述", "List.css;Form.css");
            Assert.StartsWith("<title>标题</title>\r\n<meta name=\"keywords\" content=\"k1,k2\" />\r\n<meta name=\"description\" content=\"描述\" />\r\n<style type=\"text/css\">\r\n@import \"/style/css/Main.css\";\r\n@import \"/style/css/LayOut.css\";\r\n@import \"/style/css/Share.css\";\r\n@import \"/style/css/List.css\";\r\n@import \"/style/css/Form.css\";\r\n</style>\r\n", head);
            Assert.EndsWith("<script language=\"javascript\" type=\"text/javascript\" src=\"/style/js/jquery-1.4.min.js\"></script>\r\n", head);
            // GetCollections is checked only for the three bookmarking services it links to.
            string links = page.GetCollections();
            Assert.Contains("cang.baidu.com/do/add", links);
            Assert.Contains("shuqian.qq.com/post", links);
            Assert.Contains("myweb.cn.yahoo.com/popadd.html", links);
        }
    }
}
