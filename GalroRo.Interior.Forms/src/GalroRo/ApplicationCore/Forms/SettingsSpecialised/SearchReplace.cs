/*
 * Copies the search/replace dialog's options to and from a Setting subtree at the given path.
 * Loading passes a fallback value with each key it reads. Saving clears the subtree's children
 * first, then writes the current values. The replace history is read and written only when
 * bIncReplace is true.
 */
using System.Windows.Forms;
using GalroRo.Interior.Settings;
using GalroRo.Interior.Forms.Dialogs;
using SearchReplaceDialog = GalroRo.Interior.Forms.Dialogs.SearchReplace;

namespace GalroRo.ApplicationCore.Forms.SettingsSpecialised
{
    public class SearchReplace
    {
        public static void SearchReplace_LoadSettings(Setting ssSettings, string strPath, SearchReplaceDialog srdSearchReplace, bool bIncReplace)
        {
            Setting ssTemp = ssSettings.AddPath(strPath);

            srdSearchReplace.FindWhatMRU = ssTemp.GetValue<string>("FindWhatMRU", string.Empty);
            if (bIncReplace)
                srdSearchReplace.ReplaceWithMRU = ssTemp.GetValue<string>("ReplaceWithMRU", string.Empty);
            srdSearchReplace.WholeWordOnly = ssTemp.GetValue<bool>("WholeWordOnly", false);
            srdSearchReplace.MatchCase = ssTemp.GetValue<bool>("MatchCase", false);
            // The generic type argument is inferred from the enum default here, so the stored
            // value is read as Meathod.
            srdSearchReplace.SearchMeathod = ssTemp.GetValue("Meathod", SearchReplaceDialog.Meathod.Normal);

        }

        public static void SearchReplace_SaveSettings(Setting ssSettings, string strPath, SearchReplaceDialog srdSearchReplace, bool bIncReplace)
        {
            Setting ssTemp = ssSettings.AddPath(strPath);
            // Clearing first drops keys left from earlier saves, such as ReplaceWithMRU when
            // bIncReplace is now false.
            ssTemp.Children.Clear();

            ssTemp["FindWhatMRU"] = srdSearchReplace.FindWhatMRU;
            if (bIncReplace)
                ssTemp["ReplaceWithMRU"] = srdSearchReplace.ReplaceWithMRU;
            ssTemp["WholeWordOnly"] = srdSearchReplace.WholeWordOnly;
            ssTemp["MatchCase"] = srdSearchReplace.MatchCase;
            ssTemp["Meathod"] = srdSearchReplace.SearchMeathod;

        }
    }
}
