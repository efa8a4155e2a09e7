using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using NorleRen;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorleRen.Tests
{
    /// <summary>
    /// 读取当前请求（参数、Cookie、上传文件）的各类测试
    /// </summary>
    public class RequestTests
    {
        /// <summary>
        /// 以指定参数建立当前请求（主机为www.example.com:8080）
        /// </summary>
        private static HttpContext Open(string query)
        {
            // HttpRuntime reads the application's virtual path from this AppDomain entry. Without
            // a web host it has to be set before any HttpContext is built.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            HttpContext.Current = new HttpContext(new TestRequest(query, null, null));
            return HttpContext.Current;
        }

        [Fact]
        public void ParameterReadsTheQueryString()
        {
            // ids holds 1,x,3 and other holds 4,0,5. GetValidIds reads ids by default, drops
            // non-numbers and zero, and joins the rest with commas.
            Open("ids=1,x,3&id=7&bad=7x&name=%E4%B8%AD+a&other=4,0,5");
            FParameter p = new FParameter();
            Assert.Equal("1,3", p.GetValidIds());
            Assert.Equal("4,5", p.GetValidIds("other"));
            Assert.Equal(7, p.GetValidId());
            Assert.Equal(7, p.GetValidId("id"));
            // The UTF-8 percent escapes are decoded, and the plus becomes a space.
            Assert.Equal("中 a", p.GetValidParam("name"));
            Assert.Equal("example.com", p.GetHost());
            Assert.Equal("example.com:8080", p.GetHost2());
            // GetGB2312 percent-encodes the text in GB2312, using uppercase hex digits.
            Assert.Equal("%D6%D0%CE%C4", p.GetGB2312("中文"));
            // Wrapping both the id and the column in commas makes 2 match only a whole list item,
            // not 12 or 21.
            Assert.Equal("CHARINDEX(',2,',','+ids+',')>0", p.IdInIds(2, "ids"));
        }

        [Fact]
        public void GetValidIdFallsBackWhenMissingOrNotANumber()
        {
            // 99999999999 exceeds int.MaxValue, so like 7x it fails to parse. The default is
            // returned instead, 0 or the given 5, and a missing ids parameter gives "0".
            Open("bad=7x&big=99999999999");
            FParameter p = new FParameter();
            Assert.Equal(0, p.GetValidId());
            Assert.Equal(0, p.GetValidId("bad"));
            Assert.Equal(5, p.GetValidId("missing", 5));
            Assert.Equal(5, p.GetValidId("big", 5));
            Assert.Equal("", p.GetValidParam("missing"));
            Assert.Equal("0", p.GetValidIds());
        }

        [Fact]
        public void ConvertToValidIdsDropsBadItemsAndKeepsTheLimit()
        {
            FParameter p = new FParameter();
            // An item is kept only if it parses as a positive int, so 12.3d23, abc, the
            // overflowing number, the empty item, -3 and 0 are all dropped. Null, or nothing left,
            // gives "0", and a limit of 2 keeps the first two valid items.
            Assert.Equal("12", p.ConvertToValidIds("12.3d23,12", 0));
            Assert.Equal("0", p.ConvertToValidIds("abc", 0));
            Assert.Equal("0", p.ConvertToValidIds(null, 0));
            Assert.Equal("7", p.ConvertToValidIds("99999999999,,-3,0,7", 0));
            Assert.Equal("1,2", p.ConvertToValidIds("1,x,2,3", 2));
        }

        [Fact]
        public void CookiesAreSetReadAndCleaned()
        {
            HttpContext context = Open("");
            FCookies c = new FCookies();
            // SetCookie stores the URL-encoded value on the response and sets it to expire the
            // given number of days from now. With 0 days Expires stays unset, which makes it a
            // session cookie.
            c.SetCookie("user", "张 三", 2);
            c.SetCookie("session", "x", 0);
            HttpCookie user = context.Response.Cookies["user"];
            Assert.Equal(HttpUtility.UrlEncode("张 三"), user.Value);
            Assert.InRange(user.Expires, DateTime.Now.AddDays(2).AddMinutes(-1), DateTime.Now.AddDays(2));
            Assert.Equal(DateTime.MinValue, context.Response.Cookies["session"].Expires);

            // GetCookie reads from the request cookies, so these are added there by hand. Values,
            // including sub-keys, are URL-decoded, and a missing cookie or key reads as an empty
            // string.
            context.Request.Cookies.Add(new HttpCookie("user", HttpUtility.UrlEncode("张 三")));
            HttpCookie group = new HttpCookie("group");
            group["key"] = HttpUtility.UrlEncode("a&b");
            context.Request.Cookies.Add(group);
            Assert.Equal("张 三", c.GetCookie("user"));
            Assert.Equal("a&b", c.GetCookie("group", "key"));
            Assert.Equal("", c.GetCookie("group", "none"));
            Assert.Equal("", c.GetCookie("none"));
            Assert.Equal("", c.GetCookie("none", "key"));

            // On a fresh request the response starts with no cookies, so the user cookie found
            // below must have been written by CleanCookie, with an empty value and a past expiry.
            context = Open("");
            c.CleanCookie("user");
            Assert.Equal("", context.Response.Cookies["user"].Value);
            Assert.True(context.Response.Cookies["user"].Expires < DateTime.Now);
        }

        [Fact]
        public void PageNoAndPageNumComeFromPoAndPum()
        {
            // Po and Pum give the page number and the page size. Missing, negative or non-numeric
            // values fall back to page 1 and 15 rows.
            Open("Po=3&Pum=5");
            FList list = new FList();
            Assert.Equal(3, list.GetPageNo());
            Assert.Equal(5, list.GetPageNum());
            Open("");
            Assert.Equal(1, list.GetPageNo());
            Assert.Equal(15, list.GetPageNum());
            Open("Po=-2&Pum=abc");
            Assert.Equal(1, list.GetPageNo());
            Assert.Equal(15, list.GetPageNum());
        }

        /// <summary>
        /// 对www.example.com:8080的请求；给出文件时以multipart/form-data提交该文件
        /// </summary>
        private class TestRequest : SimpleWorkerRequest
        {
            /// <summary>
            /// This string separates the parts of the multipart body and is repeated in the
            /// Content-Type header.
            /// </summary>
            private const string Boundary = "NorleRenBoundary";
            /// <summary>
            /// body stays null for a plain GET request.
            /// </summary>
            private readonly byte[] body;

            /// <summary>
            /// The base request maps application / to the temp folder, serves list.aspx, and sends
            /// its output to a StringWriter that is never read.
            /// </summary>
            public TestRequest(string query, string fileName, byte[] content)
                : base("/", Path.GetTempPath(), "list.aspx", query, new StringWriter())
            {
                if (fileName != null)
                {
                    // Builds one form part named file that holds the file name and the raw bytes,
                    // closed by the final boundary with its two trailing dashes.
                    byte[] head = Encoding.UTF8.GetBytes("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                    byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + Boundary + "--\r\n");
                    body = head.Concat(content).Concat(tail).ToArray();
                }
            }

            public override string GetHttpVerbName()
            {
                // A body turns the request into a POST, so the form, and with it Files, gets
                // parsed.
                return body == null ? "GET" : "POST";
            }

            public override string GetServerName()
            {
                return "www.example.com";
            }

            public override int GetLocalPort()
            {
                return 8080;
            }

            public override string GetKnownRequestHeader(int index)
            {
                // Content-Type and Content-Length are supplied only when there is a body. Every
                // other header comes from the base request.
                if (body != null && index == HeaderContentType)
                {
                    return "multipart/form-data; boundary=" + Boundary;
                }
                if (body != null && index == HeaderContentLength)
                {
                    return body.Length.ToString();
                }
                return base.GetKnownRequestHeader(index);
            }

            /// <summary>
            /// Mono的HttpCookie读取web配置时要映射应用目录
            /// </summary>
            public override string MapPath(string virtualPath)
            {
                return Path.GetTempPath();
            }

            /// <summary>
            /// The whole body is handed over as preloaded, so the runtime has no further entity
            /// data to read from this worker request.
            /// </summary>
            public override byte[] GetPreloadedEntityBody()
            {
                return body;
            }

            public override bool IsEntireEntityBodyIsPreloaded()
            {
                return body != null;
            }
        }

        private static HttpPostedFile Post(string fileName, byte[] content)
        {
            // The context is not made current. Its parsed Files collection holds the one uploaded
            // file.
            return new HttpContext(new TestRequest("", fileName, content)).Request.Files[0];
        }

        /// <summary>
        /// 临时目录中一个尚不存在的文件夹路径（以分隔符结尾）
        /// </summary>
        public static string NewFolder()
        {
            // A GUID in N format gives 32 hex digits without dashes. The trailing separator lets
            // callers append file names directly.
            return Path.Combine(Path.GetTempPath(), "norleren-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        }

        [Fact]
        public void UploadSavesThePostedFile()
        {
            string folder = NewFolder();
            byte[] content = Encoding.ASCII.GetBytes("picture bytes");
            // With an empty name, Upload makes up its own, keeps the original .PNG case and
            // returns Fn: followed by the saved name. A given name takes the original extension.
            // The extension list matches regardless of case, and true creates the missing folder.
            string result = new FUpload().Upload(Post("a.PNG", content), 1, "jpg,png", "", folder, true);
            Assert.StartsWith("Fn:", result);
            Assert.EndsWith(".PNG", result);
            Assert.Equal(content, File.ReadAllBytes(folder + result.Substring(3)));

            Assert.Equal("Fn:named.PNG", new FUpload().Upload(Post("b.PNG", content), 0, "png", "named", folder, false));
            Assert.Equal(content, File.ReadAllBytes(folder + "named.PNG"));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UploadRefusesSizeTypeAndFolder()
        {
            string folder = NewFolder();
            FUpload upload = new FUpload();
            // One byte over 1 MB is refused, while exactly 1024*1024 bytes is accepted at the end.
            // A name with no dot counts as a wrong type, and the refusal message lists the allowed
            // types. With false, a missing folder is refused and is not created.
            Assert.Equal("上传失败，文件超过 1M", upload.Upload(Post("big.png", new byte[1024 * 1024 + 1]), 1, "png", "", folder, true));
            Assert.Equal("上传失败，文件格式限制( jpg,png )", upload.Upload(Post("a.txt", new byte[1]), 1, "jpg,png", "", folder, true));
            Assert.Equal("上传失败，文件格式限制( png )", upload.Upload(Post("png", new byte[1]), 1, "png", "", folder, true));
            Assert.Equal("上传失败，文件路径错误", upload.Upload(Post("a.png", new byte[1]), 1, "png", "", folder, false));
            Assert.False(Directory.Exists(folder));
            // This successful upload creates the folder, so it exists to be deleted below.
            Assert.StartsWith("Fn:", upload.Upload(Post("a.png", new byte[1024 * 1024]), 1, "png", "", folder, true));
            Directory.Delete(folder, true);
        }
    }
}
