/*
 * Runs XML text through a chain of XSLT stylesheets. XmlPipe parses the source once, applies each
 * stylesheet in order, and reparses each intermediate result as the next input, so only the last
 * stylesheet writes to the sink. The two Apply methods wrap a single stylesheet, capture its
 * output in a string and pass it through XmlUtils.StripXmlnsAttrs. Schema file paths are built
 * from AssemblyPath.
 */
using System.IO;
using Engine.Misc;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace Engine.Command
{
	public class Reformatter
	{
		public string AssemblyPath
		{
			get { return m_AssemblyPath; }
			set { m_AssemblyPath = value; }
		}

		public string ApplyXsltToFile (string xslt, string inputFile)
		{
			StringWriter sw = new StringWriter();
			XmlPipe(new StreamReader(inputFile), new string [] { xslt }, sw);
			return XmlUtils.StripXmlnsAttrs(sw.ToString());
		}
		public string ApplyXsltToString (string xslt, string inputString)
		{
			StringWriter sw = new StringWriter();
			XmlPipe(new StringReader(inputString), new string [] { xslt }, sw);
			return XmlUtils.StripXmlnsAttrs(sw.ToString());
		}

		string m_AssemblyPath = "";
		public void XmlPipe(TextReader source, string[] transforms, TextWriter sink)
		{
			// The two true arguments enable the XSLT document() function and embedded script
			// blocks.
			XsltSettings settings = new XsltSettings(true,true);  // hmm, document function allowed...
			XslCompiledTransform xslt = new XslCompiledTransform(true);
			XmlExtensions userXmlFns = new XmlExtensions();
			XsltArgumentList args = new XsltArgumentList();
			// Stylesheets that bind the urn:EngineXmlUtils namespace can call StripXmlnsAttrs.
			args.AddExtensionObject("urn:EngineXmlUtils", userXmlFns);

			XmlReaderSettings xrs = new XmlReaderSettings();
			// Set up the schemas...
			xrs.Schemas.Add("http://schemas.selnozo.com/worksheet30", m_AssemblyPath + "\\schema\\Worksheet30.xsd");
			xrs.Schemas.Add("http://schemas.selnozo.com/math30", m_AssemblyPath + "\\schema\\math30.xsd");
			xrs.Schemas.Add("http://schemas.selnozo.com/units10", m_AssemblyPath + "\\schema\\units10.xsd");
			xrs.Schemas.Add("http://schemas.selnozo.com/provenance10", m_AssemblyPath + "\\schema\\provenance10.xsd");
			xrs.Schemas.Add("http://schemas.selnozo.com/point-release-data", m_AssemblyPath + "\\schema\\PointReleaseData.xsd");
			// Schemas are registered, but validation is switched off.
			xrs.ValidationType = ValidationType.None;
			XPathDocument doc = new XPathDocument(XmlReader.Create(source, xrs));
			XmlTextWriter textWriter = null;
			StringWriter tmpOut = new StringWriter();
			XmlUrlResolver resolver = new XmlUrlResolver();
			// With an empty transforms array the loop never runs, and nothing is written to the
			// sink.
			int last_xslt_index = transforms.Length - 1;
			for (int i = 0; i < transforms.Length; i++)
			{
				if (i != last_xslt_index)
				{
					textWriter = new XmlTextWriter(tmpOut);
				}
				else
				{
					textWriter = new XmlTextWriter(sink);
				}
				// Make an XmlReader out of the xml file... non-validating...
				XmlReader xr = XmlReader.Create(transforms[i]);
				xslt.Load(xr, settings, resolver);
				xslt.Transform(doc, args, textWriter);
				if (i != last_xslt_index)
				{
					doc = new XPathDocument(XmlReader.Create(new StringReader(tmpOut.ToString()), xrs));
					// A new writer is needed so the next intermediate result does not get appended
					// to the previous one.
					tmpOut = new StringWriter();
				}
				textWriter.Close();
			}
		}

		public class XmlExtensions
		{
			public string StripXmlnsAttrs(string s) { return XmlUtils.StripXmlnsAttrs(s); }
		}
	}
}
