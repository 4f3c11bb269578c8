/*
 * An unbalanced binary search tree that maps string keys to objects in ordinal (case-sensitive,
 * culture-free) order. Insert walks down from the root to an empty child, and ignores a key that
 * is already present, so the first object stays. Search follows the same path, and
 * TraverseTree_InOrder returns the nodes in ascending key order, using an explicit stack. Keys
 * that are inserted already sorted form a single chain, so the depth equals the count.
 */
using System.Collections.Generic;

namespace AlphaTrees
{
    /// <summary>
    /// binary search tree of objects keyed by string (ordinal order). A key already in the tree keeps its first object.
    /// </summary>
    public class cAlphaTree
    {
        public class cNode
        {
            public string key = "";
            public object data = null;
            public cNode left = null;
            public cNode right = null;
        }

        private cNode cRoot = null;

        /// <summary>
        /// Only the reference held in data is stored. The new node is built before the walk and is
        /// dropped when the key already exists.
        /// </summary>
        public void Insert(ref object data, string key)
        {
            cNode cNew = new cNode();
            cNew.key = key;
            cNew.data = data;
            if (cRoot == null)
            {
                cRoot = cNew;
                return;
            }
            cNode cHere = cRoot;
            while (true)
            {
                // Ordinal comparison compares character codes, so "Apple" sorts before "apple"
                // ('A' is 65 and 'a' is 97) and goes to the left of it.
                int intCompare = string.CompareOrdinal(key, cHere.key);
                if (intCompare == 0) return;
                if (intCompare < 0)
                {
                    if (cHere.left == null) { cHere.left = cNew; return; }
                    cHere = cHere.left;
                }
                else
                {
                    if (cHere.right == null) { cHere.right = cNew; return; }
                    cHere = cHere.right;
                }
            }
        }

        /// <summary>
        /// the object stored under key, null if absent
        /// </summary>
        public object Search(string key)
        {
            cNode cHere = cRoot;
            while (cHere != null)
            {
                int intCompare = string.CompareOrdinal(key, cHere.key);
                if (intCompare == 0) return cHere.data;
                cHere = intCompare < 0 ? cHere.left : cHere.right;
            }
            return null;
        }

        /// <summary>
        /// all nodes in ascending key order
        /// </summary>
        public List<cNode> TraverseTree_InOrder()
        {
            List<cNode> lstRetVal = new List<cNode>();
            Stack<cNode> stkNodes = new Stack<cNode>();
            cNode cHere = cRoot;
            // For a root "m" with children "c" and "t": m and c are pushed, c is popped and added,
            // then m, then t is pushed and popped, which gives c, m, t. An empty tree returns an
            // empty list.
            while (cHere != null || stkNodes.Count > 0)
            {
                while (cHere != null)
                {
                    stkNodes.Push(cHere);
                    cHere = cHere.left;
                }
                cHere = stkNodes.Pop();
                lstRetVal.Add(cHere);
                cHere = cHere.right;
            }
            return lstRetVal;
        }
    }
}
