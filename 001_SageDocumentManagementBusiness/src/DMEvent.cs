/*
 * One entry of the DM server's event log (DMLog): the event type, the DM operator, the accounting
 * user and the time, with a field per index value. Serialize gives the XML DMLog appends to
 * DMEventLog/Events:
 *   <Event Type="DocDeleted" Operator="jane" User="JANE" Time="2024-03-01T10:15:00">
 *     <Field Name="TS_AP_Vendor" Value="1000"/></Event>
 */
using System;
using System.Collections;
using System.Xml;

namespace Sage.DocumentManagement.Business
{
	public class DMEvent
	{
		public DMEvent(string eventType, string dmOperator, string tsUserName)
		{
			_eventType = eventType;
			_operator = dmOperator;
			_userName = tsUserName;
			_time = DateTime.Now;
		}

		/// <summary>
		/// The DMEventField objects of the event.
		/// </summary>
		public ArrayList Fields
		{
			get { return _fields; }
		}

		public string Serialize()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement eventElement = doc.CreateElement("Event");
			eventElement.SetAttribute("Type", _eventType);
			eventElement.SetAttribute("Operator", _operator);
			eventElement.SetAttribute("User", _userName);
			eventElement.SetAttribute("Time", XmlConvert.ToString(_time, "yyyy-MM-ddTHH:mm:ss"));
			foreach (DMEventField field in _fields)
			{
				XmlElement fieldElement = doc.CreateElement("Field");
				fieldElement.SetAttribute("Name", field.Name);
				fieldElement.SetAttribute("Value", field.Value);
				eventElement.AppendChild(fieldElement);
			}
			doc.AppendChild(eventElement);
			return eventElement.OuterXml;
		}

		private readonly string _eventType;
		private readonly string _operator;
		private readonly string _userName;
		private readonly DateTime _time;
		private readonly ArrayList _fields = new ArrayList();
	}
}
