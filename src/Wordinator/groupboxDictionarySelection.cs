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
                if (_instance == null) new groupboxDictionarySelection();
                return _instance;
            }
        }

        Panel pnlContainer = new Panel();
        List<panelDictionarySelector> _lstPnlSelector = new List<panelDictionarySelector>();
        List<classDictionary> lstDictionaries_Built = null;

        public groupboxDictionarySelection()
        {
            _instance = this;
            Text = "Dictionary Selection";
            pnlContainer.Dock = DockStyle.Fill;
            pnlContainer.AutoScroll = true;
            Controls.Add(pnlContainer);
            SizeChanged += (s, e) => placeObjects();
            VisibleChanged += (s, e) => { if (Visible && lstDictionaries_Built != classDictionary.lstDictionaries) Selectors_Build(); };
        }

        /// <summary>
        /// the selectors, built again when the list of dictionaries has been (re)loaded
        /// </summary>
        public List<panelDictionarySelector> lstPnlSelector
        {
            get
            {
                if (lstDictionaries_Built != classDictionary.lstDictionaries) Selectors_Build();
                return _lstPnlSelector;
            }
        }

        void Selectors_Build()
        {
            lstDictionaries_Built = classDictionary.lstDictionaries;
            for (int i = 0; i < _lstPnlSelector.Count; i++) _lstPnlSelector[i].Dispose();
            _lstPnlSelector.Clear();

            for (int i = 0; i < lstDictionaries_Built.Count; i++)
            {
                classDictionary cDictionary = lstDictionaries_Built[i];
                if (!cDictionary.bolCompleted || !char.IsLetter(cDictionary.FastKey)) continue;
                panelDictionarySelector pnlSelector = _lstPnlSelector.Find(p => p.FastKey == cDictionary.FastKey);
                if (pnlSelector == null)
                {
                    pnlSelector = new panelDictionarySelector(cDictionary.FastKey);
                    _lstPnlSelector.Add(pnlSelector);
                    pnlContainer.Controls.Add(pnlSelector);
                }
                pnlSelector.Toggle_Add(cDictionary, enuSearchType.Heading);
            }
            _lstPnlSelector.Sort((a, b) => a.FastKey.CompareTo(b.FastKey));
            placeObjects();
        }

        void placeObjects()
        {
            int intTop = 0;
            for (int i = 0; i < _lstPnlSelector.Count; i++)
            {
                _lstPnlSelector[i].Location = new Point(0, intTop - pnlContainer.VerticalScroll.Value);
                _lstPnlSelector[i].Width = Math.Max(100, pnlContainer.ClientSize.Width);
                intTop += _lstPnlSelector[i].Height + 2;
            }
        }
    }
}
