using System;
using System.Xml;
using System.Text;
using System.Reflection;
using System.IO;
using System.Web;

namespace System
{
    /// <summary>
    /// 
    /// Represents a store as XML file.
    /// Optionaly create sub sections to have sub "INI files" in one file.
    /// To create your own INI file name, create the XML file in
    /// the same directory of your application (named as your application) and
    /// just open the settings name.
    /// On the other hand, if you choose other name, other functions are provided for
    /// that purpouse.
    /// </summary>
    public class XMLSettings
    {
        private string m_sError = "";
        private string m_sFilename = "";
        private string m_sSection = "";

        /// <summary>
        /// 
        /// Default constructor. Can be only associated with a File.
        /// </summary>
        public XMLSettings() : base()
        {
        }

        /// <summary>
        /// 
        /// Constructor. Associates with an file.
        /// </summary>
        /// <param filename="fileName">Filename to associate to.</param>
        public XMLSettings(string sFilename) :
            base()
        {
            // if no data, assumed to be the same as the application binary
            if (sFilename == "" || sFilename == null)
            {
                // CodeBase is a "file:" URI; only the "file:\" prefix is stripped after
                // Path.Combine, so the result depends on how Path turns the URI into a path.
                string appPath = Assembly.GetExecutingAssembly().CodeBase;
                m_sFilename = Path.Combine(Path.GetDirectoryName(appPath), Path.GetFileNameWithoutExtension(appPath) + ".Settings");
                m_sFilename = m_sFilename.Replace("file:\\", "");
            }
            else
                m_sFilename = sFilename;            
        }

        /// <summary>
        /// 
        /// Constructor. Associate file and section in that file.
        /// </summary>
        /// <param filename="sFilename">Filename to associate to.</param>
        /// <param filename="sSection">Section to associate to.</param>
        public XMLSettings(string sFilename, string sSection) :
            base()
        {
            // if no data, assumed to be the same as the application binary
            if (string.IsNullOrEmpty(sFilename))
            {
                string appPath = Assembly.GetExecutingAssembly().CodeBase;
                m_sFilename = Path.Combine(Path.GetDirectoryName(appPath), Path.GetFileNameWithoutExtension(appPath) + ".Settings");
                m_sFilename = m_sFilename.Replace("file:\\", "");
            }
            else
                m_sFilename = sFilename;
            m_sSection = sSection;
        }

        public string GetError()
        {
            return m_sError;
        }

        /// <summary>
        /// 
        /// Read a value from the associated file.
        /// </summary>
        /// <param filename="sSection">Section where key is located, if not exist, set the <paramref name="sDefault"/> value.</param>
        /// <param filename="sNodename">Key where value is located.</param>
        /// <param filename="sDefault">Value to be delivered if the Section name or value doesn't exist.</param>
        /// <returns>Value in the associated file or default if section or key doesn't exist.</returns>
        public string ReadValue(string xmlfile, string sSection, string sNodename, string sDefault)
        {
            return ReadValue(xmlfile, sSection, sNodename, sDefault, 0);
        }

        /// <summary>
        /// nSectionNumber is zero-based among every element named sSection anywhere in the file,
        /// since "//" searches all depths. sSection and sNodename are used as XPath text.
        /// </summary>
        public string ReadValue(string xmlfile, string sSection, string sNodename, string sDefault, int nSectionNumber)
        {
            try
            {
                string result = "";

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // Any load or XPath error returns sDefault with the message kept in m_sError.
                doc.Load(xmlfile);

                XmlElement root = doc.DocumentElement;

                XmlNodeList nlSections = root.SelectNodes("//" + sSection);
                if ((nlSections == null) || (nlSections.Count < (nSectionNumber + 1)))
                {
                    return sDefault;
                }

                XmlNodeList nlKey = nlSections.Item(nSectionNumber).SelectNodes(sNodename);
                if ((nlKey == null) || (nlKey.Count == 0))
                {
                    return sDefault;
                }

                // Only the first matching key is read; the loop always ends after one pass.
                foreach (XmlNode node in nlKey)
                {
                    // The inner XML is HTML-decoded, then a CDATA wrapper, if there is one, is
                    // taken off. A value that starts with CDATA but lacks the closing marker keeps
                    // its text with only the opening marker removed.
                    result = HttpUtility.HtmlDecode(node.InnerXml);
                    if (!result.StartsWith("<![CDATA["))
                    {
                        break;
                    }
                    result = result.Substring("<![CDATA[".Length);
                    if (!result.EndsWith("]]>"))
                    {
                        break;
                    }
                    result = result.Substring(0, result.Length - "]]>".Length);
                    break;
                }
                return result;
            }
            catch (Exception ex)
            {
                m_sError = ex.Message;
                return sDefault;
            }
        }

        /// <summary>
        /// 
        /// Read a value from the associated Section with the associated Filename.
        /// </summary>
        /// <param filename="sSection">Section where key is located, if not exist, set the <paramref name="sDefault"/> value.</param>
        /// <param filename="sNodename">Key where value is located.</param>
        /// <param filename="sDefault">Value to be delivered if the Section name or value doesn't exist.</param>
        /// <returns>Value in the associated file or default if section or key doesn't exist.</returns>
        public string ReadValue(string sSection, string sNodename, string sDefault)
        {
            return ReadValue(m_sFilename, sSection, sNodename, sDefault);
        }

        /// <summary>
        /// 
        /// Read a value from the associated Section in the Object Node pair with the associated Filename.
        /// </summary>
        /// <param filename="sKeyname">Key where value is located.</param>
        /// <param filename="sDefault">Value to be delivered if the Section name or value doesn't exist.</param>
        /// <returns>Value in the associated file or default if section or key doesn't exist.</returns>
        public string ReadValue(string sNodename, string sDefault)
        {
            return ReadValue(m_sFilename, m_sSection, sNodename, sDefault);
        }

        /// <summary>
        /// 
        /// Read a value from the associated Section in the Object Node pair with the associated Filename.
        /// </summary>
        /// <param filename="sKeyname">Key where value is located.</param>
        /// <returns>Value in the associated file or null if section or key doesn't exist.</returns>
        public string ReadValue(string sNodename)
        {
            return ReadValue(m_sFilename, m_sSection, sNodename, (string)null);
        }

        /// <summary>
        /// 
        /// Write a specified value to the associated file.
        /// </summary>
        /// <param filename="sSection">Section where key is located or to create.</param>
        /// <param filename="sNodename">Key where value resides or to create.</param>
        /// <param filename="sValue">Value to settle in the associated file.</param>
        /// <returns><code>true</code> on success, <code>false</code> on failure.</returns>
        public bool WriteValue(string xmlfile, string sSection, string sNodename, string sValue)
        {
            return WriteValue(xmlfile, sSection, sNodename, sValue, 0);
        }

        /// <summary>
        /// 
        /// Write a specified value to the associated file.
        /// </summary>
        /// <param filename="sSection">Section where key is located or to create.</param>
        /// <param filename="sNodename">Key where value resides or to create.</param>
        /// <param filename="sValue">Value to settle in the associated file.</param>
        /// <returns><code>true</code> on success, <code>false</code> on failure.</returns>
        public bool WriteValue(string xmlfile, string sSection, string sNodename, string sValue, int nSectionNumber)
        {
            XmlDocument doc;
            XmlTextWriter tw;
            XmlNodeList nlSections, nlKey;
            XmlElement root, xeSection, xeKey;
            XmlNode xnSection, xnKey;

            try
            {
                doc = new XmlDocument();
                doc.XmlResolver = null;

                try
                {
                    doc.Load(xmlfile);
                }
                catch (FileNotFoundException)
                {
                    // Only FileNotFoundException creates the file; a missing folder or a malformed
                    // file fails into the outer catch.
                    tw = new XmlTextWriter(xmlfile, System.Text.Encoding.UTF8);
                    tw.Formatting = System.Xml.Formatting.Indented;
                    tw.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                    tw.WriteStartElement("Root");
                    tw.Close();
                    doc.Load(xmlfile);
                }

                root = doc.DocumentElement;

                nlSections = root.SelectNodes("//" + sSection);
                if ((nlSections == null) || (nlSections.Count < (nSectionNumber + 1)))
                {
                    // A new section is always appended under the root. When nSectionNumber is more
                    // than the count, the new one is still not at that index, and Item returns
                    // null, so the write fails in the catch.
                    xeSection = doc.CreateElement(sSection);
                    root.AppendChild(xeSection);
                    // reload
                    nlSections = root.SelectNodes("//" + sSection);
                }

                xnSection = nlSections.Item(nSectionNumber);

                nlKey = xnSection.SelectNodes(sNodename);
                if ((nlKey == null) || (nlKey.Count == 0))
                {
                    xeKey = doc.CreateElement(sNodename);
                    // The value is HTML-encoded and then set as inner XML, so markup characters
                    // are stored as entities; ReadValue decodes them. Null is stored as an empty
                    // element.
                    xeKey.InnerXml = HttpUtility.HtmlEncode(sValue == null ? "" : sValue);
                    xnSection.AppendChild(xeKey);
                }
                else
                {
                    foreach (XmlNode node in nlKey)
                    {
                        node.InnerXml = HttpUtility.HtmlEncode(sValue == null ? "" : sValue);
                    }
                }
                doc.Save(xmlfile);

                return true;
            }
            catch (Exception ex)
            {
                m_sError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 
        /// Write a specified value to the associated file in the Field.
        /// </summary>
        /// <param filename="sSection">Section where key is located or to create.</param>
        /// <param filename="sNodename">Key where value resides or to create.</param>
        /// <param filename="sValue">Value to settle in the associated file.</param>
        /// <returns><code>true</code> on success, <code>false</code> on failure.</returns>
        public bool WriteValue(string sSection, string sNodename, string sValue)
        {
            return WriteValue(m_sFilename, sSection, sNodename, sValue);
        }

        /// <summary>
        /// 
        /// Write a specified value to the associated file in the Field.
        /// </summary>
        /// <param filename="sNodename">Key where value resides or to create.</param>
        /// <param filename="sValue">Value to settle in the associated file.</param>
        /// <returns><code>true</code> on success, <code>false</code> on failure.</returns>
        public bool WriteValue(string sNodename, string sValue)
        {
            return WriteValue(m_sFilename, m_sSection, sNodename, sValue);
        }

        /// <summary>
        /// 
        /// Get all the section that exists in the associated file.
        /// </summary>
        /// <returns>Array with the names of the section.</returns>
        public string[] GetSectionsNames()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(m_sFilename);

                XmlElement root = doc.DocumentElement;

                int nodeCount = root.ChildNodes.Count;
                string[] result = new string[nodeCount];
                for (int i = 0; i < nodeCount; i++)
                {
                    result[i] = root.ChildNodes[i].Name;
                }

                return result;
            }
            catch (Exception ex)
            {
                m_sError = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 
        /// Remove an entire section and all it's keys.
        /// </summary>
        /// <param filename="sSection">Section to remove.</param>
        /// <returns>true or false.</returns>
        public bool RemoveSection(string sSection)
        {
            return RemoveSection(sSection, 0);
        }

        /// <summary>
        /// Returns true when the section does not exist. RemoveChild on root only works for a
        /// top-level section; a deeper match throws and returns false.
        /// </summary>
        public bool RemoveSection(string sSection, int nSectionNumber)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(m_sFilename);
                XmlNodeList nlSections;

                XmlElement root = doc.DocumentElement;

                nlSections = root.SelectNodes("//" + sSection);
                if ((nlSections == null) || (nlSections.Count < (nSectionNumber + 1)))
                {
                    return true;
                }

                root.RemoveChild(nlSections[nSectionNumber]);

                doc.Save(m_sFilename);

                return true;
            }
            catch (Exception ex)
            {
                m_sError = ex.Message;
                return false;
            }
        }

        public bool RemoveSectionNode(string sSection, string sNodeName)
        {
            return RemoveSectionNode(sSection, sNodeName, 0);
        }

        public bool RemoveSectionNode(string sSection, string sNodeName, int nSectionNumber)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(m_sFilename);
                XmlNodeList nlSections;

                XmlElement root = doc.DocumentElement;

                nlSections = root.SelectNodes("//" + sSection);
                if ((nlSections == null) || (nlSections.Count < (nSectionNumber + 1)))
                {
                    return true;
                }

                XmlNode xn = nlSections.Item(nSectionNumber);
                nlSections = xn.SelectNodes(sNodeName);
                if ((nlSections == null) || (nlSections.Count == 0))
                {
                    return true;
                }

                // Count reads the whole list first, so removing nodes does not cut the walk short.
                for (int i = nlSections.Count - 1; i >= 0; i--)
                {
                    xn.RemoveChild(nlSections[i]);
                }

                doc.Save(m_sFilename);

                return true;
            }
            catch (Exception ex)
            {
                m_sError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Child node names include text and comment nodes, such as "#text", when the section holds
        /// them.
        /// </summary>
        public string[] GetNodeNames(string sSection, int nSectionNumber)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(m_sFilename);
                XmlNodeList nlSections;

                XmlElement root = doc.DocumentElement;

                nlSections = root.SelectNodes("//" + sSection);
                if ((nlSections == null) || (nlSections.Count < (nSectionNumber + 1)))
                {
                    return new string[0];
                }

                XmlNode xn = nlSections.Item(nSectionNumber);
                if ((xn == null) || (xn.ChildNodes.Count == 0))
                {
                    return new string[0];
                }

                int nodeCount = xn.ChildNodes.Count;
                string[] result = new string[nodeCount];
                for (int i = 0; i < nodeCount; i++)
                {
                    result[i] = xn.ChildNodes[i].Name;
                }

                return result;
            }
            catch (Exception ex)
            {
                m_sError = ex.Message;
                return null;
            }
        }

        public string[] GetNodeNames(string sSection)
        {
            return GetNodeNames(sSection, 0);
        }
    }
}
