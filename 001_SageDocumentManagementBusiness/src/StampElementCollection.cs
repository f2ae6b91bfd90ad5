/*
 * Provides a strongly typed list of StampElement items on top of CollectionBase, every member
 * passing straight to its protected List.
 */
namespace Sage.DocumentManagement.Business
{
    public class StampElementCollection : System.Collections.CollectionBase
    {
        public StampElementCollection()
        {
        }

        /// <summary>
        /// Returns the index at which the element was placed, which is the end of the list.
        /// </summary>
        public int Add(StampElement element)
        {
            return List.Add(element);
        }

        public bool Contains(StampElement element)
        {
            return List.Contains(element);
        }

        public int IndexOf(StampElement element)
        {
            return List.IndexOf(element);
        }

        public void Insert(int index, StampElement element)
        {
            List.Insert(index, element);
        }

        public void Remove(StampElement element)
        {
            List.Remove(element);
        }

        public void CopyTo(System.Array array, int index)
        {
            ((System.Collections.ICollection)List).CopyTo(array, index);
        }

        /// <summary>
        /// The getter casts the stored object back to StampElement. An index outside 0 to Count-1
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public StampElement this[int index]
        {
            get { return (StampElement)List[index]; }
            set { List[index] = value; }
        }
    }
}
