/*
 * Declares two non-COM interfaces for XML persistence. One resets an object and reads or writes it
 * through XmlReader and XmlWriter, returning success flags; the other receives an object on
 * creation.
 */
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using mshtml;
using DalleLor;
using DalleLor.Converters;
using System.Xml.Serialization;
using Newtonsoft.Json;
using fastJSON;

/// <summary>
/// File XML-2020
/// </summary>
[ComVisible(false)]
public interface IZalsalinXML
{
	void Azzera();

	bool XMLRead(XmlReader reader);
	bool XMLWrite(XmlWriter writer);
}

/// <summary>
/// File XML-2020
/// </summary>
[ComVisible(false)]
public interface IZalsalinXMLCreate
{
	void XMLOnCreate(object x);

}
