/*
 * Pulls values out of RTF text by plain string scanning. Block_GetNext cuts out a brace-balanced
 * group, Tag_GetNext reads the number after a control word, and ColorTable_Parse combines them to
 * turn the color table group into a list of Color values, with _ColorTable_Parse_PeelColor reading
 * one entry. The methods share no state: each takes the whole string and an optional start offset,
 * and returns a value, an empty string or -1 when nothing is found. A separate private pair,
 * Indent and HtmlCleaner_PeelFront, lays text out one brace piece or text run per line, with
 * indentation that grows and shrinks.
 */
namespace Wordinator
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// The public methods are static and work only on the string they are given; Indent and
    /// HtmlCleaner_PeelFront are instance members, so calling them needs an instance.
    /// </summary>
    public class classRTF
    {
        /// <summary>
        /// Each member name becomes the control word that is searched for, because Tag_GetNext puts
        /// a backslash in front of it, so red is looked for as \red. Matching is by exact text, so
        /// a member must be spelled with the same case as the word in the RTF.
        /// </summary>
        public enum enuRTF_Tags
        {
            ab, absh, abslock, absw, acaps, acf, additive, adjustValue, adjust10Value, adjust2Value, 
            adjust3Value, adjust4Value, adjust5Value, adjust6Value, adjust7Value, adjust8Value, adjust9Value, adn, aenddoc, aendnotes,
            aexpnd, af, afs, aftnbj, aftncn, aftnnalc, aftnnar, aftnnauc, aftnnchi, aftnnrlc, 
            aftnnruc, aftnrestart, aftnrstcont, aftnsep, aftnsepc, aftnstart, aftntj, ai, alang, allprot, 
            alt, anchorText, animtext, ansicpg, aoutl, ascaps, ashad, astrike, aul, auld, 
            auldb, aulw, aup, author, b, bdbfhdr, bgbdiag, bgcross, bgdcross, bgdkbdiag, 
            bgdkcross, bgdkdcross, bgdkfdiag, bgdkhoriz, bgdkvert, bgfdiag, bghoriz, bgvert, bin, binfsxn, 
            binsxn, bkmkpub, bliptag, blipuid, blipupi, blue, box, brdrart, brdrb, brdrbar, 
            brdrbtw, brdrcf, brdrdash, brdrdashd, brdrdashdd, brdrdashdotstr, brdrdashsm, brdrdb, brdrdot, brdremboss, 
            brdrengrave, brdrhair, brdrl, brdrr, brdrs, brdrsh, brdrt, brdrth, brdrthtnlg, brdrthtnmg, 
            brdrthtnsg, brdrtnthlg, brdrtnthmg, brdrtnthsg, brdrtnthtnlg, brdrtnthtnmg, brdrtnthtnsg, brdrtriple, brdrw, brdrwavy, 
            brdrwavydb, brkfrm, brsp, bullet, buptim, bxe, caps, category, cb, cbpat, 
            cchs, cell, cellx, cf, cfpat, charscalex, chatn, chbgbdiag, chbgcross, chbgdcross, 
            chbgdkbdiag, chbgdkcross, chbgdkdcross, chbgdkfdiag, chbgdkhoriz, chbgdkvert, chbgfdiag, chbghoriz, chbgvert, chbrdr, 
            chcbpat, chcfpat, chdate, chdpa, chdpl, chftn, chftnsep, chftnsepc, chpgn, chshdng, 
            chtime, clbgbdiag, clbgcross, clbgdcross, clbgdkbdiag, clbgdkcross, clbgdkdcross, clbgdkfdiag, clbgdkhor, clbgdkvert, 
            clbgfdiag, clbghoriz, clbgvert, clbrdrb, clbrdrl, clbrdrr, clbrdrt, clcbpat, clcfpat, clmgf, 
            clmrg, clshdng, cltxlrtb, cltxtbrl, clvertalb, clvertalc, clvertalt, colno, cols, colsr, 
            colsx, column, colw, comment, company, crauth, crdate, creatim, cropFromBottom, cropFromLeft, 
            cropFromRight, cropFromTop, cs, ctrl, cvmme, c3DAmbientIntensity, c3DDiffuseAmt, c3DEdgeThickness, c3DExtrudeBackward, c3DExtrudeForward, 
            c3DExtrusionColor, c3DFillIntensity, c3DFillX, c3DFillY, c3DFillZ, c3DKeyIntensity, c3DKeyX, c3DKeyY, c3DKeyZ, c3DOriginX, 
            c3DOriginY, c3DRenderMode, c3DRotationAngle, c3DRotationAxisX, c3DRotationAxisY, c3DRotationAxisZ, c3DRotationCenterX, c3DRotationCenterY, c3DRotationCenterZ, c3DShininess, 
            c3DSkewAmount, c3DSkewAngle, c3DSpecularAmt, c3DXRotationAngle, c3DXViewpoint, c3DYRotationAngle, c3DYViewpoint, c3DZViewpoint, defformat, deflang, 
            deflangfe, deftab, deleted, dfrauth, dfrdate, dfrmtxtx, dfrmtxty, dfrstart, dfrstop, dfrxst, 
            dibitmap, dn, dntblnsbdb, dobxcolumn, dobxmargin, dobxpage, dobymargin, dobypage, dobypara, doccomm, 
            doctemp, doctype, docvar, dodhgt, dolock, dpaendhol, dpaendl, dpaendsol, dpaendw, dparc, 
            dparcflipx, dparcflipy, dpastarthol, dpastartl, dpastartsol, dpastartw, dpcallout, dpcoa, dpcoaccent, dpcobestfit, 
            dpcoborder, dpcodabs, dpcodbottom, dpcodcenter, dpcodescent, dpcodtop, dpcolength, dpcominusx, dpcominusy, dpcooffset, 
            dpcosmarta, dpcotdouble, dpcotright, dpcotsingle, dpcottriple, dpcount, dpellipse, dpendgroup, dpfillbgcb, dpfillbgcg, 
            dpfillbgcr, dpfillbggray, dpfillbgpal, dpfillfgcb, dpfillfgcg, dpfillfgcr, dpfillfggray, dpfillfgpal, dpfillpat, dpgroup, 
            dpline, dplinecob, dplinecog, dplinecor, dplinedado, dplinedadodo, dplinedash, dplinedot, dplinegray, dplinehollow, 
            dplinepal, dplinesolid, dplinew, dppolycount, dppolygon, dppolyline, dpptx, dppty, dprect, dproundr, 
            dpshadow, dpshadx, dpshady, dptxbx, dptxbxmar, dptxbxtext, dpx, dpxsize, dpy, dpysize, 
            dropcapli, dropcapt, ds, dxfrtext, dxTextLeft, dxTextRight, dxWrapDistLeft, dxWrapDistRight, dxyCalloutDropSpecified, dxyCalloutGap, 
            dxyCalloutLengthSpecified, dy, dyTextBottom, dyTextTop, dyWrapDistBottom, dyWrapDistTop, edmins, embo, emdash, emfblip, 
            emspace, endash, enddoc, endnhere, endnotes, enspace, expnd, expndtw, expshrtn, f, 
            facingp, falt, fBehindDocument, fbias, fbidi, fCallout, fCalloutAccentBar, fCalloutDropAuto, fCalloutLengthSpecified, fCalloutTextBorder, 
            fcharset, fc3DFillHarsh, fc3DKeyHarsh, fc3DLightFace, fc3DMetallic, fc3DParallel, fC3DRotationCenterAut, fc3DUseExtrusionColor, fdecor, fet, 
            ffdefres, ffdeftext, ffentrymcr, ffexitmcr, ffformat, ffhaslistbox, ffhelptext, ffhps, fFilled, ffl, 
            FFlipH, FFlipV, ffmaxlen, ffname, ffownhelp, ffownstat, ffprot, ffrecalc, ffres, ffsize, 
            ffstattext, fftype, fftypetxt, fGtext, fHidden, fi, fid, file, filetbl, fillAngle, 
            fillBackColor, fillBackOpacity, fillBlip, fillblipflags, fillBlipName, fillColor, fillFocus, fillHeight, fillOpacity, fillOriginX, 
            fillOriginY, fillShadeColors, fillShapeOriginX, fillShapeOriginY, fillToBottom, fillToLeft, fillToRight, fillToTop, fillType, fillWidth, 
            fIsButton, flddirty, fldedit, fldinst, fldlock, fldpriv, fldrslt, fLine, fLockAdjustHandles, fLockAgainstGrouping, 
            fLockAgainstSelect, fLockAspectRatio, fLockCropping, fLockRotation, fLockText, fLockVerticies, fmodern, fn, fname, fnetwork, 
            fnil, footer, footerf, footerl, footerr, footery, formdisp, formfield, formprot, formshade, 
            fosnum, fprq, fracwidth, frelative, froman, fs, fscript, fShadow, fswiss, ftech, 
            ftnbj, ftncn, ftnil, ftnnalc, ftnnar, ftnnauc, ftnnchi, ftnnrlc, ftnnruc, ftnrestart, 
            ftnrstcont, ftnrstpg, ftnsep, ftnsepc, ftnstart, ftntj, fttruetype, fvaliddos, fvalidhpfs, fvalidmac, 
            fvalidntfs, f3D, geoBottom, geoLeft, geoRight, geoTop, green, gtextAlign, gtextFBestFit, gtextFBold, 
            gtextFDxMeasure, gtextFItalic, gtextFKern, gtextFNormalize, gtextFont, gtextFShadow, gtextFShrinkFit, gtextFSmallcaps, gtextFStretch, gtextFStrikethrough, 
            gtextFTight, gtextFUnderline, gtextFVertical, gtextSize, gtextSpacing, gtextUNICODE, gutter, guttersxn, header, headerf, 
            headerl, headerr, headery, highlight, hlfr, hlinkbase, hlloc, hlsrc, hpfblwtxt, hr, 
            hyphauto, hyphcaps, hyphconsec, hyphhotz, hyphpar, i, id, ilvl, impr, intbl, 
            ixe, jpegblip, keep, keepn, kerning, keycode, keywords, landscape, lang, ldblquote, 
            level, levelfollow, levelindent, leveljc, levellegal, levelnfc, levelnorestart, levelnumbers, levelold, levelprev, 
            levelprevspace, levelspace, levelstartat, leveltext, li, line, lineBackColor, linebetcol, lineblipflags, lineColor, 
            linecont, lineDashing, lineEndArrowhead, lineEndArrowLength, lineEndArrowWidth, lineFillBlip, lineFillHeight, lineFillWidth, linemod, lineppage, 
            linerestart, linestart, lineStartArrowhead, lineStartArrowLength, lineStartArrowWidth, linestarts, lineStyle, lineType, lineWidth, linex, 
            linkself, linkstyles, linkval, listid, listname, listoverridecount, listoverrideformat, listoverridestart, listrestarthdn, listsimple, 
            listtemplateid, listtext, lndscpsxn, lquote, ls, ltrch, ltrdoc, ltrmark, ltrpar, ltrrow, 
            ltrsect, lytexcttp, lytprtmet, macpict, makebackup, manager, margb, margbsxn, margl, marglsxn, 
            margmirror, margmirsxn, margr, margrsxn, margt, margtsxn, min, mo, msmcap, nextfile, 
            nocolbal, noextrasprl, nofchars, nofcharsws, nofpages, nofwords, nolead, noline, nonshppict, nospaceforul, 
            nosupersub, notabind, noultrlspc, nowidctlpar, nowrap, noxlattoyen, objalias, objalign, objattph, objautlink, 
            objclass, objcropb, objcropl, objcropr, objcropt, objdata, objemb, objh, objhtml, objicemb, 
            objlink, objlock, objname, objocx, objpub, objscalex, objscaley, objsect, objsetsize, objsub, 
            objtime, objtransy, objupdate, objw, oldlinewrap, otblrul, outl, outlinelevel, overlay, page, 
            pagebb, panose, paperh, paperw, par, pard, pgbrdrb, pgbrdrfoot, pgbrdrhead, pgbrdrl, 
            pgbrdropt, pgbrdrr, pgbrdrsnap, pgbrdrt, pghsxn, pgncont, pgndec, pgnhn, pgnhnsc, pgnhnsh, 
            pgnhnsm, pgnhnsn, pgnhnsp, pgnlcltr, pgnlcrm, pgnrestart, pgnstart, pgnstarts, pgnucltr, pgnucrm, 
            pgnx, pgny, pgwsxn, phcol, phmrg, phpg, pib, pibFlags, pibName, picbmp, 
            picbpp, piccropb, piccropl, piccropr, piccropt, pich, pichgoal, picprop, picscaled, picscalex, 
            picscaley, pictureBiLevel, PictureBrightness, pictureContrast, pictureGamma, pictureGray, pictureTransparent, picw, picwgoal, plain, 
            pmmetafile, pn, pnacross, pnb, pncaps, pncard, pncf, pndec, pnf, pnfs, 
            pngblip, pnhang, pni, pnindent, pnlcltr, pnlcrm, pnlvl, pnlvlblt, pnlvlbody, pnlvlcont, 
            pnnumonce, pnord, pnordt, pnprev, pnqc, pnql, pnqr, pnrauth, pnrdate, pnrestart, 
            pnrnfc, pnrnot, pnrpnbr, pnrrgb, pnrstart, pnrstop, pnrxst, pnscaps, pnseclvl, pnsp, 
            pnstart, pnstrike, pntext, pntxta, pntxtb, pnucltr, pnucrm, pnul, pnuld, pnuldb, 
            pnulnone, pnulw, posnegx, posnegy, posx, posxc, posxi, posxl, posxo, posxr, 
            posy, posyb, posyc, posyil, posyin, posyout, posyt, prcolbl, printdata, printim, 
            propname, proptype, pSegmentInfo, psover, psz, pubauto, pVerticies, pvmrg, pvpara, pvpg,
            pWrapPolygonVertices, qc, qj, ql, qr, rdblquote, red, result, revauth, revauthdel, revbar, 
            revdttm, revdttmdel, revised, revisions, revprop, revprot, revtbl, revtim, ri, Rotation, 
            row, rquote, rsltbmp, rsltmerge, rsltpict, rsltrtf, rslttxt, rtlch, rtldoc, rtlmark, 
            rtlpar, rtlrow, rtlsect, rxe, s, sa, sautoupd, sb, sbasedon, sbkcol, 
            sbkeven, sbknone, sbkodd, sbkpage, sbys, scaps, sec, sect, sectd, sectnum, 
            sectunlocked, shad, shading, shadowColor, shadowHighlight, shadowOffsetX, shadowOffsetY, shadowOpacity, shadowOriginX, ShadowOriginY, 
            shadowPerspectiveX, shadowPerspectiveY, shadowScaleXToX, shadowScaleXToY, shadowScaleYToX, shadowScaleYToY, shadowSecondOffsetX, shadowSecondOffsetY, shadowType, shadowWeight, 
            ShapeType, shidden, shift, shpbottom, shpbxcolumn, shpbxmargin, shpbxpage, shpbymargin, shpbypage, shpbypara, 
            shpfhdr, shpgrp, shpleft, shplid, shplockanchor, shppict, shpright, shprslt, shptop, shptxt, 
            shpwr, shpwrk, shpz, sl, slmult, snext, softcol, softlheight, softline, softpage, 
            spcoa, spcod, spcot, sprsbsp, sprslnsp, sprsspbf, sprstsm, sprstsp, staticval, stextflow, 
            strike, strikedl, sub, subdocument, subfontby, subject, super, swpbdr, tab, tb, 
            tcelld, tcf, tcl, template, Text, title, titlepg, tldot, tleq, tlhyph, 
            tlth, tlul, tqc, tqdec, tqr, transmf, trbrdrb, trbrdrh, trbrdrl, trbrdrr, 
            trbrdrt, trbrdrv, trgaph, trhdr, trkeep, trleft, trowd, trqc, trql, trqr, 
            trrh, truncatefont, truncex, tx, txe, txflTextFlow, u, uc, ud, ul, 
            uld, uldash, uldashd, uldashdd, uldb, ulnone, ulth, ulw, ulwave, up, 
            upr, userprops, v, vern, version, vertalb, vertalc, vertalj, vertalt, viewkind, 
            viewscale, viewzk, wbitmap, wbmbitspixel, wbmplanes, wbmwidthbytes, widctlpar, widowctrl, windowcaption, wmetafile, 
            wpjst, wpsp, wptab, WrapText, wraptrsp, WzName, xef, yr, zwj, zwnj,
        }

        /// <summary>
        /// Reads one color table entry such as \red255\green128\blue0 into Color.FromArgb(255, 128,
        /// 0). An entry that lacks any of the words red, green or blue gives Color.Blue without any
        /// scanning.
        /// </summary>
        private static Color _ColorTable_Parse_PeelColor(string strColorList)
        {
            if (!strColorList.Contains("red") || !strColorList.Contains("green") || !strColorList.Contains("blue"))
                return Color.Blue;

            // Tag_GetNext returns -1 for a missing or unreadable value, and Color.FromArgb throws
            // for any component outside 0 to 255, so both cases end in the catch and give
            // Color.Blue.
            try
            {
                int intRed = Tag_GetNext(strColorList, enuRTF_Tags.red);
                int intGreen = Tag_GetNext(strColorList, enuRTF_Tags.green);
                int intBlue = Tag_GetNext(strColorList, enuRTF_Tags.blue);

                return Color.FromArgb(intRed, intGreen, intBlue); 
            }
            catch (Exception)
            {
                return Color.Blue;
            }
        }

        /// <summary>
        /// Returns the document's colors in table order. It finds the color table group, splits its
        /// text on semicolons and converts each piece after the first. With no color table,
        /// intStart is -1, Block_GetNext returns an empty string, the split gives no pieces, and
        /// the result holds Black alone.
        /// </summary>
        public static List<Color> ColorTable_Parse(string strRTF)
        {
            // Black takes slot 0, in place of the piece that the loop skips, so each converted
            // piece i lands at list index i.
            var lstColors = new List<Color> { Color.Black };

            string strColorTag = @"{\colortbl";

            int intStart = strRTF.IndexOf(strColorTag);
            string strColorList = Block_GetNext(strRTF, intStart);

            char[] charBreaks = { ';' };
            // RemoveEmptyEntries drops the empty text between two adjacent semicolons, so such an
            // entry adds no color and shifts the later ones down.
            string[] strColors = strColorList.Split(charBreaks, StringSplitOptions.RemoveEmptyEntries);

            // Starting at 1 skips the piece that holds {\colortbl and any text before the first
            // semicolon.
            for (int i = 1; i < strColors.Length; i++)
                 lstColors.Add(_ColorTable_Parse_PeelColor(strColors[i]));
            return lstColors;
        }

        /// <summary>
        /// Searches from the start of the string, using the three-argument overload.
        /// </summary>
        public static int Tag_GetNext(string strRTF, enuRTF_Tags eRTFTag)
        {
            return Tag_GetNext(strRTF, eRTFTag, 0);
        }

        /// <summary>
        /// Finds the first match of the control word at or after intStart and returns the integer
        /// written after it, or -1 when the word is absent or no integer can be read. For example,
        /// in \fs24 text\par the tag fs leaves "24 text" before the next backslash, and trimming
        /// the trailing non-digits leaves 24.
        /// </summary>
        public static int Tag_GetNext(string strRTF, enuRTF_Tags eRTFTag, int intStart)
        {
            // Concatenating the enum value gives its member name, so fs becomes \fs.
            string strTag = "\\" + eRTFTag;
            int i = strRTF.IndexOf(strTag, intStart);

            while (i >= 0)
            {
                int end = i + strTag.Length;

                // A position past the end is read as a space, so a tag at the very end of the
                // string still counts as a match.
                char c = strRTF.Length > end ? strRTF[end] : ' ';
                // A letter right after the match means it is only the start of a longer control
                // word, such as \b inside \blue, so the search moves on from the next position.
                if (char.IsLetter(c))
                    i = strRTF.IndexOf(strTag, i + 1);
                else
                {
                    string str = strRTF.Substring(i);

                    if (str.Length > 0)
                    {
                        // The value ends at the next backslash. The search starts at 1 so the
                        // tag's own backslash is skipped, and with no later backslash the value
                        // runs to the end of the string.
                        int intNextStart = str.IndexOf(@"\", 1);
                        if (intNextStart < 0)
                            intNextStart = str.Length;

                        string strV = str.Substring(strTag.Length, intNextStart - strTag.Length);
                        // Leading characters that are not digits, such as the space in \fs 24, are
                        // dropped.
                        while (strV.Length > 0 && !char.IsNumber(strV[0]))
                            strV = strV.Substring(1);

                        // Trailing non-digits are trimmed the same way. The '1' stands in only so
                        // that the loop test never reads from an empty string.
                        char back = strV.Length > 0 ? strV[strV.Length - 1] : '1';
                        while (strV.Length > 0 && !char.IsNumber(back))
                        {
                            strV = strV.Substring(0, strV.Length - 1);
                            back = strV.Length > 0 ? strV[strV.Length - 1] : '1';
                        }

                        try
                        {
                            // The text left must be all digits. A value like "24 text 5" keeps its
                            // inner letters and fails to convert, and so does the empty text left
                            // by a tag with no number; both give -1.
                            return Convert.ToInt32(strV);
                        }
                        catch (Exception)
                        {
                            return -1;
                        }
                    }
                }
            }
            // Reached when no match exists, or when every match found was only the start of a
            // longer control word.
            return -1;
        }

        /// <summary>
        /// Returns the first brace-balanced group anywhere in the string.
        /// </summary>
        public static string Block_GetNext(string strRTF)
        {
            return Block_GetNext(strRTF, 0);
        }

        /// <summary>
        /// Returns the text from the first { at or after intStart through its matching }, with both
        /// braces included. It returns an empty string when intStart is negative, when no { follows
        /// it, or when the group never closes. For a{b{c}d}e from 0, the string is cut to {b{c}d}e
        /// and counter goes 1, then 2 at the inner {, 1 at the first } and 0 at the second, so the
        /// result is {b{c}d}.
        /// </summary>
        public static string Block_GetNext(string strRTF, int intStart)
        {
            if (intStart < 0)
                return "";

            string strOpen = "{";
            string strClose = "}";

            int counter = 0;
            int opposite = strRTF.IndexOf(strOpen, intStart, StringComparison.Ordinal);
            int otherside = 0;

            // The string is cut so that the opening brace sits at index 0, which lets the final
            // Substring start at 0. When the brace is already at 0, nothing is cut.
            if (opposite > 0)
                strRTF = strRTF.Substring(opposite);
            else if (opposite < 0)
                return "";

            // counter is the number of groups still open, starting with the one just found.
            counter++;

            int index = 0;
            do
            {
                // Both searches start one past the brace last counted, so each brace is counted
                // once.
                opposite = strRTF.IndexOf(strOpen, (index + 1), StringComparison.Ordinal);
                otherside = strRTF.IndexOf(strClose, (index + 1), StringComparison.Ordinal);

                if (opposite >= 0 && otherside >= 0)
                {
                    // The nearer of the two braces decides the step: an opening brace adds a level
                    // of nesting, and a closing brace ends the innermost group.
                    if (opposite < otherside)
                    {
                        counter++;
                        index = opposite;
                    }
                    else
                    {
                        counter--;
                        index = otherside;
                    }
                }
                else if (otherside >= 0)
                {
                    counter--;
                    index = otherside;
                }
                else
                    counter = -1;
            }
            while (counter > 0);

            // otherside holds the brace that brought counter to 0, so adding its length takes that
            // brace in. After the no-closing-brace case, otherside is -1, the length is 0, and an
            // empty string comes back.
            return strRTF.Substring(0, otherside + strClose.Length);
        }

        /// <summary>
        /// Lays the text out one piece per line, each line started by \r\n and the current
        /// indentation, where strTab_Base is the unit added for each opening piece. Line breaks and
        /// tabs are removed first, so only the breaks this method adds remain.
        /// </summary>
        private string Indent(string strRTF, string strTab_Base)
        {
            // Repeats until no carriage return is followed by a space, because one Replace pass
            // over a carriage return with two spaces still leaves one space after it.
            while (strRTF.Contains("\r "))
                strRTF = strRTF.Replace("\r ", "\r");

            // Strip all tab characters and newlines
            strRTF = strRTF.Replace("\n", "").Replace("\r", "").Replace("\t", "").Trim();

            string res = "";
            string strFront;
            string strIndent = "";

            while (strRTF.Length > 0)
            {
                strFront = "";

                enuHTMLCleaner_PeelReturnType eRet = HtmlCleaner_PeelFront(strRTF, ref strFront);

                // The indent grows before an opening piece is written, so that piece appears one
                // unit deeper than the line before it.
                if (eRet == enuHTMLCleaner_PeelReturnType.TagOpen)
                    strIndent += strTab_Base;
                res += "\r\n" + strIndent + strFront.Trim();
                // The peeled piece is cut off the front and the rest is trimmed, so the next piece
                // never starts with spaces.
                strRTF = strRTF.Substring(strFront.Length).Trim();

                // A closing piece is written at the current depth and only then reduces it, and
                // never below one unit. With a base of two spaces, an indent of four becomes two,
                // but an indent of two stays two.
                if (eRet == enuHTMLCleaner_PeelReturnType.TagClose)
                    if (strIndent.Length > strTab_Base.Length)
                        strIndent = strIndent.Substring(strTab_Base.Length);
            }
            return res;
        }

        /// <summary>
        /// Splits the next piece off the front of strRTF into strFront and reports its kind. A
        /// string that starts with { gives everything up to and including the first }, even when
        /// another { comes before it; it is TagClose if the second character is /, and TagOpen
        /// otherwise. Any other string gives the text up to the first {, or all of it, as Text.
        /// </summary>
        private enuHTMLCleaner_PeelReturnType HtmlCleaner_PeelFront(string strRTF, ref string strFront)
        {
            if (strRTF.Length == 0)
                return enuHTMLCleaner_PeelReturnType.Text;

            int first = strRTF.IndexOf('{');
            int second = strRTF.IndexOf('}');

            if (first == 0)
            {
                if (second > first)
                    strFront = strRTF.Substring(0, second + 1);

                return (strRTF.Length > 1 && strRTF[1] == '/') ? enuHTMLCleaner_PeelReturnType.TagClose : enuHTMLCleaner_PeelReturnType.TagOpen;
            }
            strFront = first > 0 ? strRTF.Substring(0, first) : strRTF;
            return enuHTMLCleaner_PeelReturnType.Text;
        }

        /// <summary>
        /// The kind of piece HtmlCleaner_PeelFront returns. Indent changes the indentation for
        /// TagOpen and TagClose, and leaves it as it is for Text.
        /// </summary>
        private enum enuHTMLCleaner_PeelReturnType
        {
            TagOpen,
            TagClose,
            Text,
            /// <summary>
            /// As the last member, its value is 3, the number of members before it.
            /// </summary>
            _numHTMLCleaner_PeelReturnType
        }
    }
}
