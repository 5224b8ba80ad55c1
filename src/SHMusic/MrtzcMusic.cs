/*
 * Searches the Host site through calls that must come in order and share static state.
 * SetSesionCode comes first: it reads the session code from the home page's Set-Cookie header into
 * CommonData.Cookie, which every later request sends, followed by the atuvc value for that kind of
 * request. GetResCount then sends the search text to search.php, loads the given result page,
 * keeps its .song rows in _songs and returns the total count. GetSongResults turns those kept rows
 * into SongResults. GetListenUrl and SecondPorcList follow each listen link's redirect to the MP3
 * and read its length to add size and bit rate.
 */
#region 使用命名空间

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Ivony.Html;
using Ivony.Html.Parser;

#endregion

namespace DortaRix.SHMusic{
    /// <summary>
    /// Mrtzcmp3搜索。每个请求都带上Cookie、会话和对应类型的header；
    /// GetResCount取到的结果行保存在静态字段中，供GetSongResults使用。
    /// </summary>
    public class MrtzcMusic{
        private const string Host = "http://mrtzcmp3.net";

        // GetResCount取到的当前页结果行
        private static List<IHtmlElement> _songs = new List<IHtmlElement>();

        /// <summary>
        ///     获取会话码，失败时抛出异常
        /// </summary>
        public static void SetSesionCode(){
            // The home page is asked for with no atuvc suffix; a session cookie from an earlier
            // call is still sent.
            using (var response = GetResponse(CreateRequest(Host + "/", ""))){
                // A missing Set-Cookie header becomes an empty string, so the code reaches the
                // WebException below instead of Regex.Match throwing on null. Value keeps the
                // name, e.g. "sessioncode=0123", and the whole pair goes into the cookie.
                var match = Regex.Match(response.Headers["Set-Cookie"] ?? "", "sessioncode=([0-9a-fA-F]+)");
                if (!match.Success) throw new WebException("没有取得会话码");
                CommonData.SessionId = match.Value;
                // E.g. CookieHeader + "; sessioncode=0123; ", after which CreateRequest appends
                // the atuvc value.
                CommonData.Cookie = CommonData.CookieHeader + "; " + CommonData.SessionId + "; ";
            }
        }

        /// <summary>
        ///     获取歌曲结果数量，并保存该页的结果行
        /// </summary>
        /// <param name="url">pagechange.php地址</param>
        /// <param name="searchText">搜索文本，先提交给search.php以生成hash</param>
        /// <returns>结果总数</returns>
        public static int GetResCount(string url, string searchText){
            // The response is discarded; the request registers the search text with the session,
            // and a page URL whose hash was made from other text then fails with a WebException.
            GetHtml(Host + "/search.php?q=" + Uri.EscapeDataString(searchText), CommonData.SearchAtuvc);
            var document = new JumonyParser().Parse(GetHtml(url, CommonData.SearchAtuvc));
            // _songs is replaced before the count is parsed, so a page without #count still
            // changes the kept rows before First() throws.
            _songs = document.Find(".song").ToList();
            return Convert.ToInt32(document.Find("#count").First().InnerText().Trim());
        }

        /// <summary>
        ///     获取该页的歌曲结果
        /// </summary>
        /// <param name="page">页码（结果行已由GetResCount按该页取得）</param>
        public static List<SongResult> GetSongResults(int page){
            // Ids restart at 1 for every page, taken from the list count before each Add; a row
            // missing any of the four selectors throws out of the method.
            var srSongResults = new List<SongResult>();
            foreach (var ihe in _songs){
                srSongResults.Add(new SongResult{
                    Id = (srSongResults.Count + 1).ToString(CultureInfo.InvariantCulture),
                    艺术家 = ihe.FindFirst(".artist").InnerText().Trim(),
                    曲名 = ihe.FindFirst(".title").InnerText().Trim(),
                    时长 = ihe.FindFirst(".time").InnerText().Trim(),
                    ListenUrl = Host + ihe.FindFirst("a.listen").Attribute("href").Value()
                });
            }
            return srSongResults;
        }

        /// <summary>
        ///     由试听链接取得MP3地址（302跳转的目标）
        /// </summary>
        public static string GetListenUrl(string listenUrl){
            var request = CreateRequest(listenUrl, CommonData.ListenAtuvc);
            // With redirects off, the 302 response itself comes back, so its Location header is
            // the MP3 address, or null if it carries none.
            request.AllowAutoRedirect = false;
            using (var response = GetResponse(request)){
                return response.Headers["Location"];
            }
        }

        /// <summary>
        ///     二次解析：由MP3文件大小得到大小和比特率
        /// </summary>
        public static List<SongResult> SecondPorcList(List<SongResult> srSongResults){
            foreach (var sr in srSongResults){
                try{
                    var request = CreateRequest(GetListenUrl(sr.ListenUrl), CommonData.DownAtuvc);
                    // HEAD fetches only headers, so the length is read without downloading the
                    // MP3; ContentLength is -1 when no length is sent.
                    request.Method = "HEAD";
                    double size;
                    using (var response = GetResponse(request)){
                        size = response.ContentLength;
                    }
                    var time = sr.时长.Split(':');
                    // Only mm:ss is read: "03:38" gives 3*60+38 = 218 s; a value without ':'
                    // throws, and the row keeps its basic fields.
                    var seconds = Convert.ToInt32(time[0]) * 60 + Convert.ToInt32(time[1]);
                    sr.大小 = Math.Round(size / 1024 / 1024, 2) + "MB";
                    // Size is in mebibytes and bit rate in kilobits per second: 3,488,000 bytes
                    // over 218 s gives 3,488,000/1,048,576 ≈ 3.33MB and 3,488,000*8/218/1000 =
                    // 128kbps.
                    sr.比特率 = Math.Round(size * 8 / seconds / 1000) + "kbps";
                }
                catch (Exception){
                    // 取不到大小的行保留基本信息
                }
            }
            // The same list is returned, changed in place.
            return srSongResults;
        }

        private static HttpWebRequest CreateRequest(string url, string atuvc){
            var request = (HttpWebRequest) WebRequest.Create(url);
            request.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; Trident/6.0)";
            // Before SetSesionCode has run, Cookie is null, and only CookieHeader plus "; " goes
            // ahead of atuvc.
            request.Headers[HttpRequestHeader.Cookie] = (CommonData.Cookie ?? CommonData.CookieHeader + "; ") + atuvc;
            return request;
        }

        /// <summary>
        ///     取得响应；出错时先关闭错误响应，使连接回到连接池
        /// </summary>
        private static WebResponse GetResponse(WebRequest request){
            try{
                return request.GetResponse();
            }
            catch (WebException ex){
                if (ex.Response != null) ex.Response.Close();
                throw;
            }
        }

        private static string GetHtml(string url, string atuvc){
            using (var response = GetResponse(CreateRequest(url, atuvc))){
                // The body is decoded as UTF-8 whatever charset the response declares.
                return new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
            }
        }
    }
}
