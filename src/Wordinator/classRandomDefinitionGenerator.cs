/*
 * Fills every definition port, spare and visible, with a randomly chosen entry from a single
 * dictionary that is looked up by its heading. getRndDefinition finds the dictionary named by
 * strSearchHeading, forces its file extension to RTF and publishes it to classBT_Dictionaries. It
 * then replaces the global search parameters in classDictionarySearchEngine with one heading
 * search over two categories. Finally it walks the ports, giving each a one-item result list built
 * from a key drawn from a fixed array. The method works only through static shared state, so it
 * changes what other code sees in those static members.
 */
using System;
using System.Collections.Generic;

namespace Wordinator
{
    /// <summary>
    /// Holds only static members and keeps no per-instance state, so every caller shares the same
    /// heading and sees the same global side effects.
    /// </summary>
    public class classRandomDefinitionGenerator
    {
        #region PUBLIC

        /// <summary>
        /// Is the lookup key passed to classDictionary.get; because the field is public, static and
        /// writable, changing it anywhere makes later calls draw from whichever dictionary carries
        /// the new heading, or exit early if none matches.
        /// </summary>
        public static String strSearchHeading = "DICTIONARY : MERRIAM-WEBSTER ENGLISH";

        /// <summary>
        /// Runs in four stages: lookup and early exits, publishing the dictionary, resetting the
        /// search parameters, then filling the ports. If either early exit fires, none of the
        /// shared state below is touched. Once past them, the method always overwrites
        /// classBT_Dictionaries.cDictionary_MW and classDictionarySearchEngine.lstSearchParameters,
        /// even when there turn out to be no ports to fill.
        /// </summary>
        public static void getRndDefinition()
        {
            // If there are no dictionaries loaded, exit the routine.
            if (classDictionary.lstDictionaries.Count == 0) return;

            // classDictionary.get may return null when no loaded dictionary matches
            // strSearchHeading; that case is handled by the return a few lines down rather than
            // here.
            classDictionary cDictionary = classDictionary.get(strSearchHeading);

            String strSearchWord = "aaaaaaba";

            // Exits before any shared state is changed, so a missing dictionary leaves the search
            // engine, the ports and classBT_Dictionaries exactly as they were.
            if (cDictionary == null) return;

            // Force it to be an RTF so this method works.
            cDictionary.eFileExtension = enuFileExtensions.rtf;

            // Publishes the dictionary through a static field, so any code that later reads
            // classBT_Dictionaries.cDictionary_MW gets this object, with the RTF extension already
            // set on it.
            classBT_Dictionaries.cDictionary_MW = cDictionary;

            // A fresh Random is created on each call and used only to choose array indexes in the
            // loop below.
            Random rnd = new Random();
            
            // These are opaque keys, passed as they are to the classSearchResult constructor; they
            // are not display text. Several keys appear more than once, for example pmw2bbhf and
            // emw2abzt, so those entries are proportionally more likely to be drawn. Adding a key
            // again raises its odds, and removing a key has to remove every copy to take it out of
            // the pool completely.
            String[] strarrWords = new String[] { "pmw2bbhf", "pmw2bbiq", "pmw2azvo", "amw2aeao", "amw2aqoz", "amw2aqoy", "amw2arxo", "bmw2afqi", "bmw2afqq", "cmw2abwf", "cmw2amtn", "cmw2aojo", "cmw2aojq", "cmw2apip", "cmw2avrj", "dmw2aobr", "emw2abzs", "emw2abzt", "emw2afkk", "emw2aikg", "emw2aikh", "gmw2aasj", "hmw2aalt", "hmw2ahfy", "imw2aawu", "imw2acew", "imw2aduj", "imw2afnf", "imw2agsk", "imw2agsl", "imw2ajsy", "imw2ajta", "imw2ajuc", "lmw2aeqd", "lmw2aeqh", "amw2atrx", "lmw2ahxp", "lmw2aijf", "lmw2ajht", "lmw2ajjm", "lmw2ajqs", "lmw2alhe", "mmw2aevj", "mmw2ahfy", "mmw2airl", "mmw2alnb", "nmw2aibz", "omw2aghx", "pmw2ahna", "pmw2akfc", "pmw2apfe", "pmw2bbgi", "pmw2bbgm", "pmw2bbgo", "pmw2bbhg", "pmw2bbhz", "pmw2bbie", "pmw2bbil", "pmw2bbir", "qmw2abfy", "rmw2adwi", "rmw2amyp", "smw2aati", "smw2aljn", "smw2aoqo", "smw2bjtu", "tmw2afvy", "tmw2aivc", "tmw2akse", "tmw2aoyg", "tmw2aoze", "tmw2arlv", "tmw2atau", "umw2abgb", "umw2aepe", "vmw2acge", "wmw2akdk", "ymw2aacs", "pmw2arsb", "amw2aakm", 
                    "amw2aifl", "amw2ajmk", "amw2akea", "amw2aktw", "amw2akuc", "amw2akvm", "amw2albr", "amw2anrb", "amw2aopo", "amw2apcm", "amw2apcn", "amw2arzf", "amw2arzg", 
                    "bmw2acvb", "tmw2algq", "bmw2afra", "mmw2amgz", "bmw2afsr", "bmw2afrf", "bmw2ahxr", "bmw2auob", "bmw2auoa", "bmw2aunz", "bmw2auzv", 
                    "cmw2aasn", "cmw2aasm", "cmw2abok", "cmw2aewx", "cmw2ajkw", "cmw2ajka", "cmw2amtn", "cmw2auit", "cmw2auis", "cmw2avtr", "cmw2awbd", "cmw2awbi", "cmw2axtu", "cmw2bbbw", "cmw2bhkk", 
                    "dmw2aavd", "dmw2adum", "dmw2aduy", "dmw2amej", "dmw2amht", "dmw2amhw", 
                    "emw2aaxn", "emw2abzt", "emw2abzs", "emw2acnl", "emw2acnn", "emw2aexh", "emw2afyc", "emw2afyd", "emw2afyf", "emw2aguf", 
                    "fmw2aceh", "amw2atqr", "fmw2acfg", "tmw2alfz", "fmw2acfz", 
                    "gmw2acvz", 
                    "hmw2aalv", "hmw2agjj", "hmw2agjl", 
                    "imw2aawu", "imw2ablf", 
                    "kmw2abhr", 
                    "lmw2aaxt", "lmw2aazx", "lmw2acxu", "lmw2acxd", "lmw2amds", "lmw2amdw", 
                    "mmw2aaux", "mmw2agua", "mmw2agyu", "mmw2aire", "mmw2airn", "mmw2airo", "mmw2aiwt", "_mw2aaue", "mmw2amcz", "mmw2aphq", "mmw2asew", "mmw2athf", 
                    "nmw2agpw", "nmw2aigo", 
                    "omw2aaif", "omw2abfk", "omw2acsp", 
                    "pmw2adax", "pmw2aday", "pmw2adqv", "pmw2adqw", "pmw2aeqd", "pmw2ahjj", "pmw2aibp", "pmw2aizs", "pmw2alow", "pmw2alqa", "pmw2amoz", "pmw2apfe", "pmw2apmu", "pmw2arrf", "pmw2arrg", "pmw2arse", "pmw2arrh", "pmw2arrj", "pmw2arrm", "pmw2arrr", "pmw2arru", "pmw2arrx", "pmw2ayxu", "pmw2bbgi", "pmw2azvo", "pmw2bbiq", "pmw2bbhf", 
                    "rmw2aghj", "rmw2aghk", "rmw2akyk", "rmw2akcl", "rmw2akcg", "rmw2akyh", "rmw2amna", "rmw2amzw", 
                    "smw2acrz", "smw2akqd", "smw2ariz", "smw2aric", "smw2atff", "smw2axvz", "smw2bpmc", "smw2bqnm", 
                    "tmw2abvv", "tmw2abti", "tmw2aaag", "tmw2abuv", "tmw2afay", "tmw2affl", "tmw2afvy", "tmw2aivc", "tmw2arqh", 
                    "vmw2abcb", "vmw2acgj", "vmw2acfo", "vmw2acfq", 
                    "wmw2abch", "wmw2akaz", 
                    "amw2aany", "amw2abdb", "amw2abdg", "amw2abgo", "amw2ably", "amw2ablv", "amw2abmw", "amw2abmh", "amw2absm", "amw2abso", "amw2adik", "amw2adna", "amw2adqt", "amw2adxx", "amw2adxw", "amw2aeay", "amw2aeaw", "amw2aebg", "amw2aeht", "amw2aerm", "amw2afmb", "amw2afmd", "amw2afmg", "amw2afmh", "amw2agzi", "amw2ahrk", "amw2ahri", "amw2aifl", "amw2aiuq", "amw2aixd", "amw2ajrd", "amw2aktt", "amw2alvx", "amw2ampe", "amw2amuc", "amw2amue", "amw2aomn", "amw2aonq", "amw2apad", "amw2apcz", "amw2apjn", "amw2apoi", "amw2apow", "amw2apoo", "amw2apqc", "amw2apqg", "amw2aqba", "amw2aqkb", "amw2aron", "_mw2aadb", "amw2arvx", "amw2arzf", "amw2arzg", "amw2asar", "amw2asfl", "amw2atgg", "amw2atll", "amw2atxx", "amw2aurv", "amw2avbr", "amw2avcf", "amw2avej", "amw2avtt", "amw2avtw", "amw2avyz", 
                    "bmw2aahg", "imw2adgp", "bmw2abot", "omw2acyt", "imw2acpz", "bmw2abns", "bmw2acag", "bmw2acaf", "bmw2acrr", "bmw2acuo", "bmw2adyn", "bmw2afwq", "bmw2afzn", "bmw2agtf", "bmw2ahyk", "bmw2aisy", "fmw2aeuk", "bmw2ajlh", "bmw2ajny", "fmw2aghg", "bmw2ajwq", "bmw2ajwp", "bmw2alba", "bmw2alru", "bmw2alyx", "bmw2amaf", "bmw2amai", "bmw2amdv", "bmw2amdw", "bmw2amdx", "bmw2amrg", "bmw2anbz", "bmw2anie", "bmw2annn", "bmw2anno", "bmw2aoqf", "bmw2aoxb", "bmw2aoxd", "bmw2apdz", "bmw2apii", "bmw2aplq", "bmw2apyw", "bmw2aqny", "bmw2argb", "bmw2arfz", "bmw2arjf", "bmw2arjj", "bmw2arjh", "bmw2arji", "bmw2asau", "bmw2arxx", "bmw2arxq", "bmw2aryh", "bmw2aryy", "bmw2asei", "bmw2avvj", "bmw2avuz", 
                    "cmw2aapo", "cmw2aawt", "cmw2abnt", "cmw2admn", "cmw2aecq", "cmw2aerk", "cmw2afmu", "cmw2ahhu", "cmw2aiha", "cmw2aiva", "cmw2aizj", "cmw2aiyn", "cmw2ajci", "cmw2ajoc", "imw2acqv", "omw2agvh", "cmw2akdp", "cmw2altc", "cmw2alzr", "cmw2alzq", "cmw2ambu", "cmw2amwe", "cmw2amwf", "cmw2anka", "cmw2aoey", "cmw2aoim", "cmw2aoil", "cmw2aoir", "cmw2aova", "cmw2apib", "cmw2apsj", "cmw2apui", "cmw2aput", "cmw2apuv", "cmw2apuz", "cmw2aqda", "cmw2aqdu", "cmw2aqdg", "cmw2ashd", "cmw2ashm", "cmw2ashn", "cmw2assu", "cmw2assv", "cmw2astc", "cmw2ateg", "cmw2atkn", "cmw2atko", "cmw2auqp", "cmw2auqz", "cmw2auqs", "cmw2auqr", "cmw2auzu", "cmw2auzv", "cmw2avlq", "cmw2avlr", "cmw2avoo", "cmw2avrj", "cmw2avyy", "cmw2avyz", "cmw2awik", "cmw2awzt", "cmw2axag", "cmw2axog", "cmw2axol", "cmw2axok", "cmw2axsj", "cmw2axza", "cmw2ayct", "cmw2aytv", "cmw2azhx", "cmw2azkp", "cmw2azog", "cmw2aznj", "cmw2azvf", "cmw2bars", "cmw2bbwq", "cmw2bbxo", "cmw2arik", "cmw2bcqt", "cmw2bcse", "cmw2bcsr", "cmw2bdnp", "cmw2bewm", "cmw2bewn", "cmw2bftg", "cmw2bgca", "cmw2bgfn", "cmw2bghh", "cmw2bghg", "cmw2bhcm", "cmw2bhot", "cmw2bhos", 
                    "dmw2aagv", "dmw2aams", "dmw2abgm", "dmw2aboq", "dmw2abpd", "dmw2acmw", "dmw2adch", "dmw2aefa", "dmw2aesd", "dmw2aesc", "dmw2afim", "dmw2afiq", "dmw2afml", "dmw2agwn", "dmw2ahfl", "dmw2ahol", "dmw2ahrv", "dmw2ahrw", "dmw2ahup", "dmw2ahuq", "dmw2ahyz", "dmw2ailx", "dmw2aiqg", "dmw2ajce", "dmw2ajgk", "dmw2ajgl", "dmw2ajic", "dmw2ajie", "dmw2ajij", "dmw2ajje", "dmw2ajtd", "dmw2akrz", "dmw2alja", "dmw2alje", "dmw2aljd", "dmw2ampl", "dmw2aocf", "dmw2aows", "dmw2aovh", "dmw2aper", "dmw2apbp", "dmw2apda", "amw2attx", "dmw2apbj", "dmw2apdr", "dmw2apae", "dmw2aqxh", "dmw2aqxj", "dmw2arbn", "dmw2arbq", "dmw2arbs", 
                    "emw2abgo", "emw2abjm", "emw2aboi", "emw2acnp", "emw2acsb", "emw2acuo", "emw2acur", "emw2acwi", "emw2acwp", "emw2adhj", "emw2adkf", "emw2aesn", "emw2aezn", "emw2agjb", "emw2agte", "emw2agui", "emw2ahir", "emw2ahjh", "emw2ahnb", "emw2ahrv", "emw2ahsv", "emw2aiau", "emw2aihf", "emw2aihk", "emw2aixf", "emw2aize", "imw2acty", "emw2aizd", "emw2ajew", "emw2ajhc", "emw2ajnp", "emw2ajqh", "emw2ajqk", "emw2ajxv", "emw2akgn", "emw2akmd", "emw2akqc", 
                    "fmw2aasb", "fmw2aays", "fmw2acll", "fmw2adaz", "fmw2adbb", "fmw2adba", "fmw2afwx", "fmw2ahpb", "fmw2ahwh", "fmw2ahxm", "fmw2ahvs", "fmw2aifl", "fmw2aiem", "fmw2aihw", "fmw2aihx", "fmw2aiic", "fmw2aiid", "fmw2ajsk", "fmw2ajrh", "imw2acux", "fmw2akeu", "fmw2akdp", "fmw2akfa", "fmw2aksp", "fmw2akss", "fmw2akvw", "fmw2alma", "fmw2alxb", "fmw2ajzh", "fmw2amgs", "fmw2amkz", "fmw2amkg", "fmw2ammb", "fmw2ampp", "fmw2aolu", "fmw2aohn", "fmw2aoqc", "fmw2aouu", "fmw2aovk", 
                    "gmw2aaoo", "gmw2abfp", "gmw2achj", "gmw2aduh", "gmw2ahwh", "gmw2adqa", "gmw2adtp", "gmw2ahxr", "gmw2aewd", "gmw2aewc", "gmw2afbv", "gmw2afbx", "gmw2afev", "gmw2afnb", "gmw2afwe", "gmw2afzf", "gmw2afzi", "gmw2ahdi", "gmw2aifk", "gmw2aifn", "gmw2aifo", "gmw2aiic", "_mw2aanz", "gmw2aijh", "gmw2aiqw", "gmw2aits", "gmw2aitt", "_mw2aaoc", "gmw2aiud", "_mw2aaod", "gmw2aiua", "gmw2aitw", "gmw2aiuo", "_mw2aaoe", "gmw2aiwk", "gmw2aixe", "gmw2ajcb", "gmw2ajrv", "gmw2alts", "gmw2amcd", "gmw2amdb", "gmw2amhc", "gmw2ammi", 
                    "hmw2aafp", "hmw2aaex", "hmw2aaec", "hmw2aaeb", "hmw2aaoe", "hmw2abue", "omw2abrj", "hmw2abxv", "hmw2aceq", "hmw2achm", "hmw2acsd", "hmw2adof", "hmw2aepo", "hmw2aerb", "hmw2aeyw", "hmw2afsk", "hmw2afuu", "hmw2agez", "hmw2agfa", "hmw2agfb", "hmw2agfc", "hmw2agfw", "hmw2agga", "hmw2ahcc", "hmw2ahgu", "hmw2ahhc", "hmw2ahhe", "hmw2ahhd", "hmw2ahhk", "hmw2aibp", "hmw2aidy", "hmw2aigv", "hmw2ajlp", "hmw2ajuz", "bmw2axdu", "omw2adcq", "hmw2akij", "omw2abrk", "hmw2akjq", "hmw2anol", 
                    "imw2aaco", "imw2aani", "imw2aann", "imw2abbr", "imw2aano", "imw2aanp", "imw2abbs", "imw2aaqg", "imw2aasg", "imw2aatw", "imw2abhe", "imw2abmf", "imw2abmh", "imw2abvm", "imw2acew", "imw2adft", "imw2adkn", "imw2aeeh", "imw2aevh", "imw2aeyz", "imw2afnf", "imw2afso", "imw2aftj", "imw2agdx", "imw2agdf", "imw2ageu", "imw2agej", "imw2agnq", "imw2agnr", "imw2agxa", "imw2ahdg", "imw2ahuj", "imw2ajdk", "imw2ajnp", 
                    "jmw2aaaw", "jmw2abcu", "jmw2acir", "jmw2acis", "jmw2acnx", 
                    "kmw2aagd", "kmw2aalv", "kmw2aalw", "kmw2aanr", "kmw2aavb", "kmw2acag", 
                    "lmw2acic", "lmw2acol", "lmw2acpb", "lmw2acyj", "lmw2adar", "lmw2aduk", "lmw2aebs", "lmw2aegm", "lmw2aegy", "lmw2aekv", "lmw2afel", "lmw2afff", "lmw2afes", "lmw2affa", "lmw2afft", "lmw2afpo", "lmw2aher", "lmw2ahet", "lmw2ahqd", "lmw2ahqf", "lmw2ahqh", "lmw2ahxa", "lmw2ahwz", "lmw2ahxj", "lmw2aifb", "lmw2aivi", "lmw2ajhp", "lmw2ajjm", "lmw2ajtj", "lmw2ajsb", "lmw2alfr", "lmw2alfs", 
                    "mmw2aamm", "mmw2aavb", "mmw2aavr", "mmw2aavq", "mmw2aawp", "mmw2abpr", "mmw2abps", "mmw2adab", "mmw2adiw", "mmw2adiy", "mmw2adrn", "mmw2adsh", "mmw2adzs", "mmw2adwq", "mmw2adwy", "mmw2afau", "fmw2akav", "nmw2aepw", "mmw2afgk", "tmw2agqi", "amw2asds", "nmw2aepv", "mmw2ahby", "mmw2aiht", "mmw2ailx", "mmw2ajde", "mmw2algs", "mmw2almn", "mmw2alnb", "mmw2ammx", "mmw2ammw", "mmw2aoii", "mmw2aosu", "mmw2aplh", "mmw2aqaf", "mmw2arpb", "mmw2ashs", "mmw2asil", 
                    "nmw2aaju", "nmw2aanb", "nmw2acni", "nmw2acqj", "nmw2adgc", "nmw2adwr", "nmw2aevg", "nmw2agas", "nmw2aghs", "nmw2ahwa", "nmw2ahxx", "nmw2ahvf", "nmw2ahvb", "nmw2ahvo", "nmw2ahvs", "nmw2ahvr", "nmw2ahvz", "nmw2ahxl", "nmw2aibz", "nmw2aich", "nmw2aicw", "nmw2aiqr", 
                    "omw2acdj", "omw2aeba", "omw2aegw", "omw2aeht", "omw2aedv", "omw2aehv", "omw2aegx", "omw2aecf", "omw2aexs", "omw2aeyh", "omw2afff", "omw2afqk", "omw2afzk", "omw2afzl", "omw2agmk", "omw2agmi", "omw2agpm", "omw2agpl", "omw2aiui", "omw2ajcf", 
                    "pmw2aabp", "pmw2aaca", "pmw2aafa", "pmw2aaiu", "pmw2aaoh", "pmw2aaxa", "pmw2abbn", "pmw2abdv", "pmw2abek", "pmw2abwz", "pmw2acln", "omw2addc", "pmw2acjs", "pmw2acll", "pmw2acop", "pmw2acva", "pmw2adax", "pmw2aday", "pmw2adgx", "pmw2adje", "pmw2adsb", "pmw2adsa", "pmw2adxa", "pmw2aegg", "pmw2aeob", "pmw2aeqi", "pmw2aeqj", "pmw2aeuj", "pmw2aevc", "pmw2aeuz", "pmw2afgh", "pmw2aggu", "pmw2agvx", "pmw2ahdw", "pmw2agwi", "pmw2agwl", "pmw2agyn", "pmw2agyy", "pmw2ahdd", "pmw2ahyk", "pmw2aibq", "pmw2ajkb", "pmw2akkn", "pmw2akom", "pmw2akrv", "pmw2amig", "pmw2amjt", 
                    "omw2agwl", "imw2adbv", "pmw2aoww", "pmw2aows", "pmw2aovn", "imw2aiov", "pmw2apcs", "pmw2apkc", "pmw2aqep", "pmw2aqin", "pmw2aril", "pmw2arqz", "pmw2arrf", "pmw2arrm", "pmw2arsb", "omw2addj", "pmw2arwi", "imw2adce", "tmw2alka", "bmw2ahxl", "pmw2arur", "pmw2ashj", "pmw2aswb", "pmw2auac", "pmw2auex", "pmw2auez", "pmw2auix", "pmw2auyb", "pmw2auxx", "pmw2auys", "pmw2axcg", "pmw2axch", "pmw2axia", "pmw2axic", "pmw2axie", "pmw2axsc", "pmw2axse", "pmw2ayhu", "amw2atta", "pmw2aygz", "pmw2ayhk", "pmw2aywy", "pmw2azgx", "omw2agwq", "pmw2azmd", "pmw2aznj", "pmw2azmm", "pmw2azng", "pmw2azmy", "pmw2aznk", "pmw2babm", "pmw2baih", "pmw2barh", "pmw2barf", "pmw2bauk", "pmw2bauq", "pmw2bbcd", "pmw2bbgi", "pmw2azvo", "pmw2bbiq", "pmw2bbhf", "pmw2bbkm", "pmw2bbuk", "pmw2bchz", "pmw2bcmu", "pmw2bcmv", "pmw2bcvp", "pmw2bcwh", "pmw2bdwb", "pmw2bdww", "pmw2beec", "pmw2beeh", "pmw2beef", "pmw2beei", "pmw2beqq", "pmw2bfae", "pmw2bfep", "pmw2bfda", "pmw2bfaf", 
                    "qmw2abbz", "qmw2abhj", "qmw2abok", "qmw2abpz", 
                    "rmw2aazr", "rmw2abwz", "rmw2acjo", "rmw2acke", "rmw2acvb", "rmw2adke", "rmw2admg", "rmw2admh", "fmw2akbe", "omw2abna", "omw2adig", "omw2adds", "rmw2adzl", "rmw2adzi", "rmw2aeso", "rmw2aesm", "rmw2afba", "rmw2afja", "rmw2afjv", "rmw2afjc", "rmw2afju", "rmw2afma", "rmw2afni", "rmw2acqm", "rmw2afnq", "rmw2agvw", "rmw2ahgt", "rmw2ahhw", "rmw2ahrz", "rmw2ajbj", "rmw2ajgt", "rmw2ajma", "rmw2ajmd", "rmw2ajsi", "rmw2ajsk", "rmw2akyk", "rmw2akcl", "rmw2akcg", "rmw2akfl", "rmw2akmj", "rmw2aksp", "rmw2akwo", "rmw2amav", "rmw2amra", "rmw2amvx", "rmw2amrw", "rmw2amsn", "omw2acxs", "rmw2amrv", "rmw2amwc", "rmw2amwr", "rmw2amxb", "rmw2amxa", "rmw2amyu", "rmw2anse", 
                    "smw2aacm", "smw2aact", "smw2aacu", "smw2aeaw", "smw2aeir", "smw2aeox", "smw2afyt", "smw2agaw", "smw2agcs", "smw2agfo", "smw2agfp", "smw2agfq", "smw2agfv", "smw2agfy", "smw2aggv", "smw2aghh", "smw2aghj", "smw2aghm", "smw2aghn", "smw2agif", "smw2agii", "smw2agij", "smw2agjf", "smw2agst", "smw2ahjz", "smw2ahwm", "smw2ahyt", "smw2ahzi", "smw2akce", "smw2aklx", "smw2aljn", "smw2alpy", "smw2alou", "smw2allo", "smw2almy", "smw2alnd", "smw2ammk", "smw2anru", "smw2anww", "smw2aont", "smw2aory", "smw2aozl", "smw2aozk", "smw2apbh", "smw2apfa", "smw2apem", "smw2apiu", "smw2apjp", "smw2appc", "smw2apnm", "smw2aqgk", "smw2arei", "smw2arol", "smw2ataj", "smw2atbt", "smw2atfw", "smw2atiu", "smw2atiw", "smw2atjb", "smw2atjc", "smw2atzc", "smw2aubn", "smw2aufn", "smw2aues", "smw2aufk", "smw2awhr", "smw2awna", "smw2awxz", "smw2axiq", "smw2axnn", "smw2axvz", "smw2ayxn", "_mw2abfl", "tmw2alis", "smw2azmw", "smw2aznw", "smw2bbsn", "smw2azmy", "smw2bakd", "smw2bbey", "smw2bbwf", "smw2bcco", "smw2bdis", "smw2bdiq", "smw2bdtv", "smw2beeq", "smw2bedo", "smw2begl", "smw2beyf", "smw2bfoo", "smw2bfsa", "smw2bfuy", "smw2bjpc", "smw2bjol", "smw2bjpf", "smw2bjuz", "_mw2abhi", "smw2bjvg", "smw2bjwi", "smw2bjwj", "smw2bjxf", "smw2bkwi", "smw2blen", "smw2blqs", "smw2blqt", "smw2bnwo", "smw2bnxo", "smw2bovj", "smw2bovi", "smw2bprx", "smw2bpzc", "smw2bpzu", "smw2bpzt", "smw2bqcg", "smw2bqob", "smw2bqpu", 
                    "tmw2aafy", "tmw2aafz", "tmw2aafx", "tmw2aaiy", "tmw2aajc", "tmw2aayz", "omw2adji", "tmw2abcz", "tmw2abeg", "tmw2abgs", "tmw2abgr", "tmw2abkc", "tmw2abil", "tmw2abhj", "tmw2abjk", "tmw2abpj", "tmw2aenq", "tmw2aeop", "tmw2ahad", "tmw2ahml", "tmw2ahnm", "tmw2ahnn", "tmw2ahrp", "tmw2ahrq", "tmw2aibd", "tmw2aioy", "tmw2aitu", "_mw2abin", "tmw2akel", "tmw2akfh", "tmw2akgi", "tmw2akfq", "tmw2albt", "tmw2alcx", "tmw2ambs", "tmw2ameh", "tmw2amhm", "tmw2ancf", "tmw2aobk", "tmw2aoqn", "tmw2aozw", "tmw2apdt", "tmw2apgl", "tmw2apjk", "tmw2apjn", "tmw2apjm", "tmw2apjp", "tmw2aqzi", "tmw2arox", "tmw2arqh", "tmw2arvj", "tmw2ascc", "tmw2asbl", "tmw2asen", "tmw2atrt", "tmw2auqb", "tmw2auqc", "umw2aejt", "imw2adlh", "umw2aest", "umw2aevr", "umw2afbe", "umw2ahjs", "umw2ahwm", "umw2ahwn", "umw2ahwp", "umw2aiwz", "umw2aixr", "vmw2aaig", "vmw2aauh", "vmw2aaut", "vmw2abcq", "vmw2abkx", "vmw2acdc", "vmw2acgj", "vmw2acfo", "vmw2acfr", "vmw2acgq", "vmw2adsn", "vmw2aejb", "vmw2aeod", 
                    "wmw2aaqz", "wmw2abfi", "wmw2abhv", "wmw2abiy", "wmw2abjr", "wmw2acsi", "wmw2adah", "wmw2aczq", "wmw2aevy", "wmw2aewc", "wmw2afvu", "wmw2aful", "wmw2afjz", "wmw2afth", "wmw2afym", "wmw2agvl", "imw2aayd", "amw2atuw", "wmw2agsf", "wmw2agwv", "wmw2ahxf", "gmw2ahml", "wmw2ajds", "imw2acoi", "imw2adew", "wmw2ajex", "omw2abmx", "umw2aieh", "wmw2ajem", "omw2abmc", "wmw2ajen", "wmw2ajfi", "wmw2ajis", "wmw2ajmp", "wmw2ajka", "wmw2ajfz", "wmw2ajlp", "wmw2ajhl", "wmw2ajmz", "wmw2ajjc", "wmw2ajzq", "wmw2ajzy", "wmw2ajzz", "wmw2ajzr", "wmw2akag", "wmw2akbl", "wmw2akcy", "wmw2akaa", "wmw2akau", "wmw2akbp", "wmw2akae", "wmw2akdc", "wmw2akbc", "wmw2akbe", "wmw2akdd", "wmw2akdf", "wmw2akah", "wmw2akbg", "wmw2akay", "wmw2akcz", "wmw2akab", "wmw2akbo", "wmw2akac", "wmw2akdb", "wmw2akad", "wmw2akba", "wmw2akbf", "wmw2akde", "wmw2akaf", "wmw2akak", "wmw2akal", "wmw2akbj", "wmw2akai", "wmw2akdg", "wmw2akat", "wmw2akax", "wmw2akbi", "wmw2akbn", "wmw2akda", 
                    "xmw2aakr", 
                    "ymw2abek", 
                    "zmw2aafj", "zmw2aamx" };

            // The category list is passed by ref into classSearchParameters, so both category
            // names travel with the single search parameter set built below.
            List<String> lstCategories = new List<string>();
            lstCategories.Add("Poetry");
            lstCategories.Add("Prose");

            // Assigning a new list discards whatever search parameters the engine held before.
            // After this method the engine holds exactly one parameter set, the heading search
            // built here, no matter what other searches had been set up earlier.
            classDictionarySearchEngine.lstSearchParameters = new List<classSearchParameters>();
            classDictionarySearchEngine.lstSearchParameters.Clear();

            // Combines the chosen dictionary, the two categories and enuSearchType.Heading into
            // the one parameter set. The dictionary and the category list are passed by ref, so
            // the constructor receives the caller's own variables.
            classSearchParameters cSearchParameters = new classSearchParameters(ref cDictionary, ref lstCategories, enuSearchType.Heading);

            classDictionarySearchEngine.lstSearchParameters.Add(cSearchParameters);

            // Builds a working list of ports so that both groups can be filled in one loop without
            // changing the groupbox's own lists.
            List<panelDefinitionPort> lstDefPorts = new List<panelDefinitionPort>();
            
            // Spare ports are added first and visible ports after them, so loop indexes run
            // through the spare ports before reaching the visible ones. The list takes the ports
            // that are in the two static lists at this moment; ports added to them later are not
            // filled by this call.
            lstDefPorts.AddRange(groupboxDefinitionPortsList.lstDefPorts_Spare);
            lstDefPorts.AddRange(groupboxDefinitionPortsList.lstDefPorts_Visible);

            // Each port gets its own independent random draw, so two ports can end up with the
            // same key, either by chance or because the array holds duplicates. If both port lists
            // are empty, the loop does not run, but the global state set above has still been
            // changed.
            for (int i = 0; i < lstDefPorts.Count; i++)
            {
                // A new list is made for each port so that no two ports share one result list;
                // each list holds exactly one result.
                List<classSearchResult> lstSearchResult = new List<classSearchResult>();

                // NextDouble returns a value in [0, 1). Multiplied by int.MaxValue and truncated,
                // this gives a non-negative int from 0 to 2147483646, and the modulo maps it to a
                // valid index from 0 to Length - 1. For example, a draw of 0.5 gives 1073741823,
                // and if the array held 1000 entries, 1073741823 % 1000 = 823. Because the value
                // is never negative and is reduced by the array length, the index always stays
                // within bounds.
                int k = (int)(rnd.NextDouble() * int.MaxValue) % (strarrWords.Length);
                // The chosen key replaces the value of strSearchWord for this port.
                strSearchWord = strarrWords[k];

                // Each result pairs the shared dictionary with one chosen key; every port's result
                // refers to the same dictionary object found above.
                classSearchResult cSearchResult = new classSearchResult(ref cDictionary, strSearchWord);

                lstSearchResult.Add(cSearchResult);

                // The port is taken from the combined list, so index i first covers the spare
                // ports and then the visible ones.
                panelDefinitionPort cPort = lstDefPorts[i];
                // The port's dictionary is assigned before Reset is called, so it is already in
                // place when the port receives its new result list.
                cPort.cDictionary = cDictionary;
                // Hands the port its one-item list, replacing what it showed before with the
                // random entry.
                cPort.Reset(lstSearchResult);
            }
        }

        #endregion



    }
}
