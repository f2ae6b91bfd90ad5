using System;
using System.Collections.Specialized;

namespace Sage.DocumentManagement.Common
{
	/// <summary>
	/// Exposes the protected Base methods of NameObjectCollectionBase as public virtual members;
	/// CypressRoles and DVIndexesCollection inherit them unchanged.
	/// </summary>
	public class DMNameObjectCollectionBase : NameObjectCollectionBase
	{
		public DMNameObjectCollectionBase()
		{
		}

		public virtual void Add( string name, Object value )
		{
			BaseAdd( name, value );
		}

		public virtual void Remove( string name )
		{
			BaseRemove( name );
		}

		public virtual void Remove( int index )
		{
			BaseRemoveAt( index );
		}

		public virtual Object[] Values
		{
			get { return BaseGetAllValues(); }
		}

		public virtual void Clear()
		{
			BaseClear();
		}

		public virtual void Set( string name, Object value )
		{
			BaseSet( name, value );
		}

		public virtual Object this[ string name ]
		{
			get { return BaseGet( name ); }
			set { this.Set( name, value ); }
		}

		public virtual Object this[ int index ]
		{
			get { return BaseGet( index ); }
		}

		/// <summary>
		/// BaseGet returns null both for a missing name and for a name stored with a null value, so
		/// both cases report false.
		/// </summary>
		public bool Contains( string name )
		{
			if ( BaseGet( name ) == null )
				return false;
			else
				return true;
		}
	}
}
