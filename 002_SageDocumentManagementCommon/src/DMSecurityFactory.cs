using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using Sage.Activation;

namespace Sage.DocumentManagement.Common
{
    /// <summary>
    /// Class to create the object used to perform DocuVault security checks.
    /// </summary>
    public class DMSecurityFactory
    {
        private const string SecurityObjectName = "CustomSecurityCheck";

        /// <summary>
        /// Constructor
        /// </summary>
        public DMSecurityFactory() 
        {
        }

        /// <summary>
        /// Creates the object that performs the security check.
        /// </summary>
        public IDMSecurity CreateSecurityObject(string xml)
        {
            IDMSecurity idms = null;

            if(xml != null && xml != string.Empty)
            {
                idms = CreateLateBoundSecurityObject(xml);
            }
           
            if(idms == null)
            {
                string msg = "Could not create the security component.";
                throw new Exception(msg);
            }
            return idms;
        }

        /// <summary>
        /// Method to attempt to instantiate the security object during run-time, using our 
        /// type locator and type factory classes.  Returns null to allow the instantiator
        /// to provide a specific exception message otherwise; load failures keep their cause.
        /// </summary>
        private IDMSecurity CreateLateBoundSecurityObject(string xml)
        {
            IDMSecurity idms = null;

            try
            {
                if(xml != null && xml != string.Empty)
                {
                    //load configuration file into type reader
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.XmlResolver = null;
                    XPathDocument doc = new XPathDocument(XmlReader.Create(new StringReader(xml), settings));
                    TypeReader reader = new TypeReader(doc.CreateNavigator());
                
                    //see if type is located
                    if(reader.IsValidTypeLookup(SecurityObjectName))
                    {
                        //instantiate object
                        TypeFactory typeFactory = new TypeFactory(reader);
                        idms = typeFactory.GetLocalObject(SecurityObjectName) as IDMSecurity;
                    }
                }
            }
            catch(Exception ex)
            {
                throw new Exception("Could not create the security component.", ex);
            }

            return idms;
        }

    }
}
