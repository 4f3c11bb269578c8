using AlphaTrees;

namespace BinTree
{
    /// <summary>
    /// binary search tree of objects keyed by string
    /// </summary>
    public class classBinTree
    {
        private cAlphaTree cTree = new cAlphaTree();

        public void Insert(ref object obj, string key)
        {
            cTree.Insert(ref obj, key);
        }

        /// <summary>
        /// the object stored under key, null if absent
        /// </summary>
        public object Search(string key)
        {
            return cTree.Search(key);
        }
    }
}
