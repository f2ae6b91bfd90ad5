using Sage.Messaging;

namespace Sage.DocumentManagement.Services
{
	/// <summary>
	/// TBD_Target classes provide stub capabilities for DataList expressions.
	/// Each call is traced together with its argument and response.
	/// </summary>
	public abstract class TBD_Target : IMessageTargetWithReturn
	{
		public string ReceiveMessage(string xmlTypeDescriptor, object argument)
		{
			System.Diagnostics.Trace.WriteLine("*TBD* TO BE DETERMINED TARGET CALLED... ");
			System.Diagnostics.Trace.WriteLine("*TBD*    xmlTypeDescriptor is " + xmlTypeDescriptor);
			if (null == argument)
			{
				System.Diagnostics.Trace.WriteLine("*TBD*    argument is null");
			}
			else
			{
				System.Diagnostics.Trace.WriteLine("*TBD*    argument is " + argument.ToString());
			}
			MessageResponse response = HandleMessage(xmlTypeDescriptor, argument);
			System.Diagnostics.Trace.WriteLine("*TBD*    response is " + response.Xml);
			return response.Xml;
		}

		protected abstract MessageResponse HandleMessage(string xmlTypeDescriptor, object argument);
	}

	/// <summary>
	/// responds with a constant data value of type string
	/// </summary>
	public class TBD_StringTarget : TBD_Target
	{
		protected override MessageResponse HandleMessage(string xmlTypeDescriptor, object argument)
		{
			SuccessResponse response = new SuccessResponse("TBD_StringTarget");
			response.ReturnParams.Add(new ReturnParam("TBD", string.Empty, "xsd:string"));

			return response;
		}

	}

	/// <summary>
	/// responds with a constant data value of type boolean  (false)
	/// </summary>
	public class TBD_BooleanTarget : TBD_Target
	{
		protected override MessageResponse HandleMessage(string xmlTypeDescriptor, object argument)
		{
			SuccessResponse response = new SuccessResponse("TBD_BooleanTarget");
			response.ReturnParams.Add(new ReturnParam("TBD", "false", "xsd:boolean"));

			return response;
		}
	}

	/// <summary>
	/// responds with a constant data value of type integer (10)
	/// </summary>
	public class TBD_IntegerTarget : TBD_Target
	{
		protected override MessageResponse HandleMessage(string xmlTypeDescriptor, object argument)
		{
			SuccessResponse response = new SuccessResponse("TBD_IntegerTarget");
			response.ReturnParams.Add(new ReturnParam("TBD", "10", "xsd:integer"));

			return response;
		}
	}

	/// <summary>
	/// responds with a constant data value of type List - returning three items as strings.
	/// </summary>
	public class TBD_ListTarget : TBD_Target
	{
		protected override MessageResponse HandleMessage(string xmlTypeDescriptor, object argument)
		{
			SuccessResponse response = new SuccessResponse("TBD_ListTarget");
			response.ReturnParams.Add(new ReturnParam("One", "First List Entry", "xsd:string"));
			response.ReturnParams.Add(new ReturnParam("Two", "Second List Entry", "xsd:string"));
			response.ReturnParams.Add(new ReturnParam("Three", "Third List Entry", "xsd:string"));
			response.ReturnParams.Add(new ReturnParam("Default", "One", "xsd:string"));

			return response;
		}
	}
}
