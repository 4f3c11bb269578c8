/*
 * Answers rectangle-overlap queries over an SPContainer's elements with a sweep-and-prune index
 * cached on the container. Search calls Index_Build only when Index_IsValid finds the cached index
 * stale. Index_Build stores the indexed element array, each element's drawing position and the
 * sorted X-axis pieces on the container. Search then binary-searches the pieces, collects
 * candidates from those crossing the query's X range, keeps true overlaps and orders them by
 * position.
 */
using System.Collections.Generic;
using System.Drawing;

namespace IxnoBex
{
    /// sweep-and-prune index of an SPContainer's elements : the X axis is cut at every element's left and right edge,
    /// each piece (classSweepAndPrune_ElementFind) lists the elements that cover it
    public static class classSweepAndPrune_Engine
    {
        /// elements of the container whose recSP overlaps rec, in drawing order (last = topmost)
        public static List<classSweepAndPrune_Element> Search(Rectangle rec, ref SPContainer SPContainer)
        {
            List<classSweepAndPrune_Element> lstRet = new List<classSweepAndPrune_Element>();
            // The index is rebuilt only when the element list changed in membership or order.
            if (!Index_IsValid(SPContainer))
                Index_Build(SPContainer);

            List<classSweepAndPrune_ElementFind> lstFind = SPContainer.lstSPFind;
            if (lstFind.Count == 0)
                return lstRet;

            // first piece that ends after the left edge of the search rectangle
            int intLow = 0;
            int intHigh = lstFind.Count - 1;
            // Pieces are sorted and contiguous, so this finds the lowest piece with intEnd >
            // rec.Left; when none qualifies intLow stops at the last piece, whose elements the
            // overlap test below rejects.
            while (intLow < intHigh)
            {
                int intMid = (intLow + intHigh) / 2;
                if (lstFind[intMid].intEnd > rec.Left)
                    intHigh = intMid;
                else
                    intLow = intMid + 1;
            }

            HashSet<classSweepAndPrune_Element> hshFound = new HashSet<classSweepAndPrune_Element>();
            // Example: with pieces [0,5), [5,10) and [10,20), a query from X 12 to 15 starts at
            // [10,20) and stops at the first piece starting at or after rec.Right.
            for (int intFind = intLow; intFind < lstFind.Count && lstFind[intFind].intStart < rec.Right; intFind++)
            {
                List<classSweepAndPrune_Element> lstPiece = lstFind[intFind].lstElements;
                for (int intEle = 0; intEle < lstPiece.Count; intEle++)
                {
                    classSweepAndPrune_Element cEle = lstPiece[intEle];
                    // An element sits in every piece between its edges, so the set keeps it from
                    // being collected once per piece.
                    if (hshFound.Contains(cEle))
                        continue;
                    Rectangle recEle = cEle.recSP;
                    // Strict comparisons: rectangles that only touch along an edge do not count as
                    // overlapping.
                    if (recEle.Left < rec.Right && recEle.Right > rec.Left && recEle.Top < rec.Bottom && recEle.Bottom > rec.Top)
                    {
                        hshFound.Add(cEle);
                        lstRet.Add(cEle);
                    }
                }
            }

            Dictionary<classSweepAndPrune_Element, int> dicOrder = SPContainer.dicSPOrder;
            // Sorting by the build-time list position returns results bottom to top.
            lstRet.Sort((cA, cB) => dicOrder[cA].CompareTo(dicOrder[cB]));
            return lstRet;
        }

        static bool Index_IsValid(SPContainer SPContainer)
        {
            classSweepAndPrune_Element[] arrIndexed = SPContainer.arrSPIndexed;
            List<classSweepAndPrune_Element> lstElements = SPContainer.lstElements;
            // Only membership and order are compared; a changed recSP on an element already in the
            // list does not trigger a rebuild.
            if (SPContainer.lstSPFind == null || arrIndexed == null || arrIndexed.Length != lstElements.Count)
                return false;
            for (int intEle = 0; intEle < arrIndexed.Length; intEle++)
                if (arrIndexed[intEle] != lstElements[intEle])
                    return false;
            return true;
        }

        static void Index_Build(SPContainer SPContainer)
        {
            classSweepAndPrune_Element[] arrElements = SPContainer.lstElements.ToArray();
            Dictionary<classSweepAndPrune_Element, int> dicOrder = new Dictionary<classSweepAndPrune_Element, int>();
            Rectangle[] arrRec = new Rectangle[arrElements.Length];
            List<int> lstEdges = new List<int>();
            for (int intEle = 0; intEle < arrElements.Length; intEle++)
            {
                dicOrder[arrElements[intEle]] = intEle; // an element listed twice is drawn at its last place
                arrRec[intEle] = arrElements[intEle].recSP;
                lstEdges.Add(arrRec[intEle].Left);
                lstEdges.Add(arrRec[intEle].Right);
            }
            lstEdges.Sort();

            List<classSweepAndPrune_ElementFind> lstFind = new List<classSweepAndPrune_ElementFind>();
            // Equal neighbouring edges are skipped, so every piece has positive width and the
            // pieces run without gaps from the smallest edge to the largest.
            for (int intEdge = 0; intEdge < lstEdges.Count - 1; intEdge++)
            {
                if (lstEdges[intEdge] == lstEdges[intEdge + 1])
                    continue;
                classSweepAndPrune_ElementFind cFind = new classSweepAndPrune_ElementFind();
                cFind.intStart = lstEdges[intEdge];
                cFind.intEnd = lstEdges[intEdge + 1];
                lstFind.Add(cFind);
            }

            for (int intEle = 0; intEle < arrElements.Length; intEle++)
            {
                Rectangle recEle = arrRec[intEle];
                // Zero- or negative-width elements are never indexed, so Search never returns
                // them; an element listed more than once is indexed only at its last occurrence.
                if (recEle.Width <= 0 || dicOrder[arrElements[intEle]] != intEle)
                    continue;
                // A piece starting at Left exists because Left and the larger Right are both
                // edges. Example: edges 0, 5, 10, 20 and an element from 0 to 10 put it in [0,5)
                // and [5,10).
                int intFind = lstFind.FindIndex(cFind => cFind.intStart == recEle.Left);
                for (; intFind >= 0 && intFind < lstFind.Count && lstFind[intFind].intEnd <= recEle.Right; intFind++)
                    lstFind[intFind].lstElements.Add(arrElements[intEle]);
            }

            SPContainer.arrSPIndexed = arrElements;
            SPContainer.dicSPOrder = dicOrder;
            SPContainer.lstSPFind = lstFind;
        }
    }
}
