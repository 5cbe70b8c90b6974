/*
 * A SiteSetting with a name and a default flag that can be read from and written to an XML element
 * whose element name is the template name. The defaults (title tag "title", sizes 20 and 2000) are
 * applied before loading, so children missing from the XML keep those defaults. createElement
 * writes the same child tags that the loading constructor reads. get returns a plain SiteSetting,
 * and clone also copies the name and the default flag.
 */
using System.Collections.Generic;
using System.Xml;

namespace CyriTro.main.settings
{
    /// <summary>
    /// サイトテンプレートクラス
    /// ・HTMLサイト情報
    /// </summary>
    public class SiteTemplate : SiteSetting
    {
        public const int MATCHPOS_START = 1;
        public const int MATCHPOS_MID = 2;
        public const int MATCHPOS_END = 3;

        private const string DEFAULT_TITLE = "title";
        private const long DEFAULT_MINSIZE = 20;
        private const long DEFAULT_MAXSIZE = 2000;

        // XML書き込みタグ名
        private const string TAG_DEFAULT = "Default";
        private const string TAG_URI = "URI";
        private const string TAG_TAGNAME = "Tag";
        private const string ATTR_TAGNAME = "AttributeName";
        private const string TAG_SAVESTART = "SaveStart";
        private const string TAG_SAVEEND = "SaveEnd";
        private const string TAG_IGNORESTART = "IgnoreStart";
        private const string TAG_IGNOREEND = "IgnoreEnd";
        private const string TAG_DIR = "Directory";
        private const string TAG_ENCODE = "Encoding";
        private const string TAG_TITLE = "TitleTag";
        private const string TAG_MAXSIZE = "MaxSize";
        private const string TAG_MINSIZE = "MinSize";
        private const string TAG_PIXRESTRICT = "PixRestriction";
        private const string ATTR_PIXRESTRICT_WIDTH = "width";
        private const string ATTR_PIXRESTRICT_HEIGHT = "height";

        private string name;
        private bool defaultTemplate;  // デフォルトテンプレート  

        /// <summary>
        /// Uses XmlDocument.CreateElement, which throws for a string that is not a valid XML
        /// element name. "site1" passes, while "my site" and "1site" fail.
        /// </summary>
        public static bool checkName(string name)
        {
            if (name == null || name.Length == 0)
            {
                return false;
            }
            try
            {
                new System.Xml.XmlDocument().CreateElement(name);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public SiteTemplate()
        {
            setDefault();

            setModified(false);
        }

        /// <summary>
        /// setDefault runs first so that absent children keep the defaults. The flag is cleared
        /// last, because loading pixel restrictions through addPixRestriction raises it.
        /// </summary>
        public SiteTemplate(System.Xml.XmlElement ele)
        {
            setDefault();
            get(ele);

            setModified(false);
        }

        private void setDefault()
        {
            titleTag = DEFAULT_TITLE;
            maxSize = DEFAULT_MAXSIZE;
            minSize = DEFAULT_MINSIZE;
            defaultTemplate = false;
        }


        /// <summary>
        /// Dispatches on each child's element name. Unknown children are ignored, and the order of
        /// children does not matter. Every child node is cast to XmlElement, so the element must
        /// contain only element children.
        /// </summary>
        private void get(System.Xml.XmlElement ele)
        {
            name = ele.Name.Trim();

            System.Collections.IEnumerator enumerator = ele.GetEnumerator();
            while (enumerator.MoveNext())
            {
                System.Xml.XmlElement childEle = (System.Xml.XmlElement)enumerator.Current;
                string str = childEle.InnerText.Trim();
                if (childEle.Name == TAG_URI)
                {

                    URI = str;
                }
                else if (childEle.Name == TAG_DIR)
                {

                    dir = str;
                }
                else if (childEle.Name == TAG_DEFAULT)
                {
                    // bool.Parse accepts only "True" or "False", in any case. Its failure is not
                    // caught here, unlike the size fields.
                    defaultTemplate = bool.Parse(str);
                }
                else if (childEle.Name == TAG_TAGNAME)
                {

                    tagNames.Add(str);
                    // GetAttribute returns "" when the attribute is absent, so a pair is still
                    // added and the two lists stay aligned.
                    attrNames.Add(childEle.GetAttribute(ATTR_TAGNAME));
                }
                else if (childEle.Name == TAG_SAVESTART)
                {

                    // Appended as read. There is no empty or duplicate check beyond trimming the
                    // inner text.
                    saveStrStart.Add(str);
                }
                else if (childEle.Name == TAG_SAVEEND)
                {
                    saveStrEnd.Add(str);
                }
                else if (childEle.Name == TAG_IGNORESTART)
                {
                    ignoreStrStart.Add(str);
                }
                else if (childEle.Name == TAG_IGNOREEND)
                {
                    ignoreStrEnd.Add(str);
                }
                else if (childEle.Name == TAG_ENCODE)
                {
                    encoding = str;
                }
                else if (childEle.Name == TAG_TITLE)
                {
                    titleTag = str;
                }
                else if (childEle.Name == TAG_MAXSIZE)
                {
                    try
                    {
                        // Text that cannot be parsed leaves the previous value, which is the
                        // default unless an earlier MaxSize child set it.
                        maxSize = long.Parse(str);
                    }
                    catch
                    {
                    }
                }
                else if (childEle.Name == TAG_MINSIZE)
                {
                    try
                    {
                        minSize = long.Parse(str);
                    }
                    catch
                    {
                    }
                }
                else if (childEle.Name == TAG_PIXRESTRICT)
                {
                    try
                    {
                        // Width and height come from attributes, and the operator comes from the
                        // inner text. Any parse failure skips this child. A size that is already
                        // present is skipped whatever its operator, so ">=" and "<=" entries at
                        // 100x0 keep only the first.
                        int w = int.Parse(childEle.GetAttribute(ATTR_PIXRESTRICT_WIDTH));
                        int h = int.Parse(childEle.GetAttribute(ATTR_PIXRESTRICT_HEIGHT));
                        if(!contains(w, h))
                        {
                            addPixRestriction(w, h, str);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        public System.Xml.XmlNode createElement(XmlDocument xmlDoc)
        {

            // The template name becomes the element name. Names set through setName have already
            // passed checkName.
            XmlElement element = xmlDoc.CreateElement(getName());
            set(xmlDoc, element);
            return element;
        }

        private void set(XmlDocument xmlDoc, XmlElement element)
        {
            // Written only when true, because the loader treats a missing Default child as false.
            if (defaultTemplate)
            {
                appendChild(xmlDoc, element, TAG_DEFAULT, this.defaultTemplate.ToString());
            }
            appendChild(xmlDoc, element, TAG_URI, URI);

            // タグ属性値ペア
            for (int index = 0; index < tagNames.Count; index++)
            {
                // Pairs with an empty tag or an empty attribute are not written, so they are lost
                // on reload.
                if (tagNames[index] != null && tagNames[index].Length > 0
                   && attrNames[index] != null && attrNames[index].Length > 0)
                {
                    XmlElement tagele = xmlDoc.CreateElement(TAG_TAGNAME);
                    tagele.InnerText = tagNames[index];
                    tagele.SetAttribute(ATTR_TAGNAME, attrNames[index]);
                    element.AppendChild(tagele);
                }
            }

            // 保存開始
            set(xmlDoc, element, saveStrStart, TAG_SAVESTART);

            // 保存終了
            set(xmlDoc, element, saveStrEnd, TAG_SAVEEND);

            // 無視開始
            set(xmlDoc, element, ignoreStrStart, TAG_IGNORESTART);

            // 無視終了
            set(xmlDoc, element, ignoreStrEnd, TAG_IGNOREEND);

            appendChild(xmlDoc, element, TAG_DIR, dir);
            appendChild(xmlDoc, element, TAG_ENCODE, encoding);
            appendChild(xmlDoc, element, TAG_TITLE, titleTag);
            appendChild(xmlDoc, element, TAG_MAXSIZE, maxSize.ToString());
            appendChild(xmlDoc, element, TAG_MINSIZE, minSize.ToString());

            foreach(PixRestriction restriction in pixRestriction)
            {
                XmlElement retEle = xmlDoc.CreateElement(TAG_PIXRESTRICT);
                // getSymbol throws for a restriction that has no operator.
                retEle.InnerText = restriction.getSymbol();
                retEle.SetAttribute(ATTR_PIXRESTRICT_WIDTH, restriction.getWidth() + "");
                retEle.SetAttribute(ATTR_PIXRESTRICT_HEIGHT, restriction.getHeight() + "");
                element.AppendChild(retEle);
            }
        }

        private void set(XmlDocument xmlDoc, XmlElement element, List<string> list, string tag)
        {
            // Null and empty entries are skipped, matching the filtering done by copyTo.
            foreach (string str in list)
            {
                if (str != null && str.Length > 0)
                {
                    appendChild(xmlDoc, element, tag, str);
                }
            }
        }

        private void appendChild(XmlDocument xmlDoc, XmlElement element, string tagName, string innerText)
        {
            XmlElement ele = xmlDoc.CreateElement(tagName);
            ele.InnerText = innerText;
            element.AppendChild(ele);
        }


        /// <summary>
        /// The name and the default flag are not carried into the plain SiteSetting.
        /// </summary>
        public SiteSetting get()
        {
            SiteSetting siteSetting = new SiteSetting();
            base.copyTo(siteSetting);
            return siteSetting;
        }

        public SiteTemplate clone()
        {
            // The new template starts with the defaults, and copyTo then overwrites every field.
            // The result ends up unmodified because the base copyTo clears the flag.
            SiteTemplate that = new SiteTemplate();
            copyTo(that);
            return that;
        }

        public void copyTo(SiteTemplate that)
        {
            // 親クラスの情報のコピー
            base.copyTo(that);

            that.name = this.name;
            that.defaultTemplate = this.defaultTemplate;
        }


        public string getName()
        {
            return name;
        }

        public void setName(string name)
        {
            // Invalid names are ignored without any signal. checkName sees the untrimmed text, so
            // a name with surrounding spaces is rejected rather than trimmed.
            if (!checkName(name))
            {
                return;
            }

            if (this.name == null || this.name.Trim() != name.Trim())
            {
                this.name = name.Trim();
                setModified(true);
            }
        }

        public bool isDefault()
        {
            return this.defaultTemplate;
        }

        /// <summary>
        /// Public overload that only toggles the flag. The private setDefault() resets the title
        /// and size defaults instead.
        /// </summary>
        public void setDefault(bool isDefault)
        {
            if (this.defaultTemplate != isDefault)
            {
                this.defaultTemplate = isDefault;
                setModified(true);
            }
        }
    }
}
