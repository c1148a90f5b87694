/*
 * Stands in for System.Web.UI.WebControls.XmlDataSource where the registration form uses it (a
 * DataFile given as a physical path, GetXmlDocument, Save): Mono's Save maps the already-mapped
 * path a second time and fails. In the global namespace, so the page code's name finds it first.
 */
using System.Xml;

public class XmlDataSource
{
    XmlDocument document;

    public string DataFile { get; set; }

    /// <summary>The file's document, loaded once; later calls return the same (edited) document.</summary>
    public XmlDocument GetXmlDocument()
    {
        if (document == null)
        {
            document = new XmlDocument();
            document.Load(DataFile);
        }
        return document;
    }

    /// <summary>Writes the document back to the file.</summary>
    public void Save()
    {
        GetXmlDocument().Save(DataFile);
    }
}
