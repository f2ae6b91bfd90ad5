/*
 * Typed list of DisplayItem entries built on CollectionBase, where a plain string is wrapped as an
 * item whose display and value are the same text.
 */
using System;
using System.Collections;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// A collection of DisplayItem objects
	/// </summary>
	public class DisplayItemCollection : CollectionBase
	{
		public DisplayItemCollection()
		{
		}

		public DisplayItemCollection(System.Collections.IList list)
		{
			this.AddRange(list);
		}

		/// <summary>
		/// An instance of the collection
		/// </summary>
		public DisplayItem this[int index]
		{
			get { return ((DisplayItem)base.List[index]); }
			set { base.List[index] = value; }
		}

		public int Add(string item)
		{
			return base.List.Add(new DisplayItem(item));
		}

		public int Add(DisplayItem item)
		{
			return base.List.Add(item);
		}

		/// <summary>
		/// Copies strings and DisplayItem objects in order, skipping any other element without
		/// error, so the count added can be less than the input count.
		/// </summary>
		public void AddRange(System.Collections.IList list)
		{
			foreach (object o in list)
			{
				if (o is string)
				{
					this.Add((string)o);
				}
				else if (o is DisplayItem)
				{
					this.Add((DisplayItem)o);
				}
			}
		}

		/// <summary>
		/// DisplayItem does not override Equals, so Contains, IndexOf and Remove match the same
		/// instance, not an item with equal text.
		/// </summary>
		public bool Contains(DisplayItem item)
		{
			return base.List.Contains(item);
		}

		public int IndexOf(DisplayItem item)
		{
			return base.List.IndexOf(item);
		}

		public void Insert(int index, DisplayItem item)
		{
			base.List.Insert(index, item);
		}

		public void Remove(DisplayItem item)
		{
			base.List.Remove(item);
		}
	}
}
