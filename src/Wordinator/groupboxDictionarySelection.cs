/*
 * Group box that lists one panelDictionarySelector per selector letter. It is built only from
 * completed dictionaries whose FastKey is a letter. The selectors are built lazily, either the
 * first time the box becomes visible or the first time lstPnlSelector is read. They are stacked
 * top to bottom in a scrolling panel and laid out again whenever the box is resized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// The dictionary selectors: one panel per selector letter, holding the dictionaries of that letter
    /// (classDictionary.FastKey, from the dictionary's Heading.txt), each searched by heading at first.
    /// </summary>
    public class groupboxDictionarySelection : GroupBox
    {
        static groupboxDictionarySelection _instance = null;
        public static groupboxDictionarySelection instance
        {
            get
            {
                // The constructor stores itself in _instance, so creating the object is enough to
                // fill it.
                if (_instance == null) new groupboxDictionarySelection();
                return _instance;
            }
        }

        Panel pnlContainer = new Panel();
        List<panelDictionarySelector> _lstPnlSelector = null;

        public groupboxDictionarySelection()
        {
            _instance = this;
            Text = "Dictionary Selection";
            pnlContainer.Dock = DockStyle.Fill;
            pnlContainer.AutoScroll = true;
            Controls.Add(pnlContainer);
            // SizeChanged can fire before the selectors exist, for example when the options box
            // sets this box's bounds, so layout waits for the list.
            SizeChanged += (s, e) => { if (_lstPnlSelector != null) placeObjects(); };
            VisibleChanged += (s, e) => { if (Visible && _lstPnlSelector == null) Selectors_Build(); };
        }

        /// <summary>
        /// the selectors, built on first use (the dictionaries root is read from the settings by then)
        /// </summary>
        public List<panelDictionarySelector> lstPnlSelector
        {
            get
            {
                if (_lstPnlSelector == null) Selectors_Build();
                return _lstPnlSelector;
            }
        }

        void Selectors_Build()
        {
            _lstPnlSelector = new List<panelDictionarySelector>();
            foreach (classDictionary cDictionary in classDictionary.lstDictionaries)
            {
                // Dictionaries that are not completed, or whose FastKey is not a letter, get no
                // selector.
                if (!cDictionary.bolCompleted || !char.IsLetter(cDictionary.FastKey)) continue;
                // Dictionaries sharing a FastKey become rows of one selector panel.
                panelDictionarySelector pnlSelector = _lstPnlSelector.Find(p => p.FastKey == cDictionary.FastKey);
                if (pnlSelector == null)
                {
                    pnlSelector = new panelDictionarySelector(cDictionary.FastKey);
                    _lstPnlSelector.Add(pnlSelector);
                    pnlContainer.Controls.Add(pnlSelector);
                }
                pnlSelector.Toggle_Add(cDictionary, enuSearchType.Heading);
            }
            // Sorting changes only the layout order, putting letters top to bottom in character
            // order; the order of the Controls collection is left as added.
            _lstPnlSelector.Sort((a, b) => a.FastKey.CompareTo(b.FastKey));
            placeObjects();
        }

        void placeObjects()
        {
            int intTop = 0;
            for (int i = 0; i < _lstPnlSelector.Count; i++)
            {
                // With AutoScroll on, locations are relative to the visible area, so the scroll
                // offset is subtracted. Scrolled down 40, the first selector sits at y = -40.
                _lstPnlSelector[i].Location = new Point(0, intTop - pnlContainer.VerticalScroll.Value);
                _lstPnlSelector[i].Width = Math.Max(100, pnlContainer.ClientSize.Width);
                // Selectors are stacked with a 2-pixel gap and are never narrower than 100.
                intTop += _lstPnlSelector[i].Height + 2;
            }
        }
    }
}
