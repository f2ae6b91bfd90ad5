using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

using Sage.DocumentManagement.Common;
using Sage.Xml;
using Sage.Messaging;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Portion of the document type lookup and merge that uses
	/// either NTSoftwareApp or TSMessaging.
	/// </summary>
	public class DocumentTypeDataReader
	{
		private DocumentTypeDataReader()
		{
		}


		public DocumentTypeDataReader(DocumentType docType, ServiceManager sm)
		{
			_docType = docType;
			_serviceManager = sm;

			// Clear and reset the state.
			_serviceManager.ServiceState.Clear(ServiceStateScope.Local);

		}

        #region Methods


		public bool GetDisplayConditions()
		{
			bool displayed = GetDisplayConditionsSpecification();
			return displayed;  // allow the display conditions to be evaluated.
		}

        #endregion

		#region Methods - Specification

		private bool GetDisplayConditionsSpecification()
		{
			bool displayed = false;

			InitStateForSpecification("Document/DisplayConditions");

			// Display Conditions
			if (_serviceManager.HasServiceId)
			{
				displayed = _serviceManager.GetBooleanResponse();
			}

			return displayed;
		}

		#endregion

		#region Utilities - Specification

		private void InitStateForSpecification(string xpath)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(_docType.DocTypeXml);
			XmlNode node = doc.SelectSingleNode(xpath);

			if (node != null)
			{
				_serviceManager.ServiceState["ContextXml"] = node.OuterXml;
			}
			else
			{
				_serviceManager.ServiceState.RemoveValue("ContextXml", ServiceStateScope.Local);
			}
		}

		#endregion

		#region Fields
		private DocumentType _docType;
		private ServiceManager _serviceManager;
		#endregion
	}

    #region ServiceManager Class

    /// <summary>
    /// ServiceManager:  Easily request category data from the IQR or File Manager server.
    /// </summary>
    public class ServiceManager : IDisposable
    {
        // Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public ServiceManager()
        {
            InitializeMessageBoard();
        }

        /// <summary>
        /// Optionally creates a message board
        /// </summary>
        /// <param name="initMessageBoard">Whether a MessageBoard should be
        /// created.  When false a message board is not created.</param>
        public ServiceManager(bool initMessageBoard)
        {
            if (initMessageBoard)
            {
                InitializeMessageBoard();
            }
        }

        #region Implement IDiposable

        public void Dispose()
        {
            _serviceState.Dispose();
        }

        #endregion

        // Properties

        /// <summary>
        /// Read-only reference to the ServiceState that is used to pass context to
        /// message target objects.  Use the ServiceState member to store state
        /// that is needed between client and service calls.  The state is also sent along
        /// with the request message to the File Manager(Server)/Server application.
        /// </summary>
        public ServiceState ServiceState
        {
            get
            {
                return _serviceState;
            }
        }

        /// <summary>
        /// Returns whether the current state has a service id.
        /// </summary>
        public bool HasServiceId
        {
            get
            {
                return (this.GetServiceId() != null);
            }
        }

        // Methods: Client hides the message board from an application using the service messages.

        private void InitializeMessageBoard()
        {
            _mb = ClientLocator.CreateExtendedServiceMessageBoard();
        }

        // Private Methods

        private string GetServiceId()
        {
            string serviceId = null;

            string xml = _serviceState["ContextXml"] as string;

            if (xml != null)
            {
                XPathDocument xObject = new XPathDocument(new StringReader(xml));
                XPathNavigator navigator = xObject.CreateNavigator();

                XPathNodeIterator iterator = navigator.Select("//*/@" + ServiceIdStr);

                if (iterator.MoveNext())
                {
                    serviceId = iterator.Current.Value;
                }
            }

            return serviceId;
        }

        // Methods - Get Responses

        // Booleans

        /// <summary>
        /// Utilizes a message board to obtain the boolean result.
        /// </summary>
        /// <returns>boolean value</returns>
        public bool GetBooleanResponse()
        {
            bool val = false;

            // Send message to obtain value.
            SendServiceMessage();

            // Parse out the value
            object o = this.ReturnValue;
            if (o != null)
            {
                val = (bool)o;
            }

            return val;
        }

        // Strings

        /// <summary>
        /// Utilizes a message board to obtain the string result.
        /// </summary>
        /// <returns>string value</returns>
        public string GetStringResponse()
        {
            string s = string.Empty;

            // Send message to obtain value.
            SendServiceMessage();

            // Parse out the value
            object o = this.ReturnValue;
            if (o != null)
            {
                s = (string)o;
            }

            return s;
        }

        // Integers

        /// <summary>
        /// Utilizes a message board to obtain the integer result.
        /// </summary>
        /// <returns>integer value</returns>
        public int GetIntegerResponse()
        {
            int i = 0;

            // Send message to obtain value.
            SendServiceMessage();

            // Parse out the value
            object o = this.ReturnValue;
            if (o != null)
            {
                i = (int)o;
            }

            return i;
        }

        // Objects

        /// <summary>
        /// Utilizes a message board to obtain the object result.
        /// </summary>
        /// <returns>an object</returns>
        public object GetObjectResponse()
        {
            SendServiceMessage();
            return this.ReturnValue;
        }

        // Return Value

        /// <summary>
        /// Return the ReturnValue from the application.
        /// This value must be stored where the targeted message board
        /// can retrieve the value and return the state to the message sender.
        /// </summary>
        private object ReturnValue
        {
            get
            {
                return _serviceState["ReturnValue"];
            }
        }

        /// <summary>
        /// Sends an event message (no response is necessary)
        /// </summary>
        public void SendServiceEvent(string msgId)
        {
            if (_mb != null)
            {
                MessageTypeDescriptor mtd = new MessageTypeDescriptor(msgId);

                string msgResponse = _mb.SendMessage(mtd.Xml, _serviceState);
                MessageResponseCollection msgCol = new MessageResponseCollection(msgResponse);
                msgCol.ThrowExceptionIfErrorExists();
            }
        }

        private void SendServiceMessage()
        {
            if (_mb != null)
            {
                string msgId = GetServiceId();

                MessageTypeDescriptor mtd = new MessageTypeDescriptor(msgId);

                // the previous request's answer, in whichever scope its target left it, is not this one's
                _serviceState.RemoveValue("ReturnValue", ServiceStateScope.Local);
                _serviceState.RemoveValue("ReturnValue", ServiceStateScope.Global);
                string msgResponse = _mb.SendMessage(mtd.Xml, _serviceState);
                MessageResponseCollection msgCol = new MessageResponseCollection(msgResponse);
                msgCol.ThrowExceptionIfErrorExists();
            }
        }

        //      Fields
        private const string ServiceIdStr = "ServiceID";

        private IMessageBoard _mb = null;			// key object
        private readonly ServiceState _serviceState = new ServiceState();
    }
    #endregion
}
