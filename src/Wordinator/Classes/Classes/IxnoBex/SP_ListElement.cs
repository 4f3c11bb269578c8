/*
 * Holds the child elements of one classSweepAndPrune_Element and keeps each child's Parent link in
 * step with membership. Adding or inserting skips duplicates and copies the owner's Visible to the
 * child, which cascades through the child's descendants; removing clears Parent. None of these
 * methods touch the container's lstElements draw list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxnoBex
{
    public class SP_ListElement
    {
        classSweepAndPrune_Element Parent = null;
        public List<classSweepAndPrune_Element> lst = new List<classSweepAndPrune_Element>();

        public SP_ListElement(ref classSweepAndPrune_Element Parent)
        {
            this.Parent = Parent;
        }
        public void Add( ref classSweepAndPrune_Element cEle)
        {
            if (!lst.Contains(cEle))
            {
                lst.Add(cEle);
                cEle.Parent = Parent;
                cEle.Visible = Parent.Visible;
            }
        }
        /// <summary>
        /// Clears Parent even when cEle was not in the list.
        /// </summary>
        public void Remove(ref classSweepAndPrune_Element cEle)
        {
            lst.Remove(cEle);
            cEle.Parent = null;
        }
        /// <summary>
        /// Out-of-range indices are ignored.
        /// </summary>
        public void RemoveAt(int  index)
        {
            if ( index >= 0 && index < lst.Count)
            {
                lst[index].Parent = null;
                lst.RemoveAt(index);
            }
        }
        /// <summary>
        /// Ignored when index falls outside 0..Count or cEle is already present; an index equal to
        /// Count appends.
        /// </summary>
        public void Insert(int index, ref classSweepAndPrune_Element cEle)
        {
            if ( index >= 0 && index <= lst.Count && !lst.Contains(cEle))
            {
                lst.Insert(index, cEle);
                cEle.Parent = Parent;
                cEle.Visible = Parent.Visible;
            }
        }
        public bool Contains(ref classSweepAndPrune_Element cEle)
        {
            return lst.Contains(cEle);
        }
        public int Count
        {
            get
            {
                return lst.Count;
            }
        }

    }
}
