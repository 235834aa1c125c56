using System;
using System.Linq;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Fügt einen neuen Lastfall dem System hinzu
        /// </summary>
        /// <param name="desc">Beschreibung des Lastfalls</param>
        /// <returns>Id des Lastfalls</returns>
        public int AddLoadCase(string desc)
        {
            try
            {
                LoadCase newLc = new LoadCase(this);

                newLc.Description = desc;
                // The id is one above the highest id in the list, so it does not clash with load
                // cases added under explicit ids.
                newLc.Id = loadcaseList.Count == 0 ? 1 : loadcaseList.Max(l => l.Id) + 1;

                loadcaseList.Add(newLc);

                return newLc.Id;
            }
            catch (Exception e)
            {
                // -1 signals failure.
                return -1;
            }
        }

        /// <summary>
        /// Fügt einen bestehenden Lastfall dem System hinzu
        /// </summary>
        /// <param name="lcNr">Id des Lastfalls</param>
        /// <param name="desc">Beschreibung des Lastfalls</param>
        public void AddLoadCase(int lcNr, string desc)
        {
            try
            {
                LoadCase newLc = new LoadCase(this);

                newLc.Description = desc;
                // The id is stored as given, with no duplicate check.
                newLc.Id = lcNr;

                loadcaseList.Add(newLc);
            }
            catch (Exception e)
            {
            }
        }
    }
}
