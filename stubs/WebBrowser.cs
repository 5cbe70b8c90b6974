// Stand-in for the WebBrowser control's HTML engine, which Mono lacks (its Document is null).
// Compiled only off Windows; it declares just the members that Downloader and PageLoader call
// and hands the parsing on to HtmlAgilityPack. Text and attribute values come back with
// entities decoded, a missing attribute as "", and tag names match in any case.
using System;
using System.Collections;
using System.Collections.Generic;
using HtmlAgilityPack;

namespace System.Windows.Forms
{
    public class WebBrowser : IDisposable
    {
        private HtmlDocument document;

        public bool ScriptErrorsSuppressed { get; set; }

        public HtmlDocument Document
        {
            get { return document; }
        }

        public void Navigate(string urlString)
        {
            document = new HtmlDocument();
        }

        public void Dispose()
        {
        }
    }

    public sealed class HtmlDocument
    {
        private HtmlAgilityPack.HtmlDocument document = new HtmlAgilityPack.HtmlDocument();

        public HtmlDocument OpenNew(bool replaceInHistory)
        {
            document = new HtmlAgilityPack.HtmlDocument();
            return this;
        }

        public void Write(string text)
        {
            document.LoadHtml(text ?? "");
        }

        public HtmlElementCollection GetElementsByTagName(string tagName)
        {
            List<HtmlElement> elements = new List<HtmlElement>();
            foreach (HtmlNode node in document.DocumentNode.Descendants(tagName.ToLowerInvariant()))
            {
                elements.Add(new HtmlElement(node));
            }
            return new HtmlElementCollection(elements);
        }
    }

    public sealed class HtmlElementCollection : IEnumerable
    {
        private readonly List<HtmlElement> elements;

        internal HtmlElementCollection(List<HtmlElement> elements)
        {
            this.elements = elements;
        }

        public int Count
        {
            get { return elements.Count; }
        }

        public HtmlElement this[int index]
        {
            get { return elements[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return elements.GetEnumerator();
        }
    }

    public sealed class HtmlElement
    {
        private readonly HtmlNode node;

        internal HtmlElement(HtmlNode node)
        {
            this.node = node;
        }

        public string InnerText
        {
            get { return HtmlEntity.DeEntitize(node.InnerText); }
        }

        public string GetAttribute(string attributeName)
        {
            return HtmlEntity.DeEntitize(node.GetAttributeValue(attributeName.ToLowerInvariant(), ""));
        }
    }
}
