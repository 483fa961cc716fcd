/*
 * Sends XML requests to a remote document repository service through a remoting pool manager and
 * turns the XML replies into ADO.NET tables. A request starts as a fixed template from
 * GetXMLRequest, and caller values are spliced in by plain text replacement. ExecuteRequest then
 * inserts the encrypted user name, loads the remoting configuration from the config file if none
 * is loaded yet, and hands the string to the pool manager. Replies are parsed by String2DataSet
 * through a temporary file. Failures show up as a false return plus the shared Error text; a later
 * success leaves that text unchanged.
 */
using System;
using System.Data;
using System.IO;
using LORROTEC.Alchemy.Platform.Support;
using System.Collections;
using System.Net.Sockets;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.Remoting;
using LORROTEC.Alchemy.Platform;

namespace Alchemy
{
    public class AlchemyWebClient
    {
        protected string m_sUser = "";
        protected string m_sConfigFile = "";
        /// <summary>
        /// Holds the most recent failure message, written by every failing path in ExecuteRequest,
        /// RepositoryTable and SetRemotingConfigFile. It is never reset, so it is only meaningful
        /// right after a call that returned false.
        /// </summary>
        protected string m_sError = "";

        /// <summary>
        /// Only stores the two values. Nothing is checked or loaded here, so an empty or missing
        /// config file only surfaces on the first request.
        /// </summary>
        public AlchemyWebClient(string sUser, string sConfigFile)
        {
            m_sUser = sUser;
            m_sConfigFile = sConfigFile;
        }
        /// <summary>
        /// Read again on every request, where it is encrypted and written into the ASC element. A
        /// change therefore applies to the next call.
        /// </summary>
        public string User
        {
            get { return m_sUser; }
            set { m_sUser = value; }
        }
        /// <summary>
        /// Used only while remoting has no application name yet. After the first configuration,
        /// changing this path has no effect within the process.
        /// </summary>
        public string ConfigFile
        {
            get { return m_sConfigFile; }
            set { m_sConfigFile = value; }
        }
        /// <summary>
        /// Read-only to callers. The text starts with a category label such as "Error Request",
        /// "Error Response" or an exception type, followed by the detail.
        /// </summary>
        public string Error
        {
            get { return m_sError; }
        }

        /// <summary>
        /// Appends each repository's title to the caller's list without clearing it first. Titles
        /// repeated in the response are added again, and on a false return the list keeps whatever
        /// it held before.
        /// </summary>
        public bool GetRepositoryList(ref ArrayList aRepository)
        {
            string sRequest = GetXMLRequest(auWebRequest.Getrepositorylist);
            string sResponse = "";

            if (!ExecuteRequest(sRequest, ref sResponse))
                return false;

            DataTable dtRepos = RepositoryTable(sResponse);
            if (dtRepos == null)
                return false;

            foreach (DataRow drRepos in dtRepos.Rows)
            {
                // Every Repository row must carry a RepositoryTitle column. If it doesn't, the row
                // indexer throws out of this method instead of returning false.
                aRepository.Add(drRepos["RepositoryTitle"].ToString());
            }

            return true;
        }
        /// <summary>
        /// Same request and parsing as the ArrayList overload. Here the caller's reference is
        /// replaced with the parsed table only on success and is left untouched on failure.
        /// </summary>
        public bool GetRepositoryList(ref DataTable dtRepository)
        {
            string sRequest = GetXMLRequest(auWebRequest.Getrepositorylist);
            string sResponse = "";

            if (!ExecuteRequest(sRequest, ref sResponse))
                return false;

            DataTable dtRepos = RepositoryTable(sResponse);
            if (dtRepos == null)
                return false;
            dtRepository = dtRepos;

            return true;
        }

        /// <summary>
        /// The Repository table of a response, or null with Error set when the response is no XML
        /// or holds no Repository element.
        /// </summary>
        private DataTable RepositoryTable(string sResponse)
        {
            try
            {
                DataTable dtRepos = String2DataSet(ref sResponse).Tables["Repository"];
                if (dtRepos == null)
                    m_sError = "Error Response: no Repository";
                return dtRepos;
            }
            catch (Exception e)
            {
                // Parse failures from String2DataSet end up here. The caller therefore gets null
                // rather than an exception, and Error carries the parser message.
                m_sError = "Error Response: " + e.Message;
                return null;
            }
        }
       
        /// <summary>
        /// Unlike the repository list methods, this one does not catch parse errors. A response
        /// that is not valid XML throws out of String2DataSet and through this method instead of
        /// producing a false return.
        /// </summary>
        public bool GetItemChildren(string sAuDbTitle, int IItemId, ref DataSet dsChildren)
        {
            string sRequest = GetXMLRequest(auWebRequest.GetChildren);
            string sResponse = "";

            // The title and the item id are placed into the template by plain text replacement,
            // the title XML-escaped. The empty element pairs in the GetChildren template must stay
            // exactly as written for this to match.
            sRequest = sRequest.Replace("<RepositoryTitle></RepositoryTitle>", "<RepositoryTitle>" + SecurityElement.Escape(sAuDbTitle) + "</RepositoryTitle>");
            // For example, title "A&B" and item 42 produce
            // <RepositoryTitle>A&amp;B</RepositoryTitle> and
            // <RepositoryItemID>42</RepositoryItemID>. The id is an int, so it needs no escaping.
            sRequest = sRequest.Replace("<RepositoryItemID></RepositoryItemID>", "<RepositoryItemID>" + IItemId.ToString() + "</RepositoryItemID>");

            if (!ExecuteRequest(sRequest, ref sResponse))
                return false;

            // The DataSet's tables are inferred from the reply's element structure. Callers must
            // look tables up by element name, as RepositoryTable does with "Repository".
            dsChildren = String2DataSet(ref sResponse);

            return true;
        }

        private DataSet String2DataSet(ref string XMLResponse)
        {
            // The response goes through a temporary file because ReadXml is given a file name
            // here. The file is deleted whether ReadXml succeeds or throws.
            string sFilename = System.IO.Path.GetTempFileName();
            StreamWriter sw = File.CreateText(sFilename);
            // WriteLine adds a trailing line break after the XML. ReadXml ignores this.
            sw.WriteLine(XMLResponse);
            sw.Close();

            DataSet ds = new DataSet();
            try
            {
                // With no schema loaded beforehand, ReadXml infers tables and columns from the
                // document. Repeated or nested elements become tables and simple child elements
                // become columns.
                ds.ReadXml(sFilename);
            }
            finally
            {
                if (File.Exists(sFilename))
                    File.Delete(sFilename);
            }

            return ds;
        }

        /// <summary>
        /// Order matters here. The user is encrypted and inserted first, then remoting must be
        /// configured before the pool manager is created, because the manager relies on the
        /// registered channels. A false return from SetRemotingConfigFile stops the call before any
        /// remote work.
        /// </summary>
        protected bool ExecuteRequest(string XMLRequest, ref string XMLResponse)
        {
            Encryption ec = new Encryption();
            string eUser = ec.EncryptToBase64String(User);

            // Each template holds exactly one empty ASC pair. If the template is empty, as for an
            // unmatched request type, nothing is replaced and the empty string is sent as is.
            XMLRequest = XMLRequest.Replace("<ASC></ASC>", "<ASC>" + eUser + "</ASC>");

            if (!SetRemotingConfigFile()) { return false; }

            try
            {
                LORROTECPoolManager pm = new LORROTECPoolManager();
                // The response string is filled by the pool manager. A return code of zero is the
                // only value treated as success.
                int iRetVal = pm.ProcessStringStr(XMLRequest, out XMLResponse);
                if (iRetVal == 0)
                    return true;
            
                // For return code 3, Error reads, for example, "Error Request: 3 Last Status
                // Update: 02:15:07". The time comes from the local clock at failure.
                m_sError = "Error Request: " + iRetVal.ToString() + " Last Status Update: " + System.DateTime.Now.ToString("hh:mm:ss");
                return false;
            }
            catch (CryptographicException exCrypt)
            {
                SetException("CRYPTO", exCrypt);
            }
            catch (RemotingException exReconfig)
            {
                SetException("REMOTING CONFIGURATION", exReconfig);
            }
            catch (WebException exWeb)
            {
                SetException("REMOTE SERVICE NOT AVAILABLE (HTTP Channel)", exWeb);
            }
            catch (SocketException exSocket)
            {
                SetException("REMOTE SERVICE NOT AVAILABLE (TCP Channel)", exSocket);
            }
            catch (Exception ex)
            {
                SetException(".NET", ex);
            }

            return false;

        }

        /// <summary>
        /// Returns the fixed template for a request type, or an empty string for any type without a
        /// case. Apart from ASC, only the GetChildren template has empty RepositoryTitle and
        /// RepositoryItemID pairs for callers to fill. The other templates carry fixed parameter
        /// values, and this class itself uses only the repository list and children templates.
        /// </summary>
        private string GetXMLRequest(auWebRequest eRequest)
        {
            string XMLRequest = "";
            switch (eRequest)
            {
                case auWebRequest.Getrepositorylist:
                    XMLRequest =
                             @"<?xml version=""1.0"" encoding=""utf-8""?><AXMLRequest xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" Function=""getrepositorylist"" xmlns=""urn:AXML""><SchemaVersion>2.00</SchemaVersion><TrackingInfo><RequestSource>Platform SDK Sample Application</RequestSource><RequestorEmailAddress /><ExceptionEmailAddress /><RequestTimeStamp>2003-02-21T11:42:12.1043223-07:00</RequestTimeStamp><RequestID>GetRepositoryList</RequestID></TrackingInfo><ASC></ASC><RepositoryListParms><IncludeSearchGroups>true</IncludeSearchGroups></RepositoryListParms></AXMLRequest>";
                    break;
                case auWebRequest.Validaterepositorycredentials:
                    XMLRequest =
                            @"<?xml version=""1.0"" encoding=""utf-8""?><AXMLRequest xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" Function=""validaterepositorycredentials"" xmlns=""urn:AXML""><SchemaVersion>2.00</SchemaVersion><TrackingInfo><RequestSource>Platform SDK Sample Application</RequestSource><RequestorEmailAddress /><ExceptionEmailAddress /><RequestTimeStamp>2003-02-21T11:42:12.1043223-07:00</RequestTimeStamp><RequestID>ValidateRepositoryCredentials</RequestID></TrackingInfo><ASC></ASC><RepositoryCredentialParms><Repositories><Repository><RepositoryTitle>Alchemy Integrated Document_Data Repository</RepositoryTitle><SecurityMode>None</SecurityMode></Repository></Repositories></RepositoryCredentialParms></AXMLRequest>";
                    break;
                case auWebRequest.Getrepositoryschema:
                    XMLRequest =
                            @"<?xml version=""1.0"" encoding=""utf-8""?><AXMLRequest xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" Function=""getrepositoryschema"" xmlns=""urn:AXML""><SchemaVersion>2.00</SchemaVersion><TrackingInfo><RequestSource>Platform SDK Sample Application</RequestSource><RequestorEmailAddress /><ExceptionEmailAddress /><RequestTimeStamp>2003-02-21T11:42:12.1043223-07:00</RequestTimeStamp><RequestID>GetRepositorySchema</RequestID></TrackingInfo><ASC></ASC><SchemaParms><Repository><RepositoryTitle>Alchemy Integrated Document_Data Repository</RepositoryTitle><SecurityMode>None</SecurityMode></Repository></SchemaParms></AXMLRequest>";
                    break;
                case auWebRequest.Getrepositoryschemalong:
                    XMLRequest =
                        @"<?xml version=""1.0"" encoding=""utf-8""?><AXMLRequest xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" Function=""getrepositoryschemalong"" xmlns=""urn:AXML""><SchemaVersion>2.00</SchemaVersion><TrackingInfo><RequestSource>Platform SDK Sample Application</RequestSource><RequestorEmailAddress /><ExceptionEmailAddress /><RequestTimeStamp>2003-02-21T11:42:12.1043223-07:00</RequestTimeStamp><RequestID>GetRepositorySchemaLong</RequestID></TrackingInfo><ASC></ASC><SchemaParms><Repository><RepositoryTitle>Alchemy Integrated Document_Data Repository</RepositoryTitle><SecurityMode>None</SecurityMode></Repository></SchemaParms></AXMLRequest>";
                    break;
                case auWebRequest.Search:
                    XMLRequest =
             @"<?xml version=""1.0"" encoding=""utf-8""?><AXMLRequest xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" Function=""search"" xmlns=""urn:AXML""><SchemaVersion>2.00</SchemaVersion><TrackingInfo><RequestSource>Platform SDK Sample Application</RequestSource><RequestorEmailAddress /><ExceptionEmailAddress /><RequestTimeStamp>2003-02-21T11:42:12.1043223-07:00</RequestTimeStamp><RequestID>Search</RequestID></TrackingInfo><ASC></ASC><SearchParms><SearchGroup><Name /><Repositories><Repository><RepositoryTitle>Alchemy Integrated Document_Data Repository</RepositoryTitle><SecurityMode>None</SecurityMode></Repository></Repositories></SearchGroup><SearchOptions SearchType=""all"" AddlSearchType=""profile"" BooleanOperator=""and""><RankResults>false</RankResults><FuzzyPercent>0</FuzzyPercent><SortOptions><ProfileFieldName>Document Title</ProfileFieldName><SortOrder>descending</SortOrder></SortOptions></SearchOptions><FullText>LORROTEC</FullText></SearchParms></AXMLRequest>";
                    break;
                case auWebRequest.Getrepositoryitem:
                    XMLRequest =
          @"<?xml version=""1.0"" encoding=""utf-8""?><AXMLRequest xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" Function=""getrepositoryitem"" xmlns=""urn:AXML""><SchemaVersion>2.00</SchemaVersion><TrackingInfo><RequestSource>Platform SDK Sample Application</RequestSource><RequestorEmailAddress /><ExceptionEmailAddress /><RequestTimeStamp>2003-02-21T11:42:12.1043223-07:00</RequestTimeStamp><RequestID>GetRepositoryItem</RequestID></TrackingInfo><ASC></ASC><RepositoryItemParms><Repository><RepositoryTitle>Alchemy Integrated Document_Data Repository</RepositoryTitle><SecurityMode>None</SecurityMode></Repository><RepositoryItemID>3</RepositoryItemID></RepositoryItemParms></AXMLRequest>";
                    break;
                case auWebRequest.GetChildren:
                    XMLRequest =
          @"<?xml version=""1.0"" encoding=""utf-8""?><AXMLRequest xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" Function=""getchildren"" xmlns=""urn:AXML""><SchemaVersion>2.00</SchemaVersion><TrackingInfo><RequestSource>Platform SDK Sample Application</RequestSource><RequestorEmailAddress /><ExceptionEmailAddress /><RequestTimeStamp>2003-02-21T11:42:12.1043223-07:00</RequestTimeStamp><RequestID>GetChildren</RequestID></TrackingInfo><ASC></ASC><ChildrenParms><Repository><RepositoryTitle></RepositoryTitle><SecurityMode>None</SecurityMode></Repository><StartingIndex>1</StartingIndex><RepositoryItemID></RepositoryItemID></ChildrenParms></AXMLRequest>";
                    break;
                case auWebRequest.Extract:
                    XMLRequest =
@"<?xml version=""1.0"" encoding=""utf-8""?><AXMLRequest xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" Function=""extract"" xmlns=""urn:AXML""><SchemaVersion>2.00</SchemaVersion><TrackingInfo><RequestSource>Platform SDK Sample Application</RequestSource><RequestorEmailAddress /><ExceptionEmailAddress /><RequestTimeStamp>2003-02-21T11:42:12.1043223-07:00</RequestTimeStamp><RequestID>Extract</RequestID></TrackingInfo><ASC></ASC><ExtractParms><Repository><RepositoryTitle>Alchemy Integrated Document_Data Repository</RepositoryTitle><SecurityMode>None</SecurityMode></Repository><ExtractKey><RepositoryItemID>75</RepositoryItemID></ExtractKey><ApplyAnnotations>true</ApplyAnnotations></ExtractParms></AXMLRequest>";
                    break;
                case auWebRequest.AddItem:
                    XMLRequest = "<?xml version=\"1.0\" encoding=\"utf-8\"?><AXMLRequest xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" Function=\"add\" xmlns=\"urn:AXML\"><SchemaVersion>2.00</SchemaVersion><TrackingInfo><RequestSource>Platform SDK Sample Application</RequestSource><RequestorEmailAddress /><ExceptionEmailAddress /><RequestTimeStamp>2003-02-21T11:42:12.1043223-07:00</RequestTimeStamp><RequestID>Add</RequestID></TrackingInfo><ASC></ASC><AddParms><Repository><RepositoryTitle>Alchemy Integrated Document_Data Repository</RepositoryTitle><SecurityMode>None</SecurityMode></Repository><Documents><DocumentParms><Document><DocLocation><DocStream>VGhpcyBpcyBhIHRlc3QgZmlsZSB0aGF0IGlzIGFkZGVkIHRvIHRoZSByZXBvc2l0b3J5Lg==</DocStream></DocLocation></Document><FolderPath>HTML Files</FolderPath><FolderIDPath /><ProfileFields><ProfileField><Name>File Name</Name><Value>TestAddFile.txt</Value><FieldType>3</FieldType><IndexingMethod>All words and pure numbers</IndexingMethod><DataType>Text</DataType><Precision>0</Precision></ProfileField><ProfileField><Name>File Size</Name><Value>52</Value><FieldType>5</FieldType><IndexingMethod /><DataType>Integer Number</DataType><Precision>0</Precision></ProfileField><ProfileField><Name>Document Title</Name><Value>Web Service Added File2</Value><FieldType>2</FieldType><IndexingMethod>All words and pure numbers</IndexingMethod><DataType>Text</DataType><Precision>0</Precision></ProfileField><ProfileField><Name>Summary</Name><Value>This file was added by the SDK</Value><FieldType>0</FieldType><IndexingMethod>Default DataGrabber</IndexingMethod><DataType>Text</DataType><Precision>0</Precision></ProfileField></ProfileFields><ACL /></DocumentParms></Documents></AddParms></AXMLRequest>";
                    break;
                default:
                    XMLRequest = "";
                    break;
            }
            return XMLRequest;
        }

        /// <summary>
        /// Configures remoting at most while no application name is registered. Once
        /// RemotingConfiguration.ApplicationName is non-null, the method returns true without
        /// looking at the config file at all. A missing or empty path only fails when configuration
        /// is still needed.
        /// </summary>
        private bool SetRemotingConfigFile()
        {
            if (RemotingConfiguration.ApplicationName == null)
            {
                if (m_sConfigFile == "")
                {
                    // This and the next message report, in order, an empty config path and a path
                    // that does not exist on disk.
                    m_sError = "Error: Alchemy WebService configurationfile is niet gespecificeerd";
                    return false;
                }
                else if (!File.Exists(m_sConfigFile))
                {
                    m_sError = "Error: Alchemy WebService configurationfile niet aanwezig: " + m_sConfigFile;
                    return false;
                }

                // The false argument turns off the configuration's security checks. Loading the
                // file registers the remoting channels and types that the LORROTECPoolManager created
                // in ExecuteRequest relies on.
                RemotingConfiguration.Configure(m_sConfigFile, false);
            }
            return true;
        }

        /// <summary>
        /// Combines the category label and the exception message, for example "REMOTING
        /// CONFIGURATION: " followed by the message. The stack trace and any inner exception are
        /// not kept.
        /// </summary>
        private void SetException(string ExceptionType, Exception ex)
        {
            m_sError = ExceptionType + ": " + ex.Message;
        }


    }
}
