using System;
using System.Xml;

namespace Shared
{
    /// <summary>Values kept in an XML settings file as &lt;Settings&gt;&lt;SECTION&gt;&lt;KEY&gt;value&lt;/KEY&gt;&lt;/SECTION&gt;&lt;/Settings&gt;.</summary>
    public static class Manager
    {
        /// <summary>1 with the value; 0 when the file, section or key is missing (value left empty); -1 on error.</summary>
        public static int ReadData(string sSection, string sKey, ref string rsValue, string sFile, ref string rsErr)
        {
            try
            {
                rsValue = string.Empty;
                if (!System.IO.File.Exists(sFile)) return 0;
                XmlDocument oDoc = new XmlDocument();
                oDoc.Load(sFile);
                XmlNode oNode = oDoc.DocumentElement.SelectSingleNode(sSection + "/" + sKey);
                if (oNode == null) return 0;
                rsValue = oNode.InnerText;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>Writes the value, creating the file, section and key as needed; 1 or -1.</summary>
        public static int WriteData(string sSection, string sKey, string sValue, string sFile, ref string rsErr)
        {
            try
            {
                XmlDocument oDoc = new XmlDocument();
                if (System.IO.File.Exists(sFile)) oDoc.Load(sFile);
                else oDoc.AppendChild(oDoc.CreateElement("Settings"));
                XmlNode oSection = oDoc.DocumentElement.SelectSingleNode(sSection) ?? oDoc.DocumentElement.AppendChild(oDoc.CreateElement(sSection));
                XmlNode oKey = oSection.SelectSingleNode(sKey) ?? oSection.AppendChild(oDoc.CreateElement(sKey));
                oKey.InnerText = sValue ?? string.Empty;
                oDoc.Save(sFile);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }
    }
}
