// Stand-in for the Jumony HTML parser (Ivony.Html, Ivony.Html.Parser), which no registry serves.
// Only the members MusicSpy calls; parsing and CSS selectors are handed on to AngleSharp.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;

namespace Ivony.Html{
    public interface IHtmlDocument{
        IEnumerable<IHtmlElement> Find(string selector);
    }

    public interface IHtmlElement : IHtmlDocument{
        IHtmlElement FindFirst(string selector);
        IHtmlAttribute Attribute(string name);
        string InnerText();
    }

    public interface IHtmlAttribute{
        string Value();
    }

    class HtmlNode : IHtmlElement{
        readonly IParentNode _node;

        public HtmlNode(IParentNode node){
            _node = node;
        }

        public IEnumerable<IHtmlElement> Find(string selector){
            return _node.QuerySelectorAll(selector).Select(e => (IHtmlElement) new HtmlNode(e)).ToList();
        }

        public IHtmlElement FindFirst(string selector){
            return Find(selector).First();
        }

        public IHtmlAttribute Attribute(string name){
            var value = ((IElement) _node).GetAttribute(name);
            return value == null ? null : new HtmlAttribute(value);
        }

        public string InnerText(){
            return ((INode) _node).TextContent;
        }
    }

    class HtmlAttribute : IHtmlAttribute{
        readonly string _value;

        public HtmlAttribute(string value){
            _value = value;
        }

        public string Value(){
            return _value;
        }
    }
}

namespace Ivony.Html.Parser{
    public class JumonyParser{
        public IHtmlDocument LoadDocument(string url, Encoding encoding, bool refresh){
            return Parse(new WebClient{Encoding = encoding}.DownloadString(url));
        }

        public IHtmlDocument Parse(string html){
            return new HtmlNode(new HtmlParser().ParseDocument(html));
        }
    }
}
