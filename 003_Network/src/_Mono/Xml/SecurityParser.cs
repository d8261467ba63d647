using System.Security;

namespace _Mono.Xml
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
