using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Wordinator;
using static Wordinator.pictureboxEditor_UI;

namespace ObdeRen
{
    public class classSweepAndPrune
    {
        #region Function - List Methods
        public void Add(ref classElement cEle)
        {
            cEle.cSP = this;
            if (!lstElements.Contains(cEle))
            {
                lstElements.Add(cEle);
                Reset();
            }
        }
        public void Sub(ref classElement cEle)
        {
            if (lstElements.Contains(cEle))
            {
                lstElements.Remove(cEle);
                Reset();
            }
        }
        public void Sub(Rectangle recArea)
        {
            var lst = Search(recArea);
            while (lst.Count > 0)
            {
                var Ele = lst[0];
                lst.RemoveAt(0);
                lstElements.Remove(Ele);
            }
        }

        public classElement Search(Point pt)
        {
            classElement[] lstArray = new classElement[lstElements.Count];
            lstElements.CopyTo(lstArray);

            var lstH = Search_H(pt);
            if (lstH != null && (lstH.Count > 0))
            {
                var lstV = Search_V(pt);
                if (lstV != null && (lstV.Count > 0))
                {
                    List<classElement> lstSmall = null;
                    List<classElement> lstLarge = null;
                    if (lstV.Count == lstH.Count)
                    {
                        lstSmall = lstV;
                        lstLarge = lstH;
                    }
                    else
                    {
                        lstSmall = lstV.Count < lstH.Count ? lstV : lstH;
                        lstLarge = lstV.Count > lstH.Count ? lstV : lstH;
                    }

                    for (int intI = 0; intI < lstSmall.Count; ++intI)
                    {
                        if (lstLarge.Contains(lstSmall[intI]))
                        {
                            lstElements = lstArray.ToList();
                            return lstSmall[intI];
                        }
                    }
                }
            }
            lstElements = lstArray.ToList();
            return null;
        }
        // elements within this rectangle
        public List<classElement> Search(Rectangle rec)
        {
            return Search(rec.Location, new Point(rec.Right, rec.Bottom));
        }

        /// <summary>
        /// Find the elements inside this rectangle
        /// This is actually really easy... because doing the S-axis elements
        /// of the V-axis elements gives you two lists of squares who only have to
        /// share origins...
        /// </summary>
        /// <param name="ptTL"></param>
        /// <param name="ptBR"></param>
        /// <returns></returns>
        public List<classElement> Search(Point ptTL, Point ptBR)
        {
            classElement[] lstArray = new classElement[lstElements.Count];
            lstElements.CopyTo(lstArray);

            var lstHBFs = Search_H(ptTL, ptBR);
            List<classElement> lstInsiders = new List<classElement>();
            if (lstHBFs != null && (lstHBFs.Count > 0))
            {
                var lstVBFs = Search_V(ptTL, ptBR);
                if (lstVBFs != null && (lstVBFs.Count > 0))
                {
                    for (int intBFHBF = 0; intBFHBF < lstHBFs.Count; ++intBFHBF)
                    {
                        var lstHBF = lstHBFs[intBFHBF];
                        for (int intHBF = 0; intHBF < lstHBF.lstElements.Count; ++intHBF)
                        {
                            var cHSP = lstHBF.lstElements[intHBF];
                            if (!lstInsiders.Contains(cHSP))
                            {
                                bool bolFound = false;
                                for (int intBFVBF = 0; !bolFound &&
                                         (intBFVBF < lstVBFs.Count); ++intBFVBF)
                                {
                                    var lstVBF = lstVBFs[intBFVBF];
                                    for (int intHBF2 = 0; !bolFound &&
                                             (intHBF2 < lstVBF.lstElements.Count); ++intHBF2)
                                    {
                                        var cVSP = lstVBF.lstElements[intHBF2];
                                        if (cHSP == cVSP)
                                        {
                                            bolFound = true;
                                            lstInsiders.Add(cHSP);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            lstElements = lstArray.ToList();
            return lstInsiders;
        }
        #endregion

        #region Clear + Rebuild Spatial Data
        public void Reset()
        {
            lstHScan = lstVScan = null;
        }
        #endregion

        #region Build S&P Arrays
        private List<classElement> Search_H(Point pt)
        {
            Build_Scan_H();
            if (lstHScan == null) Build_Scan_H();
            var f = getBFElementContains(ref lstHScan, pt.X);
            if (f != null) return f.lstElements;
            else return null;
        }
        private List<classElementFind> Search_H(Point ptTL, Point ptBR)
        {
            Build_Scan_H();
            if (lstHScan == null) Build_Scan_H();
            var fList = getBFElementContains(ref lstHScan, ptTL.X, ptBR.X);
            if (fList != null) return fList;
            else return null;
        }
        private List<classElement> Search_V(Point pt)
        {
            if (lstVScan == null) Build_Scan_V();
            var f = getBFElementContains(ref lstVScan, pt.Y);
            if (f != null) return f.lstElements;
            else return null;
        }
        private List<classElementFind> Search_V(Point ptTL, Point ptBR)
        {
            if (lstVScan == null) Build_Scan_V();
            var fList = getBFElementContains(ref lstVScan, ptTL.Y, ptBR.Y);
            if (fList != null) return fList;
            else return null;
        }

        //Create a Sorted list of BFs - Binary Filters

        private void Build_Scan_H()
        {
            lstHScan = new List<classElementFind>();
            var lstA = from Element in lstElements orderby Element.rec.Left select Element;
            lstElements = lstA.ToList();

            for (int intI = 0; intI < lstElements.Count; ++intI)
            {
                var classBF = new classElementFind();
                var Ele = lstElements[intI];
                classBF.intStart = Ele.rec.Left;
                classBF.intEnd = Ele.rec.Right;
                classBF.lstElements.Add(Ele);
                lstHScan.Add(classBF);
            }
            BuildScan(ref lstHScan);
        }

        private void Build_Scan_V()
        {
            lstVScan = new List<classElementFind>();
            var lstA = from Element in lstElements orderby Element.rec.Top select Element;
            lstElements = lstA.ToList();

            for (int intI = 0; intI < lstElements.Count; ++intI)
            {
                var classBF = new classElementFind();
                var Ele = lstElements[intI];
                classBF.intStart = Ele.rec.Top;
                classBF.intEnd = Ele.rec.Bottom;
                classBF.lstElements.Add(Ele);
                lstVScan.Add(classBF);
            }

            BuildScan(ref lstVScan);
        }


        /// <summary>
        /// make sure the BF overlaps the second BF... with different endings...
        /// Note the list of elements may have unequal length but that's mostly
        /// okay as long as BF data fields demark all other data sites...
        /// </summary>
        /// <param name="lstScan"></param>
        private void BuildScan(ref List<classElementFind> lstScan)
        {
            if (lstScan.Count > 0)
            {
                classElementFind BFLoopControl = null;//just make sure we stop 
                //we have a potentially dirty list here - it's more like a record...
                int intI = 0;
                while (intI < lstScan.Count - 1)
                {
                    //Sort by Start, ensuring that elements are near BoundRec i AND i+1
                    var sorted = from cBF in lstScan orderby cBF.intStart select cBF;
                    lstScan = sorted.ToList();

                    if (BFLoopControl == null)
                    {
                        BFLoopControl = lstScan[0];
                        intI = 0;
                    }
                    else intI = lstScan.IndexOf(BFLoopControl);

                    //generate a list of each Element that has the same start
                    List<classElementFind> lstSameStart = new List<classElementFind>();
                    do
                    {
                        //Ignore degenerates - it does happen with larger versus
                        if (lstScan[intI].intStart != lstScan[intI].intEnd)
                            lstSameStart.Add(lstScan[intI]);
                        ++intI;
                    }
                    while ((intI < lstScan.Count) && (lstScan[intI].intStart == BFLoopControl.intStart));

                    //more than 2 things STARTING at the same place?? IS WHAT I'M LOOKING for - buildingthe BF return elements
                    if (lstSameStart.Count > 1)
                    {
                        //orderby the End
                        var sortedByEnd = from Element in lstSameStart orderby Element.intEnd select Element;
                        lstSameStart = sortedByEnd.ToList();

                        //first tally the not-same-start BF's in a brand new list
                        int intCount = lstScan.IndexOf(BFLoopControl);
                        var lstIndexing = new classElementFind[intCount];
                        var lstSequel =
                             new classElementFind[lstScan.Count - intCount - lstSameStart.Count];
                        lstScan.CopyTo(0, lstIndexing, 0, intCount);
                        lstScan.CopyTo(intCount + lstSameStart.Count, lstSequel, 0, lstScan.Count - intCount - lstSameStart.Count);

                        List<classElementFind> lstBFFrontAndBack = new List<classElementFind>();
                        lstBFFrontAndBack.AddRange(lstIndexing.ToList());
                        lstBFFrontAndBack.AddRange(lstSameStart);
                        lstBFFrontAndBack.AddRange(lstSequel.ToList());
                        lstScan = new List<classElementFind>();
                        lstScan.AddRange(lstIndexing.ToList());
                        lstScan.AddRange(lstSameStart);
                        lstScan.AddRange(lstSequel.ToList());

                        //okay now its a game of blocks
                        //grab off the top element
                        classElementFind BF = lstSameStart[0];
                        lstSameStart.Remove(BF);
                        //put the elements of the other BFs inside BF

                        for (int intI2 = 0; intI2 < lstSameStart.Count; ++intI2)
                            BF.lstElements.AddRange(lstSameStart[intI2].lstElements);
                        var cEle = lstSameStart[0];
                        while ((lstSameStart.Count > 0) && (cEle.intEnd == BF.intEnd))
                        {
                            lstSameStart.Remove(cEle);
                            lstScan.Remove(cEle);
                            cEle = lstSameStart.Count > 0 ? lstSameStart[0] : null;
                        }

                        for (int intI2 = 0; intI2 < lstSameStart.Count; ++intI2) lstSameStart[intI2].intStart = BF.intEnd;
                        BFLoopControl = BF;
                        intI = lstScan.IndexOf(BFLoopControl);
                    }
                    else if (lstSameStart.Count > 0)
                    {
                        var BF = lstSameStart[0];
                        intI = lstScan.IndexOf(BF);
                        if (intI < lstScan.Count - 1)
                        {
                            var Bn = lstScan[intI + 1];
                            if (BF.intEnd > Bn.intStart)
                            {
                                classElementFind cSpawn = new classElementFind();
                                cSpawn.intStart = Bn.intStart;
                                cSpawn.intEnd = BF.intEnd;
                                cSpawn.lstElements.AddRange(BF.lstElements);
                                BF.intEnd = Bn.intStart;
                                lstScan.Add(cSpawn);
                            }
                            else BFLoopControl = lstScan[intI + 1];
                        }
                    }
                    else
                    {
                        break;//just bail out - I don't know what else to do
                    }
                }
            }

        }
        #endregion

        #region BF Logarithmic Search Methods
        /// <summary>
        /// Take the only element that has stages start and finish overlapping BF
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="intFind"></param>
        /// <returns></returns>
        private classElementFind getBFElementContains(ref List<classElementFind> lst, int intFind)
        {
            if (lst == null) return null; //it might be cleared
            if (lst.Count == 0) return null;
            int intI = lst.Count / 2;
            int ter = lst.Count / 2;
            List<classElementFind> lstDebug = new List<classElementFind>();
            do
            {
                classElementFind cHere = lst[intI];
                if (lstDebug.Contains(cHere)) return null;//not only a bug, a paradox - what to do?
                if ((intFind >= cHere.intStart) && (intFind <= cHere.intEnd)) return cHere;
                lstDebug.Add(cHere);
                ter = ter / 2;
                if (ter < 1) ter = 1;
                intI += ter * ((intFind < cHere.intStart) ? -1 : 1);
            } while ((intI >= 0) && (intI < lst.Count));
            return null;
        }

        /// <summary>
        /// This method returns both an intersect List OR A UNION depending
        /// on the useage of the method... wow.
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="intFind_Min"></param>
        /// <param name="intFind_Max"></param>
        /// <returns></returns>
        private List<classElementFind> getBFElementContains(ref List<classElementFind> lst, int intFind_Min, int intFind_Max)
        {
            if (lst == null) return null; //it might be cleared
            if (lst.Count == 0) return null;

            int intLeftIndex = lst.Count / 2;
            int ter = lst.Count / 2;
            List<classElementFind> lstDebug = new List<classElementFind>();
            int intGoodLeft = (lst.Count > 0 && (lst[0].intStart > intFind_Min)) ? 0 : -1;
            int intGoodRight =
                ((lst.Count > 0) && (lst[lst.Count - 1].intEnd < intFind_Max))
                    ? lst.Count - 1
                    : -1;
            bool bolGo = true;
            do
            {
                var cHere = lst[intLeftIndex];
                if (lstDebug.Contains(cHere)) bolGo = false;//not only a bug, a paradox - what to do?
                //we are low, set the lower bound
                if ((intFind_Min <= cHere.intEnd))
                {
                    intGoodLeft = intLeftIndex;
                }
                //this produces a union rather than an intersect
                lstDebug.Add(cHere);
                ter = ter / 2;
                if (ter < 1) ter = 1;
                intLeftIndex += ter * ((intFind_Min < cHere.intStart) ? -1 : 1);
            } while ((intLeftIndex >= 0) && (intLeftIndex < lst.Count) && bolGo);

            bool bolGoodMax = true;
            intLeftIndex = lst.Count / 2;
            ter = lst.Count / 2;
            lstDebug.Clear();
            do
            {
                var cHere = lst[intLeftIndex];
                if (lstDebug.Contains(cHere)) bolGoodMax = false;//not only a bug, a paradox - what to do?
                    if ((intFind_Max >= cHere.intStart))
                    {
                        intGoodRight = intLeftIndex;
                    }
                lstDebug.Add(cHere);
                ter = ter / 2;
                if (ter < 1) ter = 1;
                intLeftIndex += ter * ((intFind_Max < cHere.intStart) ? -1 : 1);
            } while ((intLeftIndex >= 0) && (intLeftIndex < lst.Count) && bolGoodMax);

            if ((intGoodLeft >= 0) && (intGoodRight >= 0) && (intGoodLeft <= intGoodRight))
            {
                List<classElementFind> lstReturn = new List<classElementFind>();
                for (int intI = intGoodLeft; intI <= intGoodRight; ++intI) lstReturn.Add(lst[intI]);
                return lstReturn;
            }
            return null;
        }
        #endregion
        static private int RndInt(int intMin, int intMax)
        {
            if (intMax < intMin) return 0;
            int diff = intMax - intMin;
            return (int)((rnd.NextDouble() * diff * 4) % diff);

        }
        static Random rnd = new Random();
        /// <summary>
        /// Public data available to be searched
        /// </summary>
        public List<classElement> lstElements = new List<classElement>();

        /// <summary>
        /// Poll the list along x
        /// </summary>
        private List<classElementFind> lstHScan = null;

        /// <summary>
        /// Poll the list along y
        /// </summary>
        private List<classElementFind> lstVScan = null;
        public class classElement
        {
            public object obj;
            private object _tag;
            public object tag
            {
                get { return _tag; }
                set { _tag = value; }
            }
            public Rectangle rec = new Rectangle();
            pictureboxEditor_UI picUI = null;
            /// <summary>
            /// the classSweepAndPrune whose lstElements holds this element
            /// </summary>
            internal classSweepAndPrune cSP = null;
            public classElement() { }
            public classElement(ref classSweepAndPrune cSP) { this.cSP = cSP; }
            public classElement(ref pictureboxEditor_UI picUI) { this.picUI = picUI; }

            /// <summary>
            /// move this element to the end of its owner's list
            /// </summary>
            public void BringToFront()
            {
                if (cSP == null || !cSP.lstElements.Contains(this)) return;
                cSP.lstElements.Remove(this);
                cSP.lstElements.Add(this);
                cSP.Reset();
            }

            /// <summary>
            /// move this element to the start of its owner's list
            /// </summary>
            public void SendToBack()
            {
                if (cSP == null || !cSP.lstElements.Contains(this)) return;
                cSP.lstElements.Remove(this);
                cSP.lstElements.Insert(0, this);
                cSP.Reset();
            }


            public enuSPButtons eSPButton
            {
                get
                {
                    int intEnum = picUI.lstSPElements.IndexOf(this);

                    if ((intEnum >= 0) && (intEnum < picUI.lstSPElements.Count))
                    {
                        var eItem = (enuSPButtons)intEnum;
                        return eItem;
                    }
                    return enuSPButtons.none;
                }
            }

            public bool IAmADockingButton
            {
                get
                {
                    enuSPButtons eMe = eSPButton;
                    return
                        (eMe >= enuSPButtons.ClauseSelector_Docking0_Home) && (eMe <= enuSPButtons.ClauseSelector_Docking8_BottomClauseRight);
                }
            }
            public enuPicUI_DockingStates eDockingState
            {
                get
                {
                    if (IAmADockingButton)
                    {
                        int intEnum = (int)eSPButton - (int)(enuSPButtons.ClauseSelector_Docking0_Home - 1);
                        enuPicUI_DockingStates eDockState = (enuPicUI_DockingStates)intEnum;
                        return eDockState;
                    }
                    else return enuPicUI_DockingStates.Home;
                }
            }
        }
        /// <summary>
        /// A BF is a logarithmic algorithm used to search hierarchical trees. It works because
        /// it divides the mathematical problem recursively, choosing whether to search up or down 
        /// until it's parameters are exhausted.
        /// 
        /// For GUI's, and mouse search, we can map 1D search parameters because the elements
        /// are sorted by type...
        /// 
        /// In both orientations - be it X or Y, I will look for the constant value effectively
        /// the "first instance of discovery" which could be produced by an individual BF
        /// 
        /// The most important thing about using the BF search system as it applies to GUI
        /// problems is that in one dimension, that all other dimensions are truncated.
        /// </summary>
        public class classElementFind
        {
            public classElementFind Copy()
            {
                classElementFind c = new classElementFind();
                c.intStart = intStart;
                c.intEnd = intEnd;
                c.lstElements.AddRange(lstElements);
                return c;
            }
            public List<classElement> lstElements = new List<classElement>();
            private int _intStart = 0;
            public int intStart
            {
                get { return _intStart; }
                set
                {
                    if (intStart == value) return;

                    _intStart = value;
                }
            }

            private int _intEnd = 0;
            public int intEnd
            {
                get { return _intEnd; }
                set
                {
                    if (intEnd == value) return;

                    _intEnd = value;
                }
            }
        }
    }
}
