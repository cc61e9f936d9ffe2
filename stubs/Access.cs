// Stand-in for the maker's loyalty library (Mercator.CRIS.Library, .Library.User, Mercator.CRIS.Common), which can't be had here:
// users of the web service, system parameters and SOAP faults.
namespace Mercator.CRIS.Library.User
{
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// What a user of the web service may do.
    /// </summary>
    public class WSAccessValidation
    {
        /// <summary>S when the name and password match a user, else F.</summary>
        public string LoginStatus { get; private set; }

        /// <summary>Y when the user may call the method, else N.</summary>
        public string MethodAccess { get; private set; }

        /// <summary>Y when the user's calls are logged, else N.</summary>
        public string LogEnabled { get; private set; }

        /// <summary>
        /// Checks a user's name and password and access to a method.
        /// </summary>
        /// <param name="authenticationName">User name.</param>
        /// <param name="password">Password.</param>
        /// <param name="methodCode">Method code (IRUAUTH, IRUCONFRM).</param>
        /// <param name="source">The source.</param>
        /// <returns>What the user may do.</returns>
        public static WSAccessValidation GetWSAccessValidation(string authenticationName, string password, string methodCode, string source)
        {
            XElement user = LoyaltyDatabase.Seed.Elements("user").FirstOrDefault(u => (string)u.Attribute("name") == authenticationName && (string)u.Attribute("password") == password);
            return new WSAccessValidation
            {
                LoginStatus = user == null ? "F" : "S",
                MethodAccess = user != null && ((string)user.Attribute("methods")).Split(' ').Contains(methodCode) ? "Y" : "N",
                LogEnabled = user == null ? "N" : (string)user.Attribute("logging"),
            };
        }
    }
}

namespace Mercator.CRIS.Library
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A system parameter.
    /// </summary>
    public class SystemParameter
    {
        /// <summary>Value.</summary>
        public string VALUE { get; set; }

        /// <summary>Description.</summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// A list of system parameters.
    /// </summary>
    public class SystemParameters : List<SystemParameter>
    {
        /// <summary>
        /// Gets the parameters of a module and name.
        /// </summary>
        /// <param name="module">Module.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="isChild">Whether the list belongs to another object.</param>
        /// <param name="authenticationName">The user.</param>
        /// <returns>The parameters.</returns>
        public static SystemParameters GetSystemParameters(string module, string name, bool isChild, string authenticationName)
        {
            SystemParameters parameters = new SystemParameters();
            parameters.AddRange(LoyaltyDatabase.Seed.Elements("parameter")
                .Where(p => (string)p.Attribute("module") == module && (string)p.Attribute("name") == name)
                .Select(p => new SystemParameter { VALUE = (string)p.Attribute("value"), Description = (string)p.Attribute("description") }));
            return parameters;
        }
    }
}

namespace Mercator.CRIS.Common
{
    using System.Web.Services.Protocols;
    using System.Xml;

    /// <summary>
    /// Makes SOAP faults.
    /// </summary>
    public static class WebServiceExceptionHelper
    {
        /// <summary>
        /// Makes a SOAP fault that carries an error reference in its detail.
        /// </summary>
        /// <param name="methodName">Method where the error was met.</param>
        /// <param name="nameSpace">Namespace of the detail's content.</param>
        /// <param name="message">Fault message.</param>
        /// <param name="errorReference">Error reference.</param>
        /// <param name="actor">Fault actor.</param>
        /// <param name="faultCode">Fault code.</param>
        /// <returns>The fault.</returns>
        public static SoapException RaiseSoapException(string methodName, string nameSpace, string message, string errorReference, string actor, XmlQualifiedName faultCode)
        {
            XmlDocument document = new XmlDocument();
            XmlNode detail = document.CreateElement(SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
            detail.AppendChild(document.CreateElement("ErrorReference", nameSpace)).InnerText = errorReference;
            return new SoapException(message, faultCode, actor, detail);
        }
    }
}
