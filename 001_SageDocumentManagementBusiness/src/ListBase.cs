/*
 * Base types for configuration lists: ListBase holds items in an IList with a
 * ConfigurationMediator, and each subclass returns its own ListPersist from CreateListPersist to
 * load and save that list as XML. The ListPersist keeps a reference back to its list and takes the
 * mediator's ServiceManager when it is built.
 */
using System;
using System.Collections;
using System.Xml;
using Sage.DocumentManagement.Common;
using Sage.Xml;
using Sage.DocumentManagement.Interfaces;

namespace Sage.DocumentManagement.Business
{
	public abstract class ListPersist : IXmlDocumentPersist
	{
		private ListPersist(){}

		private ListBase _list;
		private ServiceManager _serviceManager;
		private ConfigurationMediator _configMediator;
		private bool _loadServiceTargets;

		public abstract void LoadFrom(XmlNode node);
		public abstract void SaveTo(System.Xml.XmlDocument doc);
		public abstract XmlElement GetFragment(XmlDocument doc);
		
		internal ListPersist(ListBase list, ConfigurationMediator configMediator)
		{
			_list = list;
			_configMediator = configMediator;
			// configMediator must not be null, since its ServiceManager is read at once.
			_serviceManager = configMediator.ServiceManager;
		}

		
		/// <summary>
		/// Gets or sets the associated list object
		/// </summary>
		public ListBase ListBase
		{
			get { return _list; }
			set { _list = value; }
		}


		protected ServiceManager ServiceManager
		{
			get
			{
				// Created on first use when the mediator gave none, then kept for later calls.
				if (_serviceManager == null)
				{
					_serviceManager = new ServiceManager();
				}

				return _serviceManager;
			}
		}


		protected ConfigurationMediator ConfigurationMediator
		{
			get { return _configMediator; }
		}

		public bool LoadServiceTargets
		{
			get { return this._loadServiceTargets; }
			set { this._loadServiceTargets = value; }
		}
	}

	
	
	public abstract class ListBase
	{
		private IList _innerList;
		private ConfigurationMediator _configMediator;
		
		public abstract ListPersist CreateListPersist();
		

		private ListBase(){}
		
		public ListBase(ConfigurationMediator configMediator)
		{
			_innerList = new ArrayList();
			this._configMediator = configMediator;

		}

		/// <summary>
		/// The given list is kept as is; if it is not an ArrayList, SortedInnerList throws.
		/// </summary>
		public ListBase(ConfigurationMediator configMediator, IList list)
		{
			_innerList = list;
			this._configMediator = configMediator;
		}
		
		
		public int Count
		{
			get { return this.InnerList.Count; }
		}

		
		
		/// <summary>
		/// Clears the inner list contents
		/// </summary>
		public void Clear()
		{
			this.InnerList.Clear();
		}


		public IList InnerList
		{
			get { return this._innerList; }
		}


		/// <summary>
		/// Return the inner list sorted
		/// </summary>
		public ArrayList SortedInnerList
		{
			get
			{
				// Sorts the inner list in place and returns that same list, so the stored order
				// changes for every later caller; items must be mutually comparable, as
				// DisplayItem is by Display.
				ArrayList list = this.InnerList as ArrayList;
				
				if (list != null)
				{
					list.Sort();
				}
				else
				{
					throw new DmBaseException("InnerList is not an ArrayList and cannot be sorted.");
				}

				return list;
			}
		}


		public IEnumerator GetEnumerator()
		{
			return this.InnerList.GetEnumerator();
		}


		protected ConfigurationMediator ConfigurationMediator
		{
			get { return this._configMediator; }
		}
	}
}
