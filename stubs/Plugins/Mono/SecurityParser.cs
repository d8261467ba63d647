// Stand-in for Mono.Xml.SecurityParser, the XML reader of the Mono class library that Unity's runtime
// exposes; under .NET Framework and Mono it is not public, so this one hands on to SecurityElement.
using System.Security;

namespace Mono.Xml
{
    /// <summary>
    /// Reads an XML text into a SecurityElement tree (the AI state tables are read this way).
    /// </summary>
    public class SecurityParser
    {
        SecurityElement m_Root;

        public void LoadXml(string xml)
        {
            m_Root = SecurityElement.FromString(xml);
        }

        public SecurityElement ToXml()
        {
            return m_Root;
        }
    }
}
