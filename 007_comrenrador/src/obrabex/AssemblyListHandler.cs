/*
 * Reads a configuration section that lists assemblies and returns the value of each child's file
 * attribute as a string array, in document order.
 */
using System.Collections;
using System.Configuration;
using System.Xml;

namespace com.renrador.obrabex
{
    /// <summary>
    /// Used to retrieve the list of assemblies to load on startup/
    /// </summary>
    public class AssemblyListHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            ArrayList assemblyList = new ArrayList();

            XmlElement root = (XmlElement)section; 

            foreach (XmlNode currNode in root.ChildNodes)
            {
                // Only whitespace is skipped. Any other node, including an XML comment, must be an
                // assembly element, or the whole section is rejected.
                if (currNode.NodeType != XmlNodeType.Whitespace)
                {
                    if (currNode.Name != "assembly")
                        throw new ConfigurationErrorsException("< " + currNode.Name + " > " + Messages.getMessage("ASSEMBLYLISTHANDLER_1"));
                    XmlAttribute fileAttribute = currNode.Attributes["file"];
                    assemblyList.Add(fileAttribute.Value);
                }
            }

            return assemblyList.ToArray(typeof(string));
        }
    }
}
