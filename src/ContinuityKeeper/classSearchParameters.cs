/*
 * Bundles a dictionary, a word list and a search type so they can be passed as one object. The
 * constructor stores the caller's list reference itself rather than a copy, which replaces the
 * empty default list.
 */
using System.Collections.Generic;


namespace Wordinator {
  public class classSearchParameters {
    public classDictionary cDictionary = null;
    public List<string> lstWords = new List<string>();
    public enuSearchType eSearchType = enuSearchType._num;

    public classSearchParameters(ref classDictionary _cDictionary, ref List<string> _lstWords, enuSearchType _eSearchType) {
      cDictionary = _cDictionary;
      lstWords = _lstWords;
      eSearchType = _eSearchType;
    }
  }
}
