/*
 * Holds one site's settings: a URI prefix, tag/attribute pairs, four lists of save and ignore
 * strings, a directory, an encoding, a title tag, file size bounds and pixel restrictions on image
 * dimensions. Most setters trim strings and raise the modified flag only when the stored value
 * actually changes. tagNames and attrNames are parallel lists, and the add, set and remove methods
 * keep their indexes aligned. The nested PixRestriction class tests one width/height pair against
 * one operator, and match(int, int) requires every restriction in the list to pass. copyTo hands a
 * filtered copy to another instance and leaves that instance unmodified.
 */
using System.Collections.Generic;
using System.Linq;

namespace CyriTro.main.settings
{
    /// <summary>
    /// HTMLサイト情報
    /// </summary>
    public class SiteSetting
	{
        /// <summary>
        /// エンコード
        /// </summary>
        public static string ENCNAME_UNDEF = "自動判定";
        public static string ENCNAME_UTF_8 = "UTF-8";
        public static string ENCNAME_UTF_16 = "UTF-16";
        public static string ENCNAME_EUC_JP = "EUC-JP";
        public static string ENCNAME_Shift_JIS = "Shift_JIS";
        public static string ENCNAME_ISO_8859_1 = "ISO-8859-1";
        public static string ENCNAME_ISO_2022_JP = "ISO-2022-JP";
        /// <summary>
        /// Returns a new array on each call, with ENCNAME_UNDEF first and then the six named
        /// encodings, so callers may change the array without affecting this class.
        /// </summary>
        public static string[] getEncnameList()
        {
            return new string[] {ENCNAME_UNDEF,ENCNAME_UTF_8,ENCNAME_UTF_16,ENCNAME_EUC_JP,ENCNAME_Shift_JIS,ENCNAME_ISO_8859_1,ENCNAME_ISO_2022_JP};
        }

        // ピクセル制限__不等号
        public static string PIX_NOTSPECIFIED_SYMBOL = "*";
        public static int PIX_NOTSPECIFIED_MAX = int.MaxValue;
        /// <summary>
        /// A width or height equal to this value means match does not check that dimension at all.
        /// </summary>
        public static int PIX_NOTSPECIFIED_MIN = 0;
        /// <summary>
        /// Inequality code for "no operator". Every branch of match skips it, so match accepts any
        /// size, while getSymbol throws.
        /// </summary>
        public static int PIX_NOTSPECIFIED = -1;
        public static int PIX_EQUALS = 0; // 等しい
        public static int PIX_NOTEQUALS = 1; // 等しくない
        public static int PIX_LESSEQUALS = 2; // <=
        public static int PIX_GREATEREQUALS = 3; // >=

        public static string PIX_EQUALS_SYMBOL = "=";
        public static string PIX_NOTEQUALS_SYMBOL = "!=";
        public static string PIX_LESSEQUALS_SYMBOL = "<=";
        public static string PIX_GREATEREQUALS_SYMBOL = ">=";

        /// <summary>
        /// ピクセル制限クラス
        /// </summary>
        public class PixRestriction
        {
            // ピクセル制限_問い合わせ
            private int width = PIX_NOTSPECIFIED_MIN;
            /// <summary>
            /// With the width default above, a default-constructed restriction ignores both
            /// dimensions and has no operator, so its match returns true for every size.
            /// </summary>
            private int height = PIX_NOTSPECIFIED_MIN;
            private int inequality = PIX_NOTSPECIFIED;

            /// <summary>
            /// Compares exactly and case-sensitively with the four symbols. Any other text,
            /// including "", yields PIX_NOTSPECIFIED, and a null symbol throws.
            /// </summary>
            public static int getInequality(string symbol)
            {
                if (symbol.Equals(PIX_EQUALS_SYMBOL))
                {
                    return PIX_EQUALS;
                }
                else if (symbol.Equals(PIX_NOTEQUALS_SYMBOL))
                {
                    return PIX_NOTEQUALS;
                }
                else if (symbol.Equals(PIX_LESSEQUALS_SYMBOL))
                {
                    return PIX_LESSEQUALS;
                }
                else if (symbol.Equals(PIX_GREATEREQUALS_SYMBOL))
                {
                    return PIX_GREATEREQUALS;
                }
                else
                {
                    return PIX_NOTSPECIFIED;
                }
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public PixRestriction()
            {
                // 何もしない
            }

            /// <summary>
            /// An unknown symbol leaves the operator unset, so this restriction then accepts every
            /// size in match.
            /// </summary>
            public PixRestriction(int w, int h, string symbol)
            {
                this.height = h;
                this.width = w;
                this.inequality = getInequality(symbol);
            }

            public string toString()
            {
                // Yields ">=[100,50]" for width 100, height 50 and operator >=. It throws when no
                // operator is set, because getSymbol throws.
                return getSymbol() + "[" + this.width + "," + this.height + "]";
            }

            public void setWidth(int w)
            {
                this.width = w;
            }

            public int getWidth()
            {
                return this.width;
            }

            public void setHeight(int h)
            {
                this.height = h;
            }

            public int getHeight()
            {
                return this.height;
            }

            public void setInequality(int eq)
            {
                // No validation is done here. Any value other than 0 to 3 behaves like
                // PIX_NOTSPECIFIED in match and makes getSymbol throw.
                this.inequality = eq;
            }

            public int getInequality()
            {
                return this.inequality;
            }

            public string getSymbol()
            {
                if (this.inequality == PIX_EQUALS)
                {
                    return PIX_EQUALS_SYMBOL;
                }
                else if (this.inequality == PIX_NOTEQUALS)
                {
                    return PIX_NOTEQUALS_SYMBOL;
                }
                else if (this.inequality == PIX_LESSEQUALS)
                {
                    return PIX_LESSEQUALS_SYMBOL;
                }
                else if (this.inequality == PIX_GREATEREQUALS)
                {
                    return PIX_GREATEREQUALS_SYMBOL;
                }
                else
                {
                    throw new System.Exception("等号未指定");
                }
            }

            /// <summary>
            /// Checks each non-zero dimension separately and rejects the size as soon as either
            /// check fails. With "&gt;=", width 100 and height 0: match(120, 10) is true, and
            /// match(80, 500) is false. With "!=", width 200 and height 100: match(200, 50) is
            /// false, because one equal dimension is enough to reject.
            /// </summary>
            public bool match(int w, int h)
            {
                if (this.inequality == PIX_EQUALS)
                {
                    if (this.width != PIX_NOTSPECIFIED_MIN && this.width != w)
                    {
                        return false;
                    }
                    if (this.height != PIX_NOTSPECIFIED_MIN && this.height != h)
                    {
                        return false;
                    }
                }
                else if (this.inequality == PIX_NOTEQUALS)
                {
                    if (this.width != PIX_NOTSPECIFIED_MIN && this.width == w)
                    {
                        return false;
                    }
                    if (this.height != PIX_NOTSPECIFIED_MIN && this.height == h)
                    {
                        return false;
                    }
                }
                else if (this.inequality == PIX_LESSEQUALS)
                {
                    if (this.width != PIX_NOTSPECIFIED_MIN && this.width < w)
                    {
                        return false;
                    }
                    if (this.height != PIX_NOTSPECIFIED_MIN && this.height < h)
                    {
                        return false;
                    }
                }
                else if (this.inequality == PIX_GREATEREQUALS)
                {
                    if (this.width != PIX_NOTSPECIFIED_MIN && w < this.width)
                    {
                        return false;
                    }
                    if (this.height != PIX_NOTSPECIFIED_MIN && h < this.height)
                    {
                        return false;
                    }
                }
                return true;
            }

            public bool equals(int w, int h, string symbol)
            {
                // Compares the stored fields literally, so a stored 0 only equals an argument of 0
                // and does not act as a wildcard here.
                return w == this.width
                    && h == this.height
                    && getInequality(symbol) == this.inequality;
            }

            /// <summary>
            /// Ignores the operator. contains uses this to treat two restrictions with the same
            /// size but different operators as duplicates.
            /// </summary>
            public bool equals(int w, int h)
            {
                return w == this.width
                    && h == this.height;
            }
        }

        /// <summary>
        /// Compared case-insensitively as a prefix of page URIs by match(string), and parsed lazily
        /// into baseURI.
        /// </summary>
        protected string URI;
        /// <summary>
        /// Built from URI on the first getBaseURI call and kept until URI changes.
        /// </summary>
        protected System.Uri baseURI = null;
        /// <summary>
        /// Parallel with attrNames: index i of both lists forms one tag/attribute pair.
        /// </summary>
        protected List<string> tagNames;
        protected List<string> attrNames;
        protected List<string> saveStrStart;
        protected List<string> saveStrEnd;
        protected List<string> ignoreStrStart;
        protected List<string> ignoreStrEnd;
        protected string dir;
        protected string encoding;
        protected string titleTag;
        protected long maxSize;
        protected long minSize;
        protected List<PixRestriction> pixRestriction;

        /// <summary>
        /// Dirty flag. Most mutators set it. Only the constructors, copyTo and setModified clear
        /// it.
        /// </summary>
        protected bool modified;

        public SiteSetting()
        {
            // Must run before any list method is called; otherwise those methods dereference null
            // lists. Subclass constructors rely on this base constructor having run.
            createList();
            setModified(false);
        }

        protected void createList()
        {
            tagNames = new List<string>();
            attrNames = new List<string>();
            saveStrStart = new List<string>();
            saveStrEnd = new List<string>();
            ignoreStrStart = new List<string>();
            ignoreStrEnd = new List<string>();
            pixRestriction = new List<PixRestriction>();
        }

        /// <summary>
        /// Copies into that, dropping null and empty strings from each list. The restriction list
        /// is new but holds the same PixRestriction objects, so editing one restriction changes
        /// both settings. The target's baseURI is cleared and rebuilt on demand. The target ends
        /// up unmodified.
        /// </summary>
        public void copyTo(SiteSetting that)
        {
            that.URI = this.URI;
            that.baseURI = null;
            that.dir = this.dir;
            that.tagNames = create(this.tagNames);
            that.attrNames = create(this.attrNames);
            that.saveStrStart = create(this.saveStrStart);
            that.saveStrEnd = create(this.saveStrEnd);
            that.ignoreStrStart = create(this.ignoreStrStart);
            that.ignoreStrEnd = create(this.ignoreStrEnd);
            that.encoding = this.encoding;
            that.titleTag = this.titleTag;
            that.maxSize = this.maxSize;
            that.minSize = this.minSize;
            that.pixRestriction = create(this.pixRestriction);
            that.modified = false;
        }

        /// <summary>
        /// Example: ["a", "", null, "b"] becomes ["a", "b"]. Entries are not trimmed and duplicates
        /// are kept.
        /// </summary>
        protected List<string> create(List<string> strs)
        {
            List<string> that = new List<string>();
            foreach (string str in strs)
            {
                if (str != null && str.Length > 0)
                {
                    that.Add(str);
                }
            }
            return that;
        }

        protected List<PixRestriction> create(List<PixRestriction> array)
        {
            List<PixRestriction> that = new List<PixRestriction>();
            foreach (PixRestriction restriction in array)
            {
                if (restriction != null)
                {
                    that.Add(restriction);
                }
            }
            return that;
        }

        public void setPixRestrictions(List<PixRestriction> restrictions)
        {
            // Stores the caller's list object itself, so later changes the caller makes to that
            // list affect this setting without raising the modified flag.
            this.pixRestriction = restrictions;
            this.modified = true;
        }

        public void setPixRestriction(int index, PixRestriction restriction)
        {
            // Throws for an out-of-range index, unlike removePixRestriction, which ignores one.
            this.pixRestriction[index] = restriction;
            this.modified = true;
        }

        public void addPixRestriction(PixRestriction restriction)
        {
            this.pixRestriction.Add(restriction);
            this.modified = true;
        }

        public void addPixRestriction(int w, int h, string symbol)
        {
            // No duplicate check is done here. The XML loader in SiteTemplate calls contains
            // before it calls this overload.
            this.pixRestriction.Add(new PixRestriction(w, h, symbol));
            this.modified = true;
        }

        public int getPixRestrictionCount()
        {
            return this.pixRestriction.Count;
        }

        public List<PixRestriction> getPixRestrictions()
        {
            // Returns the live list. Changes made through it do not raise the modified flag.
            return this.pixRestriction;
        }

        public SiteSetting.PixRestriction getPixRestriction(int index)
        {
            return this.pixRestriction[index];
        }

        public void removePixRestriction(int index)
        {
            // An out-of-range index is ignored and leaves the modified flag unchanged.
            if (0 <= index && index < getPixRestrictionCount())
            {
                this.pixRestriction.RemoveAt(index);
                this.modified = true;
            }
        }

        public bool contains(int w, int h)
        {
            // Matches on width and height only, and returns at the first restriction with the same
            // size, whatever its operator.
            foreach (PixRestriction restriction in this.pixRestriction)
            {
                if (restriction.equals(w, h))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// All restrictions are combined with AND. For example, with "&gt;=[100,0]" and
        /// "&lt;=[800,600]", 640x480 passes both, while 50x50 fails the first. A null or empty list
        /// accepts every size.
        /// </summary>
        public bool match(int w, int h)
        {
            if (this.pixRestriction == null || this.pixRestriction.Count == 0)
            {
                return true;
            }

            foreach (PixRestriction restriction in this.pixRestriction)
            {
                if (!restriction.match(w, h))
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Case-insensitive prefix test: a URI of "abc" matches "ABCdef". A null or empty URI never
        /// matches, and the test is not aware of path boundaries.
        /// </summary>
        public bool match(string uri)
        {
            if (this.URI != null && this.URI.Length > 0
                && uri.StartsWith(this.URI, System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        public System.Uri getBaseURI()
        {
            if (baseURI == null)
            {
                // Parsed only once and cached. System.Uri throws here if URI is null or not a
                // valid absolute URI. setURI clears the cache so that the next call parses again.
                baseURI = new System.Uri(this.URI);
            }
            return baseURI;
        }

        public bool hasModified()
        {
            return this.modified;
        }

        public void setModified(bool m)
        {
            this.modified = m;
        }

        public string getURI()
        {
            return this.URI;
        }

        public void setURI(string URI)
        {
            // Compares trimmed values, so setURI(" abc ") over a stored "abc" changes nothing and
            // leaves the flag as it was. A null argument throws.
            if (this.URI == null || this.URI.Trim() != URI.Trim())
            {
                this.URI = URI.Trim();
                this.baseURI = null;
                setModified(true);
            }
        }

        public string getDir()
        {
            return this.dir;
        }

        public void setDir(string dir)
        {
            // Same trimmed compare-and-store rule as setURI, without the URI cache.
            if (this.dir == null || this.dir.Trim() != dir.Trim())
            {
                this.dir = dir.Trim();
                setModified(true);
            }
        }

        public string getEncoding()
        {
            return this.encoding;
        }

        public void setEncoding(string encoding)
        {
            // The stored name is trimmed. No check is made against getEncnameList.
            if (this.encoding == null || this.encoding.Trim() != encoding.Trim())
            {
                this.encoding = encoding.Trim();
                setModified(true);
            }
        }

        public string getTitleTag()
        {
            return this.titleTag;
        }

        public void setTitleTag(string titleTag)
        {
            if (this.titleTag == null || this.titleTag.Trim() != titleTag.Trim())
            {
                this.titleTag = titleTag.Trim();
                setModified(true);
            }
        }

        /// <summary>
        /// ファイルの最大サイズ
        /// </summary>
        /// <returns></returns>
        public long getMaxSize()
        {
            return this.maxSize;
        }

        public void setMaxSize(long maxSize)
        {
            // Flags a change only when the value differs. Nothing checks that minSize stays at or
            // below maxSize.
            if (this.maxSize != maxSize)
            {
                this.maxSize = maxSize;
                setModified(true);
            }
        }

        /// <summary>
        /// ファイルの最小サイズ
        /// </summary>
        /// <returns></returns>
        public long getMinSize()
        {
            return this.minSize;
        }

        public void setMinSize(long minSize)
        {
            if (this.minSize != minSize)
            {
                this.minSize = minSize;
                setModified(true);
            }
        }

        public int getTagCount()
        {
            // The count of tagNames also serves as the index bound for attrNames in every paired
            // method.
            return tagNames.Count;
        }

        public bool containsTag(string str)
        {
            // The trimmed text is compared case-sensitively. Blank or empty text is never found.
            return contains(tagNames, str.Trim());
        }

        public string getTag(int index)
        {
            return tagNames[index];
        }

        public string getAttr(int index)
        {
            return attrNames[index];
        }

        public string[,] getTagAttr()
        {
            // Builds an n x 2 table in which row i is {tag, attr}. It relies on attrNames being at
            // least as long as tagNames.
            string[,] tagAttrs = new string[tagNames.Count, 2];
            for (int index = 0; index < tagNames.Count; index++)
            {
                tagAttrs[index, 0] = tagNames[index];
                tagAttrs[index, 1] = attrNames[index];
            }
            return tagAttrs;
        }

        public string[] getTagAttr(int index)
        {
            return new string[] {
                getTag(index),
                getAttr(index)
            };
        }

        public void addTagAttr(string tag, string attr)
        {
            // Appends without checking for duplicates and always raises the modified flag, unlike
            // setTagAttr(string, string), which updates an existing tag.
            tagNames.Add(tag.Trim());
            attrNames.Add(attr.Trim());
            setModified(true);
        }

        public void setTagAttr(string[,] tagAttrs)
        {
            // Merges rows into the existing pairs through setTagAttr(tag, attr) and clears nothing
            // first. The rows {"img","src"} and {"img","data"} leave a single img pair with the
            // attribute "data".
            for(int index=0; index<tagAttrs.GetLength(0); index++)
            {
                setTagAttr(tagAttrs[index,0].Trim(),tagAttrs[index,1].Trim());
            }
        }


        public void setTagAttr(string[] tags, string[] attrs)
        {
            // attrs must be at least as long as tags. Each pair is merged as in the overload
            // above.
            for(int index=0; index<tags.Length; index++)
            {
                setTagAttr(tags[index].Trim(),attrs[index].Trim());
            }
        }

        public void setTagAttr(string tag, string attr)
        {
            // Upsert keyed by the trimmed tag. A blank tag is never found by find, so it is always
            // appended as a new pair. The modified flag is raised even when the attribute is
            // unchanged.
            int index = find(tagNames, tag.Trim());
            if (index < 0)
            {
                tagNames.Add(tag.Trim());
                attrNames.Add(attr.Trim());
            }
            else
            {
                attrNames[index] = attr.Trim();
            }
            setModified(true);
        }

        public void setTagAttr(int index, string tag, string attr)
        {
            // Both setTag and setAttr check the index, so an out-of-range index changes nothing.
            setTag(index, tag.Trim());
            setAttr(index, attr.Trim());
        }

        public void setTag(int index, string tag)
        {
            // Compares trimmed values, so the flag is raised only on a real change.
            if (0 <= index && index < getTagCount()
                && tagNames[index].Trim() != tag.Trim())
            {
                tagNames[index] = tag.Trim();
                setModified(true);
            }
        }

        public void setAttr(int index, string attr)
        {
            if (0 <= index && index < getTagCount()
                && attrNames[index].Trim() != attr.Trim())
            {
                attrNames[index] = attr.Trim();
                setModified(true);
            }
        }

        public void removeTagAttr(int index)
        {
            if (0 <= index && index < getTagCount())
            {
                // Both lists lose the same index, which keeps the later pairs aligned.
                tagNames.RemoveAt(index);
                attrNames.RemoveAt(index);
                setModified(true);
            }
        }



        //-------------------------------


        public int getSaveStrStartCount()
        {
            return saveStrStart.Count;
        }

        public bool containsSaveStrStart(string str)
        {
            return contains(saveStrStart, str.Trim());
        }

        public string[] getSaveStrStart()
        {
            // Returns a copy, so changing the array does not affect the setting.
            return saveStrStart.ToArray();
        }

        public string getSaveStrStart(int index)
        {
            return saveStrStart[index];
        }

        public void addSaveStrStart(string str)
        {
            // Appends without checking for empty or duplicate text, unlike
            // setSaveStrStart(string).
            saveStrStart.Add(str.Trim());
            setModified(true);
        }

        public void setSaveStrStart(string[] strs)
        {
            set(saveStrStart, strs);
        }

        public void setSaveStrStart(string str)
        {
            set(saveStrStart, str.Trim());
        }

        public void setSaveStrStart(int index, string str)
        {
            set(saveStrStart, index, str.Trim());
        }

        public void removeSaveStrStart(int index)
        {
            // An out-of-range index is ignored and leaves the flag unchanged.
            remove(saveStrStart, index);
        }

        //-------------------------------

        public int getSaveStrEndCount()
        {
            return saveStrEnd.Count;
        }


        public bool containsSaveStrEnd(string str)
        {
            return contains(saveStrEnd, str.Trim());
        }

        public string getSaveStrEnd(int index)
        {
            return saveStrEnd[index];
        }

        public string[] getSaveStrEnd()
        {
            // The four string lists share the same rules through the private set, remove and
            // contains helpers below.
            return saveStrEnd.ToArray();
        }

        public void addSaveStrEnd(string str)
        {
            saveStrEnd.Add(str.Trim());
            setModified(true);
        }

        public void setSaveStrEnd(string[] strs)
        {
            set(saveStrEnd, strs);
        }

        public void setSaveStrEnd(string str)
        {
            set(saveStrEnd, str.Trim());
        }

        public void setSaveStrEnd(int index, string str)
        {
            set(saveStrEnd, index, str.Trim());
        }

        public void removeSaveStrEnd(int index)
        {
            remove(saveStrEnd, index);
        }


        //-------------------------------

        public int  getIgnoreStrStartCount()
        {
            return ignoreStrStart.Count;
        }


        public bool containsIgnoreStrStart(string str)
        {
            return contains(ignoreStrStart, str.Trim());
        }

        public string getIgnoreStrStart(int index)
        {
            return ignoreStrStart[index];
        }

        public string[] getIgnoreStrStart()
        {
            return ignoreStrStart.ToArray();
        }

        public void addIgnoreStrStart(string str)
        {
            // Appends without checking for empty or duplicate text.
            ignoreStrStart.Add(str.Trim());
            setModified(true);
        }

        public void setIgnoreStrStart(string[] strs)
        {
            set(ignoreStrStart, strs);
        }

        public void setIgnoreStrStart(string str)
        {
            set(ignoreStrStart, str.Trim());
        }

        public void setIgnoreStrStart(int index, string str)
        {
            set(ignoreStrStart, index, str.Trim());
        }

        public void removeIgnoreStrStart(int index)
        {
            remove(ignoreStrStart, index);
        }

        //-------------------------------

        public int getIgnoreStrEndCount()
        {
            return ignoreStrEnd.Count;
        }


        public bool containsIgnoreStrEnd(string str)
        {
            return contains(ignoreStrEnd, str.Trim());
        }

        public string getIgnoreStrEnd(int index)
        {
            return ignoreStrEnd[index];
        }

        public string[] getIgnoreStrEnd()
        {
            return ignoreStrEnd.ToArray();
        }

        public void addIgnoreStrEnd(string str)
        {
            // Appends without checking for empty or duplicate text.
            ignoreStrEnd.Add(str.Trim());
            setModified(true);
        }

        public void setIgnoreStrEnd(string[] strs)
        {
            set(ignoreStrEnd, strs);
        }

        public void setIgnoreStrEnd(string str)
        {
            set(ignoreStrEnd, str.Trim());
        }

        public void setIgnoreStrEnd(int index, string str)
        {
            set(ignoreStrEnd, index, str.Trim());
        }


        public void removeIgnoreStrEnd(int index)
        {
            remove(ignoreStrEnd, index);
        }


        /// <summary>
        /// A null array leaves the list untouched. The flag is raised if the old list was
        /// non-empty, and again for each new entry that is added. As a result, replacing ["a"] with
        /// ["a"] still marks the setting as modified, while replacing an empty list with an empty
        /// array does not.
        /// </summary>
        private void set(List<string> list, string[] strs)
        {
            if (strs != null)
            {
                if (list.Count > 0)
                {
                    setModified(true);
                }
                list.Clear();
                foreach (string str in strs)
                {
                    set(list, str);
                }
            }
        }

        private void set(List<string> list, string str)
        {
            // Null or empty text is skipped. Duplicates are detected by comparing trimmed values,
            // and the value is stored trimmed.
            if (str != null && str.Length > 0 && find(list, str) < 0)
            {
                list.Add(str.Trim());
                setModified(true);
            }
        }

        private void set(List<string> list, int index, string str)
        {
            if (str != null && str.Length > 0
                && list != null && 0 <= index && index < list.Count())
            {
                // list[index] is compared without trimming. Callers pass text that is already
                // trimmed.
                if(list[index] != str)
                {
                    list[index] = str.Trim();
                    setModified(true);
                }
            }
        }

        private void remove(List<string>list, int index)
        {
            if(list != null && 0 <= index && index < list.Count())
            {
                list.RemoveAt(index);
                setModified(true);
            }
        }

        private bool contains(List<string> list, string str)
        {
            // Guards against null and empty text before find trims its argument.
            return str != null && str.Length > 0 && find(list, str) >= 0;
        }

        /// <summary>
        /// Linear scan that returns the first index whose trimmed value equals the trimmed text,
        /// compared case-sensitively. It returns -1 when the list is null or the text is blank.
        /// </summary>
        private int find(List<string> list, string str)
        {
            if(list != null)
            {
                for (int index = 0; index < list.Count; index++)
                {
                    if (str.Trim() != "" && str.Trim() == list[index].Trim())
                    {
                        return index;
                    }
                }
            }
            return -1;
        }
    }
}
