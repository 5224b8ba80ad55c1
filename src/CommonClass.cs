#region 使用命名空间

using System;
using System.Text;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using DortaRix.SHMusic;
using Microsoft.Win32;

#endregion

namespace DortaRix{
    /// <summary>
    /// 公共类
    /// </summary>
    public class CommonClass{
        /// <summary>
        /// 根据url地址以GET方式获取HTML内容
        /// </summary>
        /// <param name="url"></param>
        /// <returns>成功：返回HTML文本内容;失败：返回null或异常信息</returns>
        public static string GetHtmlContent(string url){
            // Throws on a malformed URL before the try block, so the caller sees the exception.
            var uri = new Uri(url);
            //通过Create()方法创建一个HttpWebRequest对象
            var _Request = (HttpWebRequest)WebRequest.Create(uri);
            _Request.Method = "GET";
            // Timeout is in milliseconds, 25 seconds.
            _Request.Timeout = 25000;
            _Request.Accept = "text/html,application/xhtml+xml,application/xml;*/*";
            _Request.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; Trident/6.0)";

            try{
                // The response and its reader are disposed so that the connection goes back to the pool.
                using (var _Response = (HttpWebResponse) _Request.GetResponse()){
                    if (_Response.StatusCode == HttpStatusCode.OK){
                        using (var _Stream = new StreamReader(_Response.GetResponseStream(), Encoding.GetEncoding("utf-8"))){
                            var htmlString = _Stream.ReadToEnd();
                            return htmlString;
                        }
                    }
                }
                // A non-OK status returns null, while an exception returns its text, so callers
                // cannot tell page content from an error message.
                return null;
            }
            catch (Exception ex){
                // An error response is closed too, so that its connection goes back to the pool.
                var webException = ex as WebException;
                if (webException != null && webException.Response != null) webException.Response.Close();
                return ex.ToString();
            }
        }

        /// <summary>
        /// 全Unicode转汉字
        /// </summary>
        public static string UnicodeToString(string text){
            // Every "&amp;" is deleted rather than decoded.
            if (text.Contains("&amp;"))
                text = text.Replace("&amp;", "");
            // Matches decimal references only, such as "&#20320;"; hex forms like "&#x4F60;" stay
            // untouched.
            var regex = new Regex(@"\&\#(\d)+;");
            var ms = regex.Matches(text);
            foreach (var s in ms){
                var tempStr = s.ToString().Replace("&#", "").Replace(";", "");
                // This branch cannot be reached, because the pattern only allows digits.
                if (tempStr == "amp"){
                    //过滤掉暂时碰到的
                    text = "&";
                    continue;
                }
                //十进制编码转为16
                var hex = Convert.ToString(int.Parse(tempStr), 16);
                //UTF-32再转为字符串
                var temp = Encoding.UTF32.GetString(BitConverter.GetBytes(Convert.ToInt32(hex, 16))).Replace("\0", "");
                // The code point's four little-endian bytes are read as UTF-32 and zero chars
                // dropped, so a value above 0xFFFF comes out as its surrogate pair.
                text = text.Replace(s.ToString(), temp);
            }
            return text;
        }

        /// <summary>
        /// 获取浏览器启动路径
        /// </summary>
        public static string GetDefaultWebBrowserFilePath(){
            // The default browser is read from the http open command, which usually looks like
            // "\"C:\\...\\browser.exe\" -- \"%1\"".
            var key = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command\");
            if (key == null) return "iexplore.exe";
            var path = key.GetValue("").ToString();
            key.Close();
            // Takes the text between the first pair of quotes; a command that does not start with
            // a quote is taken up to its first space.
            if (!path.StartsWith("\"", StringComparison.Ordinal)) return path.Split(' ')[0];
            return path.Substring(1, path.IndexOf("\"", 1, StringComparison.Ordinal) - 1);
        }
}

    /// <summary>
    /// 封字段类
    /// </summary>
    public class CommonData{
        #region 重要header信息
        /// <summary>
        /// Cookie
        /// </summary>
        public const string CookieHeader = "key1=value1; __utma=97131331.399531774.1387779588.1388054083.1388060656.7;" +
                                           "__utmc=97131331; __utmz=97131331.1388054083.6.5.utmcsr=baidu.com|utmccn=(referral)|utmcmd=referral|utmcct=/";

        /// <summary>
        /// 完整Cookie
        /// </summary>
        private static string _cookie;
        /// <summary>
        /// These static properties hold state for the whole process and have no locking.
        /// </summary>
        public static string Cookie{
            get { return _cookie;}
            set { _cookie = value;}
        }

        /// <summary>
        /// 会话重用
        /// </summary>
        private static string _sessionId;
        public static string SessionId{
            get { return _sessionId;}
            set { _sessionId = value;}
        }

        /// <summary>
        /// 下载Header
        /// </summary>
        public const string DownAtuvc = "__atuvc=4%7C23;";

        /// <summary>
        /// 搜索Header
        /// </summary>
        public const string SearchAtuvc = "__utmb=97131331.1.10.1388060656;";

        /// <summary>
        /// 试听Header
        /// </summary>
        public const string ListenAtuvc = "__utmb=97131331.5.10.1388060656;";

        #endregion

        #region 重要参数（动态获取）

        /// <summary>
        /// 文件名
        /// </summary>
        private static string _fileName;
        public static string FileName{
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// 歌曲Id
        /// </summary>
        private static string _songId;
        public static string SongId{
            get { return _songId; }
            set { _songId = value; }
        }

        #endregion
    }
}
