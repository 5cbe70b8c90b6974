/*
 * Holds the application's configuration: user agent, what to do when a lump-download folder
 * exists, how saved files are named, a result limit, log switches, string replacement pairs and a
 * list of SiteTemplate entries. Each constructor resets every field with init() and then reads an
 * XML file. The parameterless constructor, used by the shared instance from get(), finds the file
 * next to the executable, while get(path) builds a separate instance and returns null if
 * construction throws. After a successful read, and again after save, the log switches are pushed
 * into the static Log flags. save rebuilds the whole document from the fields, so elements the
 * loader ignores are not written back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections;

namespace CyriTro.main.settings
{
    /// <summary>
    /// Setting
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// A mutable from/to pair; entries in replaceSetList are updated in place through set, so
        /// anyone holding a reference to an entry sees the change.
        /// </summary>
        public class ReplaceSet
        {
            public string from;
            public string to;

            public ReplaceSet()
            {
            }

            public ReplaceSet(string from, string to)
            {
                this.from = from;
                this.to = to;
            }

            /// <summary>
            /// Copies the other pair's fields onto this object rather than replacing the list
            /// entry.
            /// </summary>
            public void set(ReplaceSet replaceSet)
            {
                set(replaceSet.from, replaceSet.to);
            }

            public void set(string from, string to)
            {
                this.from = from;
                this.to = to;
            }
        }

        /// <summary>
        /// フォルダが存在する場合のパターン。
        /// </summary>
        public enum IfDirExists
        {
            /// <summary>
            /// ダイアログを表示
            /// </summary>
            ShowDialog,

            /// <summary>
            /// 上書き
            /// </summary>
            OverWrite,

            /// <summary>
            /// スキップ
            /// </summary>
            Skip
        };

        /// <summary>
        /// Stored in the SaveFile group as Title, URL or None; writeSave writes None for NONE and
        /// for any value that is neither TITLE nor URL.
        /// </summary>
        public enum SAVEFILE
        {
            NONE, TITLE, URL
        }

        // Setting.xml
        // +- HttpHeader
        //   L UserAgent
        // +- Lump
        //   L IfDirExists              DialogBox, OverWrite, Skip
        // +- Individual
        //   L IfDirExists              DialogBox, OverWrite, Skip
        // L ReplaceStr

        // HttpHeader
        private const string grouptag_HttpHeader = "HttpHeader";
        /// <summary>
        /// Element names from the file are trimmed and then compared to these strings exactly and
        /// case-sensitively.
        /// </summary>
        private const string tag_Http_UserAgent = "UserAgent";

        // Lump
        private const string grouptag_Lump = "Lump";
        /// <summary>
        /// Values are matched exactly after trimming; any other text leaves the current setting
        /// unchanged.
        /// </summary>
        private const string tag_Lump_IfDirExists = "IfDirExists";
        private const string value_Lump_IfDirExists_ShowDialog = "ShowDialog";
        private const string value_Lump_IfDirExists_OverWrite = "OverWrite";
        private const string value_Lump_IfDirExists_Skip = "Skip";

        // Individual
        private const string grouptag_Individual = "Individual";
        private const string tag_Individual_IfDirExists = "IfDirExists";
        private const string value_Individual_IfDirExists_ShowDialog = "ShowDialog";
        private const string value_Individual_IfDirExists_OverWrite = "OverWrite";
        private const string value_Individual_IfDirExists_Skip = "Skip";

        // Replace
        private const string grouptag_Replace = "Replace";
        private const string tag_ReplaceStr = "ReplaceStr";
        private const string attr_FromStr = "FromStr";

        // SAVE
        private const string grouptag_Save = "SaveFile";
        private const string tag_Save_Filename = "Filename";
        private const string value_Title = "Title";
        private const string value_URL = "URL";
        private const string value_None = "None";

        private const string grouptag_Result = "Result";
        private const string tag_Result_MaxCount = "MaxCount";

        /// <summary>
        /// The value set by init, kept when MaxCount is absent or cannot be parsed.
        /// </summary>
        private const int RESULT_MAXCOUNT_DEFAULT = 50;
        /// <summary>
        /// loadResult clamps file values down to this limit, while setResultMaxCount ignores values
        /// above it.
        /// </summary>
        public const int RESULT_MAXCOUNT_LIMIT = 1000;

        // Log
        private const string grouptag_Log = "Log";
        private const string tag_Log_App = "Application";
        private const string tag_Log_Page = "Page";

        // Template
        private const string grouptag_Template = "Template";

        /// <summary>
        /// Shared instance built lazily by get(); instances from get(path) are never stored here.
        /// </summary>
        private static Settings instance;

        /// <summary>
        /// Becomes true only after a settings file has been read and parsed; a missing or malformed
        /// file leaves the defaults in place with valid false.
        /// </summary>
        private bool valid = false;
        private string userAgent = "";
        private IfDirExists lumpIfDirExists;
        private SAVEFILE saveFile;
        private bool applicationLog;
        private bool pageLog;
        private int resultMaxCount;

        /// <summary>
        /// Holds only pairs whose from and to are non-empty and whose from does not overlap another
        /// entry's from, when added through addReplaceSet or loadReplace.
        /// </summary>
        private List<ReplaceSet> replaceSetList;
        /// <summary>
        /// List order is the index used by getTemplate(int), setDefault and URL matching, where the
        /// first match wins.
        /// </summary>
        private List<SiteTemplate> templateList;

        /// <summary>
        /// インスタンスを取得する。
        /// </summary>
        /// <returns></returns>
        public static Settings get()
        {
            // The first call builds and loads the instance; later calls return that same object
            // even when its load failed, so callers check isValid.
            if (instance == null)
            {
                instance = new Settings();
            }

            return instance;
        }

        /// <summary>
        /// パスで指定された設定ファイルからインスタンスを作成する。
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns></returns>
        public static Settings get(string path)
        {
            try
            {
                // Any exception thrown while constructing makes this return null; for example, a
                // missing file throws FileNotFoundException from XmlDocument.Load, which load does
                // not catch. XML parse errors are caught inside load(path) and give an instance
                // whose isValid is false instead.
                return new Settings(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// インスタンスが有効かどうかを返す。
        /// </summary>
        /// <returns></returns>
        public bool isValid()
        {
            return valid;
        }

        /// <summary>
        /// 設定ファイルを読み込んで初期化を行う。
        /// </summary>
        private Settings()
        {
            // Defaults are set first so that any setting absent from the file keeps its default;
            // init(path) then overwrites only what the file contains.
            init();
            init(getXmlFilepath());
        }

        /// <summary>
        /// パスで指定された設定ファイルを読み込んで初期化を行う。
        /// </summary>
        /// <param name="path"></param>
        private Settings(string path)
        {
            init();
            init(path);
        }

        /// <summary>
        /// 変数を初期化する。
        /// </summary>
        private void init()
        {
            // 無効
            valid = false;
            // userAgent
            userAgent = "";
            // These defaults are what a missing or partial file leaves in effect: title-based
            // names, Skip, both logs on, 50 results and empty lists.
            saveFile = SAVEFILE.TITLE;
            // IfDirExists
            lumpIfDirExists = IfDirExists.Skip;
            // ApplicationLog
            applicationLog = true;
            // PageLog
            pageLog = true;
            // ResultMaxCount
            resultMaxCount = RESULT_MAXCOUNT_DEFAULT;
            // 置換リスト
            replaceSetList = new List<ReplaceSet>();
            // サイト設定リスト
            templateList = new List<SiteTemplate>();
        }

        /// <summary>
        /// パスから XML を読み込む
        /// </summary>
        /// <param name="path"></param>
        private void init(string path)
        {
            // A null path (no file found) or a parse failure returns null, leaving valid false and
            // the Log flags untouched.
            XmlDocument xmlDoc = load(path);
            if (xmlDoc != null)
            {
                // Log flags are pushed only after parsing, so Log receives the values read from
                // the file rather than the defaults.
                load(xmlDoc);

                // ApplicationLog設定によりログを作成する。
                Log.setApplicationLogEnabled(applicationLog);

                // PageLog設定によりログを作成する。
                Log.setPageLogEnabled(pageLog);

                valid = true;
            }
        }

        /// <summary>
        /// XML ドキュメントを読み込む
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private XmlDocument load(string path)
        {
            if (path == null)
            {
                return null;
            }
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With XmlResolver set to null, the parser does not resolve external resources
                // such as DTDs or external entities.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                return xmlDoc;
            }
            catch (System.Xml.XmlException e)
            {
                // Only XmlException is caught here; other failures, such as a missing file,
                // propagate out of the constructor.
                Log.writeErrorLog(null, "XML 内に読み込みエラーまたは解析エラーがあります。この場合、ドキュメントは空のままです。", e);
                return null;
            }
        }

        /// <summary>
        /// XML ファイルのパスを取得する。
        /// </summary>
        /// <returns></returns>
        private String getXmlFilepath()
        {
            string path;

            // 実行パス/exe_name.xml を探して存在していれば、path に設定し返り値とする。
            path = Regex.Replace(Application.ExecutablePath, @"^(.+)\.[eE][xX][eE]$", "$1.xml");
            // First candidate: the executable's path with .exe in any case replaced by .xml, e.g.
            // C:\app\CyriTro2.exe gives C:\app\CyriTro2.xml.
            if (File.Exists(path))
            {
                return path;
            }

            // 実行パス/exe_name.xml が見つからないとき。
            // 実行パス/CyriTro.xml を探して存在していれば、path に設定し返り値とする。
            path = Regex.Replace(Application.ExecutablePath, @"^(.+)CyriTro2\.[eE][xX][eE]$", "$1CyriTro.xml");
            // The second candidate applies only when the executable name ends in CyriTro2.exe,
            // giving CyriTro.xml in the same folder. For any other name Regex.Replace returns the
            // path unchanged, and the inequality test rejects it so the executable itself is never
            // loaded.
            if (path != Application.ExecutablePath && File.Exists(path))
            {
                return path;
            }

            // 上記以外
            return null;
        }

        /// <summary>
        /// XMLドキュメントを読み込む
        /// </summary>
        /// <param name="xmlDoc"></param>
        private void load(XmlDocument xmlDoc)
        {
            // xmlDoc の最上部に存在する要素を取得
            XmlElement eleRoot = xmlDoc.DocumentElement;

            // HttpHeader, Lump, Individual, Temlate... (数だけ繰り返す)
            IEnumerator enumRoot = eleRoot.GetEnumerator();
            // Each direct child of the root is dispatched by its trimmed name. Unknown names are
            // ignored, and a group that appears twice is applied twice: later values overwrite
            // earlier single settings and are appended to the template and replacement lists.
            while (enumRoot.MoveNext())
            {
                // Requires every child of the root to be an element node, because the cast has no
                // type check.
                XmlElement eleTag = (XmlElement)enumRoot.Current;
                // 要素名
                String strTag = eleTag.Name.Trim();

                if (strTag == grouptag_HttpHeader)
                {
                    loadHttpHeader(eleTag);
                }
                else if (strTag == grouptag_Lump)
                {
                    loadLump(eleTag);
                }
                else if (strTag == grouptag_Save)
                {
                    loadSave(eleTag);
                }
                else if (strTag == grouptag_Result)
                {
                    loadResult(eleTag);
                }
                else if (strTag == grouptag_Log)
                {
                    // ログ
                    loadLog(eleTag);
                }
                else if (strTag == grouptag_Template)
                {
                    // テンプレートリストを作成する
                    loadTemplateList(eleTag);
                }
                else if (strTag == grouptag_Replace)
                {
                    // 置換
                    loadReplace(eleTag);
                }
            }

            // Settings.xml に、Template が一切定義されていなければ、Default のテンプレートを設定する
            if (getDefaultCount() == 0)
            {
                // When no loaded template is flagged as default, the first one becomes the
                // default; setDefault(0) also clears the flag on every other entry and does
                // nothing on an empty list.
                setDefault(0);
            }
        }

        // HttpHeader
        private void loadHttpHeader(XmlElement header)
        {
            IEnumerator enumHeader = header.GetEnumerator();
            while (enumHeader.MoveNext())
            {
                XmlElement eleTag = (XmlElement)enumHeader.Current;
                // Only UserAgent is read; when there are several UserAgent elements, the last one
                // wins.
                if (eleTag.Name.Trim() == tag_Http_UserAgent)
                {
                    userAgent = eleTag.InnerText.Trim();
                }
            }
        }

        private void loadLump(XmlElement lump)
        {
            IEnumerator enumLump = lump.GetEnumerator();
            while (enumLump.MoveNext())
            {
                XmlElement eleTag = (XmlElement)enumLump.Current;
                switch (eleTag.Name.Trim())
                {
                    case tag_Lump_IfDirExists:
                        {
                            string value = eleTag.InnerText.Trim();
                            // Text such as "skip" in lowercase matches no case and leaves
                            // lumpIfDirExists at its previous value, which is Skip by default.
                            if (value == value_Lump_IfDirExists_ShowDialog)
                            {
                                lumpIfDirExists = IfDirExists.ShowDialog;
                            }
                            else if (value == value_Lump_IfDirExists_OverWrite)
                            {
                                lumpIfDirExists = IfDirExists.OverWrite;
                            }
                            else if (value == value_Lump_IfDirExists_Skip)
                            {
                                lumpIfDirExists = IfDirExists.Skip;
                            }
                        }
                        break;
                }
            }
        }

        private void loadSave(XmlElement save)
        {
            IEnumerator enumSave = save.GetEnumerator();
            while (enumSave.MoveNext())
            {
                XmlElement eleTag = (XmlElement)enumSave.Current;
                switch (eleTag.Name.Trim())
                {
                    case tag_Save_Filename:
                        {
                            string value = eleTag.InnerText.Trim();
                            // Only the exact texts "Title", "URL" and "None" are accepted;
                            // anything else keeps the current saveFile, which is TITLE by default.
                            if (value == value_Title)
                            {
                                saveFile = SAVEFILE.TITLE;
                            }
                            else if (value == value_URL)
                            {
                                saveFile = SAVEFILE.URL;
                            }
                            else if (value == value_None)
                            {
                                saveFile = SAVEFILE.NONE;
                            }
                        }
                        break;
                }
            }
        }

        private void loadResult(XmlElement results)
        {
            IEnumerator enumResult = results.GetEnumerator();
            while (enumResult.MoveNext())
            {
                XmlElement eleTag = (XmlElement)enumResult.Current;
                switch (eleTag.Name.Trim())
                {
                    case tag_Result_MaxCount:
                        string count = eleTag.InnerText.Trim();
                        try
                        {
                            // int.Parse throws on text such as "abc" or an empty string, and the
                            // empty catch keeps the previous value. Values above the limit are
                            // clamped, e.g. 5000 becomes 1000, but zero and negative numbers are
                            // kept as parsed.
                            resultMaxCount = int.Parse(count);
                            if (RESULT_MAXCOUNT_LIMIT < resultMaxCount)
                            {
                                resultMaxCount = RESULT_MAXCOUNT_LIMIT;
                            }
                        }
                        catch
                        {
                        }
                        break;
                }
            }
        }


        private void loadLog(XmlElement logs)
        {
            IEnumerator enumLog = logs.GetEnumerator();
            while (enumLog.MoveNext())
            {
                XmlElement eleLog = (XmlElement)enumLog.Current;
                string strLog = eleLog.Name.Trim();

                if ((strLog == tag_Log_App) || (strLog == tag_Log_Page))
                {
                    // Text that bool.Parse rejects, such as "yes", turns that log off rather than
                    // keeping the default.
                    bool value = getBoolValue(eleLog);
                    if (strLog == tag_Log_App)
                    {
                        applicationLog = value;
                    }
                    else if (strLog == tag_Log_Page)
                    {
                        pageLog = value;
                    }
                }
            }
        }

        private void loadReplace(XmlElement eleReplace)
        {
            IEnumerator enumReplace = eleReplace.GetEnumerator();
            while (enumReplace.MoveNext())
            {
                XmlElement eleTag = (XmlElement)enumReplace.Current;
                string tag = eleTag.Name.Trim();
                if (tag == tag_ReplaceStr)
                {
                    try
                    {
                        // GetAttribute returns an empty string when FromStr is missing, so
                        // addReplaceSet's empty check drops that element, as it does one with
                        // empty text. A pair whose from overlaps an earlier entry is dropped too.
                        string from = eleTag.GetAttribute(attr_FromStr).Trim();
                        string to = eleTag.InnerText.Trim();
                        addReplaceSet(from, to);
                    }
                    catch (NullReferenceException)
                    {
                    }
                }
            }
        }

        private void loadTemplateList(XmlElement templateXml)
        {
            // 最初の設定子タグを取得する
            IEnumerator enumTemplate = templateXml.GetEnumerator();
            while (enumTemplate.MoveNext())
            {
                XmlElement eleTemplate = (XmlElement)enumTemplate.Current;
                // システムサイトの設定を作成する
                SiteTemplate st = new SiteTemplate(eleTemplate);

                // Every child becomes a template, whatever its name, and templates keep the order
                // they have in the file.
                templateList.Add(st);
            }
        }


        private bool getBoolValue(XmlElement ele)
        {
            bool enabled;
            string value = ele.InnerText.Trim();

            try
            {
                // bool.Parse accepts "True" or "False" in any case with surrounding spaces; any
                // other text yields false.
                enabled = bool.Parse(value);
            }
            catch
            {
                enabled = false;
            }

            return enabled;
        }


        /// <summary>
        /// Settings.xml を作成、保存する。
        /// </summary>
        /// <returns></returns>
        public bool save()
        {
            try
            {
                // Starts from a fresh document holding only the declaration and an empty root, so
                // the saved file contains exactly the settings held in memory.
                XmlDocument xmlDoc = createXmlDocument();
                if (xmlDoc == null)
                {
                    return false;
                }

                // General groups are appended before Template, giving the file order HttpHeader,
                // Lump, SaveFile, Log, Result, Replace, Template.
                writeGeneral(xmlDoc);
                writeTemplateList(xmlDoc);

                // Saves to the same file that was loaded, or, when none exists, to the exe name
                // with ".xml".
                string path = getXmlFilepath();
                if (path == null)
                {
                    path = Regex.Replace(Application.ExecutablePath, @"^(.+)\.[eE][xX][eE]$", "$1.xml");
                }
                // Errors other than XmlException, such as a read-only or locked file, propagate to
                // the caller instead of returning false.
                xmlDoc.Save(path);

                // ApplicationLog設定によりログを作成する。
                Log.setApplicationLogEnabled(applicationLog);

                //PageLog設定によりログを作成する。
                Log.setPageLogEnabled(pageLog);

                // The Log flags are updated only after a successful write, so a save that throws
                // leaves logging as it was.
                return true;
            }
            catch (System.Xml.XmlException e)
            {
                Log.writeErrorLog(null, "  XML 内に読み込みエラーまたは解析エラーがあります。この場合、ドキュメントは空のままです。", e);
                return false;
            }
        }

        /// <summary>
        /// XML ドキュメントを作成する。
        /// </summary>
        /// <returns></returns>
        private XmlDocument createXmlDocument()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration xmlDcl;

            try
            {
                // どんな XML 文書にも必要だと、先頭に <?xml version="1.0" encoding="utf-8"?> が標準で挿入
                xmlDcl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            }
            catch (System.ArgumentException e)
            {
                Log.writeErrorLog(null, "  version または standalone の値が不正です。 ", e);
                return null;
            }

            // The declaration is appended before the root element, because an XML declaration must
            // be the document's first node.
            xmlDoc.AppendChild(xmlDcl);

            // ドキュメントが未作成なら、記録用の最上階層の要素が無いので、作っておく
            if (xmlDoc.DocumentElement == null)
            {
                // On a newly created document DocumentElement is null at this point, so the root
                // is created on every save.
                writeRoot(xmlDoc);
            }

            return xmlDoc;
        }

        /// <summary>
        /// ドキュメントのルート要素を書き込む。
        /// </summary>
        /// <param name="xmlDoc"></param>
        private void writeRoot(XmlDocument xmlDoc)
        {
            // The root element is named after the product name from the assembly metadata; the
            // loader never checks the root's name.
            XmlElement xmlElem = xmlDoc.CreateElement(Application.ProductName.Trim());
            xmlDoc.AppendChild(xmlElem);
        }

        /// <summary>
        /// HttpHeader, Lump, SaveFile, Log, Result, Replace を記録する
        /// </summary>
        private void writeGeneral(XmlDocument xmlDoc)
        {
            // ドキュメントのルート要素を取得して、設定ファイルの記録要素にノードを追加していく
            XmlElement xmlElem = xmlDoc.DocumentElement;

            // HttpHeader
            xmlElem.AppendChild(writeHttpHeader(xmlDoc));

            // Lump
            xmlElem.AppendChild(writeLump(xmlDoc));

            // SAVE
            xmlElem.AppendChild(writeSave(xmlDoc));

            // Log
            xmlElem.AppendChild(writeLog(xmlDoc));

            // Result
            xmlElem.AppendChild(writeResult(xmlDoc));

            // Replace
            xmlElem.AppendChild(writeReplace(xmlDoc));
        }

        // HttpHeader
        private XmlElement writeHttpHeader(XmlDocument xmlDoc)
        {
            XmlElement xmlElem1 = xmlDoc.CreateElement(grouptag_HttpHeader);
            XmlElement xmlElem2 = xmlDoc.CreateElement(tag_Http_UserAgent);
            xmlElem2.InnerText = userAgent;
            xmlElem1.AppendChild(xmlElem2);

            return xmlElem1;
        }

        // Replace
        private XmlElement writeReplace(XmlDocument xmlDoc)
        {
            XmlElement xmlElem = xmlDoc.CreateElement(grouptag_Replace);
            foreach (ReplaceSet replaceSet in replaceSetList)
            {
                // 置換文字群の設定
                XmlElement elemTag = xmlDoc.CreateElement(tag_ReplaceStr);
                // The replacement text goes in the element body and the searched text in the
                // FromStr attribute, matching what loadReplace reads.
                elemTag.InnerText = replaceSet.to;

                // FromStr属性
                elemTag.SetAttribute(attr_FromStr, replaceSet.from);

                xmlElem.AppendChild(elemTag);
            }

            return xmlElem;
        }

        // Lump
        private XmlElement writeLump(XmlDocument xmlDoc)
        {
            XmlElement xmlElem = xmlDoc.CreateElement(grouptag_Lump);
            XmlElement xmlElem2 = xmlDoc.CreateElement(tag_Lump_IfDirExists);
            // An enum value outside the three cases leaves the element empty, and loadLump then
            // keeps its default.
            switch (lumpIfDirExists)
            {
                case IfDirExists.ShowDialog:
                    xmlElem2.InnerText = value_Lump_IfDirExists_ShowDialog;
                    break;
                case IfDirExists.OverWrite:
                    xmlElem2.InnerText = value_Lump_IfDirExists_OverWrite;
                    break;
                case IfDirExists.Skip:
                    xmlElem2.InnerText = value_Lump_IfDirExists_Skip;
                    break;
            }
            xmlElem.AppendChild(xmlElem2);
            return xmlElem;
        }

        // SAVE
        private XmlElement writeSave(XmlDocument xmlDoc)
        {
            XmlElement xmlElem = xmlDoc.CreateElement(grouptag_Save);
            XmlElement elem;
            switch (saveFile)
            {
                case SAVEFILE.TITLE:
                    elem = xmlDoc.CreateElement(tag_Save_Filename);
                    elem.InnerText = value_Title;
                    xmlElem.AppendChild(elem);
                    break;
                case SAVEFILE.URL:
                    elem = xmlDoc.CreateElement(tag_Save_Filename);
                    elem.InnerText = value_URL;
                    xmlElem.AppendChild(elem);
                    break;
                default:
                    elem = xmlDoc.CreateElement(tag_Save_Filename);
                    elem.InnerText = value_None;
                    xmlElem.AppendChild(elem);
                    break;
            }

            return xmlElem;
        }

        // Result
        private XmlElement writeResult(XmlDocument xmlDoc)
        {
            XmlElement xmlElem = xmlDoc.CreateElement(grouptag_Result);
            XmlElement elem;
            elem = xmlDoc.CreateElement(tag_Result_MaxCount);
            elem.InnerText = resultMaxCount.ToString();
            xmlElem.AppendChild(elem);

            return xmlElem;
        }

        // Log
        private XmlElement writeLog(XmlDocument xmlDoc)
        {
            XmlElement xmlElem = xmlDoc.CreateElement(grouptag_Log);
            XmlElement xmlElem2;

            // ApplicationLog
            xmlElem2 = xmlDoc.CreateElement(tag_Log_App);
            // bool.TrueString and bool.FalseString give "True" and "False", which getBoolValue
            // parses back.
            xmlElem2.InnerText = (applicationLog) ? bool.TrueString : bool.FalseString;
            xmlElem.AppendChild(xmlElem2);

            // PageLog
            xmlElem2 = xmlDoc.CreateElement(tag_Log_Page);
            xmlElem2.InnerText = (pageLog) ? bool.TrueString : bool.FalseString;
            xmlElem.AppendChild(xmlElem2);            

            return xmlElem;
        }

        // Template
        private void writeTemplateList(XmlDocument xmlDoc)
        {
            // 親要素作成
            XmlElement elemOwner = xmlDoc.CreateElement(grouptag_Template);
            // ルートノードの末尾に追加
            xmlDoc.DocumentElement.AppendChild(elemOwner);

            // 親要素に、子要素を記述する
            writeTemplateList(xmlDoc, elemOwner);
        }

        // Template
        private void writeTemplateList(XmlDocument xmlDoc, XmlElement elementTemplate)
        {
            XmlNode elemChild;

            // 子要素を記述する
            foreach (SiteTemplate st in templateList)
            {
                // Templates are written in list order, and the loader restores that order as the
                // index order.
                elemChild = st.createElement(xmlDoc);
                // 対象要素の末尾に追加
                elementTemplate.AppendChild(elemChild);
            }
        }


        /// <summary>
        /// テンプレートを作成する。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public SiteTemplate create(string name)
        {
            // The new template is not added to the list; callers pass it to setTemplate to store
            // it. A null name throws from Trim.
            SiteTemplate st = new SiteTemplate();
            st.setName(name.Trim());
            return st;
        }

        /// <summary>
        /// テンプレートの数を求める。
        /// </summary>
        /// <returns></returns>
        public int countTemplate()
        {
            return templateList.Count;
        }


        /// <summary>
        /// テンプレートを設定する。既にテンプレートが存在すれば上書き、なければ新規追加する。
        /// </summary>
        /// <param name="template"></param>
        public void setTemplate(SiteTemplate template)
        {
            // 既に存在するテンプレートであれば、上書きする
            foreach (SiteTemplate st in templateList)
            {
                // The match ignores surrounding spaces, so " a" and "a" name the same template.
                // The new template is then copied onto the existing entry rather than added to
                // the list.
                if (st.getName().Trim() == template.getName().Trim())
                {
                    template.copyTo(st);
                    return;
                }
            }

            // テンプレートが存在しないので、新規に登録する
            templateList.Add(template);
        }

        /// <summary>
        /// テンプレートを取得する。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public SiteTemplate getTemplate(string name)
        {
            // テンプレート
            foreach (SiteTemplate st in templateList)
            {
                // Names are compared trimmed and case-sensitively, and the first match in list
                // order is returned; a null name throws.
                if (st.getName().Trim() == name.Trim())
                {
                    return st;
                }
            }

            // 見つかりませんでした
            return null;
        }

        /// <summary>
        /// テンプレートを取得する。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public SiteTemplate getTemplate(int index)
        {
            try
            {
                // An out-of-range index, including -1, throws ArgumentOutOfRangeException, which
                // is logged as an error with the index and turned into a null result.
                return templateList[index];
            }
            catch (Exception ex)
            {
                Log.writeErrorLog(null, "index=" + index, ex);
                return null;
            }
        }

        /// <summary>
        /// 指定したURLにマッチしたテンプレートを取得する。
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public SiteTemplate getMatchedTemplate(string url)
        {
            int idx = getMatchedTemplateIndex(url);
            if (idx >= 0)
            {
                return templateList[idx];
            }

            //  見つかりませんでした
            return null;
        }

        /// <summary>
        /// テンプレートのインデックスを取得する。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public int getTemplateIndex(string name)
        {
            // テンプレート
            for (int i = 0; i < templateList.Count; i++)
            {
                if (templateList[i].getName().Trim() == name.Trim())
                {
                    return i;
                }
            }

            // 見つかりませんでした
            return -1;
        }

        /// <summary>
        /// 指定したURLにマッチしたテンプレートのインデックスを取得する。
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public int getMatchedTemplateIndex(string url)
        {
            // The URL is trimmed once here, and templates are tested in list order with the first
            // match winning, so list order sets the priority when several patterns match; a null
            // url throws.
            url = url.Trim();

            for (int i = 0; i < templateList.Count; i++)
            {
                if (templateList[i].match(url))
                {
                    return i;
                }
            }

            // 見つかりませんでした
            return -1;
        }

        /// <summary>
        /// 標準のテンプレート数を求める。
        /// </summary>
        /// <returns></returns>
        public int getDefaultCount()
        {
            // More than one template can be flagged as default, e.g. by a loaded file; this counts
            // them all, while getDefault and getDefaultIndex return the first.
            int count = 0;
            foreach (SiteTemplate st in templateList)
            {
                if (st.isDefault())
                {
                    ++count;
                }
            }

            return count;
        }

        /// <summary>
        /// 標準テンプレートを設定する。
        /// </summary>
        /// <param name="index"></param>
        public void setDefault(int index)
        {
            int i = 0;
            foreach (SiteTemplate st in templateList)
            {
                // Marks only the template at index as default and clears all the others; an index
                // outside the list, such as -1, clears every flag.
                st.setDefault(i == index);
                ++i;
            }
        }

        /// <summary>
        /// 標準テンプレートを取得する。
        /// </summary>
        /// <returns></returns>
        public SiteTemplate getDefault()
        {
            foreach (SiteTemplate st in templateList)
            {
                if (st.isDefault())
                {
                    return st;
                }
            }

            // 見つかりませんでした
            return null;
        }

        /// <summary>
        /// 標準テンプレートのインデックスを取得する。
        /// </summary>
        /// <returns></returns>
        public int getDefaultIndex()
        {
            for (int i = 0; i < templateList.Count; i++)
            {
                if (templateList[i].isDefault())
                {
                    return i;
                }
            }

            // 見つかりませんでした
            return -1;
        }

        /// <summary>
        /// 標準設定をクリアする。
        /// </summary>
        public void clearDefault()
        {
            foreach (SiteTemplate st in templateList)
            {
                st.setDefault(false);
            }
        }

        /// <summary>
        /// 指定された番目のテンプレートを削除する。
        /// </summary>
        /// <param name="index"></param>
        public void removeTemplate(int index)
        {
            // Out-of-range indexes are ignored. Removing the default template can leave no default
            // until setDefault is called again.
            if (0 <= index && index < countTemplate())
            {
                templateList.RemoveAt(index);
            }
        }

        /// <summary>
        /// 置換対象の文字群の個数を求める
        /// </summary>
        /// <returns></returns>
        public int countReplaceSet()
        {
            return replaceSetList.Count;
        }

        /// <summary>
        /// 置換対象の文字群を追加する。
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public void addReplaceSet(string from, string to)
        {
            addReplaceSet(new ReplaceSet(from, to));
        }

        /// <summary>
        /// 置換対象の文字群を追加する。
        /// </summary>
        /// <param name="replaceSet"></param>
        public void addReplaceSet(ReplaceSet replaceSet)
        {
            // A pair with a null or empty side is ignored, and so is one whose from overlaps an
            // entry already stored (see getReplaceSet(string)); the caller is not told about the
            // rejection.
            if (!(
                (replaceSet.from == null) ||
                (replaceSet.from.Length <= 0) ||
                (replaceSet.to == null) ||
                (replaceSet.to.Length <= 0)))
            {
                if (getReplaceSet(replaceSet.from) == null)
                {
                    replaceSetList.Add(replaceSet);
                }
            }
        }

        /// <summary>
        /// 置換対象の文字群を設定する。
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public void setReplaceSet(string from, string to)
        {
            setReplaceSet(new ReplaceSet(from, to));
        }

        /// <summary>
        /// 置換対象の文字群を設定する。
        /// </summary>
        /// <param name="replaceSet"></param>
        public void setReplaceSet(ReplaceSet replaceSet)
        {
            if (!(
                (replaceSet.from == null) ||
                (replaceSet.from.Length <= 0) ||
                (replaceSet.to == null) ||
                (replaceSet.to.Length <= 0)))
            {
                // An overlapping entry is updated in place with both the new from and the new to:
                // with "abc"→"x" stored, setting "b"→"y" turns that entry into "b"→"y".
                ReplaceSet set = getReplaceSet(replaceSet.from);
                if (set == null)
                {
                    replaceSetList.Add(replaceSet);
                }
                else
                {
                    set.set(replaceSet);
                }
            }
        }

        /// <summary>
        /// 置換対象の文字群リストを取得する。
        /// </summary>
        /// <returns></returns>
        public List<ReplaceSet> getReplaceSetList()
        {
            // Returns the live list, so a caller that changes it directly bypasses the null, empty
            // and overlap checks in addReplaceSet.
            return replaceSetList;
        }

        /// <summary>
        /// 置換対象の文字群を取得する。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ReplaceSet getReplaceSet(int index)
        {
            if (0 <= index && index < countReplaceSet())
            {
                return replaceSetList[index];
            }
            return null;
        }

        /// <summary>
        /// 指定された置換前の文字群を含む置換対象の文字群を取得する。
        /// </summary>
        /// <param name="from"></param>
        /// <returns></returns>
        public ReplaceSet getReplaceSet(string from)
        {
            foreach (ReplaceSet set in replaceSetList)
            {
                // Matches by substring in either direction, not by equality: with "abc" stored,
                // both "b" and "xabcx" find it. An empty from matches the first entry because
                // IndexOf("") returns 0, and a null from throws.
                if ((set.from.IndexOf(from) >= 0) || (from.IndexOf(set.from) >= 0))
                {
                    return set;
                }
            }

            // 見つかりませんでした
            return null;
        }

        /// <summary>
        /// 指定された番目の置換対象の文字群を削除する。
        /// </summary>
        /// <param name="index"></param>
        public void removeReplaceSet(int index)
        {
            if (0 <= index && index < countReplaceSet())
            {
                replaceSetList.RemoveAt(index);
            }
        }

        /// <summary>
        /// 置換対象の文字群リストを空にする。
        /// </summary>
        public void clearReplaceSet()
        {
            replaceSetList.Clear();
        }

        /// <summary>
        /// User-Agent を設定する。
        /// </summary>
        /// <param name="userAgent"></param>
        public void setUserAgent(string userAgent)
        {
            // User-Agent
            this.userAgent = userAgent.Trim();
        }

        /// <summary>
        /// User-Agent を取得する。
        /// </summary>
        /// <returns></returns>
        public string getUserAgent()
        {
            return userAgent;
        }

        /// <summary>
        /// Lumpダウンロードでフォルダが存在していた場合の挙動を設定する
        /// </summary>
        /// <param name="lumpIfDirExists"></param>
        public void setLumpIfDirExists(IfDirExists lumpIfDirExists)
        {
            this.lumpIfDirExists = lumpIfDirExists;
        }

        /// <summary>
        /// Lumpダウンロードでフォルダが存在していた場合の挙動を取得する
        /// </summary>
        /// <returns></returns>
        public IfDirExists getLumpIfDirExists()
        {
            return lumpIfDirExists;
        }

        /// <summary>
        /// ダウンロード時のファイルネームを設定する
        /// </summary>
        /// <param name="saveFile"></param>
        public void setSaveFile(SAVEFILE saveFile)
        {
            this.saveFile = saveFile;
        }

        /// <summary>
        /// ダウンロード時のファイルネームを取得する
        /// </summary>
        /// <returns></returns>
        public SAVEFILE getSaveFile()
        {
            return saveFile;
        }

        /// <summary>
        /// ApplicationLog が有効化どうか設定する。
        /// </summary>
        /// <param name="enabled"></param>
        public void setApplicationLogEnabled(bool enabled)
        {
            this.applicationLog = enabled;
        }

        /// <summary>
        /// PageLog が有効化どうか設定する。
        /// </summary>
        /// <param name="enabled"></param>
        public void setPageLogEnabled(bool enabled)
        {
            this.pageLog = enabled;
        }

        /// <summary>
        /// ApplicationLog が有効かどうかを返す。
        /// </summary>
        /// <returns></returns>
        public bool isApplicationLogEnabled()
        {
            return applicationLog;
        }

        /// <summary>
        /// PageLog が有効かどうかを返す。
        /// </summary>
        /// <returns></returns>
        public bool isPageLogEnabled()
        {
            return pageLog;
        }

        /// <summary>
        /// ResultMaxCountを設定する
        /// </summary>
        /// <param name="count"></param>
        public void setResultMaxCount(int count)
        {
            // Values above 1000 are ignored rather than clamped, unlike loadResult; zero and
            // negative values are accepted.
            if (count <= RESULT_MAXCOUNT_LIMIT)
            {
                resultMaxCount = count;
            }
        }

        /// <summary>
        /// ResultMaxCountを取得する
        /// </summary>
        /// <returns></returns>
        public int getResultMaxCount()
        {
            return resultMaxCount;
        }

        /// <summary>
        /// サイト設定を整列する。
        /// </summary>
        /// <param name="comparison"></param>
        public void sort(Comparison<SiteTemplate> comparison)
        {
            // Sorting reorders the list, so indexes obtained earlier from getTemplateIndex,
            // getDefaultIndex or getMatchedTemplateIndex may then point at another template;
            // default flags move with their templates.
            templateList.Sort(comparison);
        }

        /// <summary>
        /// サイト設定を整列する。
        /// </summary>
        /// <param name="comparer"></param>
        public void sort(IComparer<SiteTemplate> comparer)
        {
            templateList.Sort(comparer);
        }
    }
}
