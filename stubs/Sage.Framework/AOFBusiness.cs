// Stand-in for the suite framework's Sage.Business.AOF named-file resolution: a ResolverAgent holds
// TableSetResolvers (which data file of a table set to use) and resolves them on Activate. The
// stand-in's data folder keeps one table set per code (see DataCRE.cs), so there is nothing to choose
// and no dialog: a resolver keeps the file name it was given, none meaning the standard table set.
using System;
using System.Collections.Generic;
using Sage.AOF;

namespace Sage.Business.AOF
{
	public class ResolverAgent
	{
		private string _instanceName = "";
		private List<TableSetResolver> _resolvers = new List<TableSetResolver>();

		public string InstanceName
		{
			get { return _instanceName; }
			set { _instanceName = value; }
		}

		public List<TableSetResolver> Resolvers
		{
			get { return _resolvers; }
		}

		/// <summary>Resolves each resolver's table set.</summary>
		public void Activate(WorkingSet workingSet)
		{
			foreach (TableSetResolver resolver in _resolvers)
			{
				if (resolver.FileName == null)
					resolver.FileName = "";
			}
		}
	}

	/// <summary>Which data file holds the table set of Code (tables described by Dictionary).</summary>
	public class TableSetResolver
	{
		private string _code = "";
		private string _dictionary = "";
		private bool _creatable;
		private bool _optional;
		private string _fileName = "";

		public string Code
		{
			get { return _code; }
			set { _code = value; }
		}

		public string Dictionary
		{
			get { return _dictionary; }
			set { _dictionary = value; }
		}

		public bool Creatable
		{
			get { return _creatable; }
			set { _creatable = value; }
		}

		public bool Optional
		{
			get { return _optional; }
			set { _optional = value; }
		}

		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}
	}

	/// <summary>The user cancelled choosing a data file.</summary>
	public class ResolveCancelException : Exception
	{
		public ResolveCancelException(string message)
			: base(message)
		{
		}
	}

	/// <summary>A required table set's data file is not available.</summary>
	public class TableSetNotAvailableException : Exception
	{
		public TableSetNotAvailableException(string message)
			: base(message)
		{
		}
	}
}
