using System;
using System.Linq;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Fügt ein neues Profil hinzu
        /// </summary>
        /// <param name="desc">Beschreibung des Profils</param>
        /// <param name="width">Breite des Profils</param>
        /// <param name="ix">Trägheitsmoment um x-Achse</param>
        /// <param name="iy">Trägheitsmoment um y-Achse</param>
        /// <param name="iz">Trägheitsmoment um z-Achse</param>
        /// <returns>Die Id des Profils</returns>
        public int AddProfile(string desc, double width, double ix, double iy, double iz)
        {
            try
            {
                Profile newProf = new Profile(this);

                newProf.Description = desc;
                newProf.Width = width;
                newProf.Ix = ix;
                newProf.Iy = iy;
                newProf.Iz = iz;
                // The id is one above the highest id in the list, so it does not clash with
                // profiles added under explicit ids.
                newProf.ProfileId = profileList.Count == 0 ? 1 : profileList.Max(p => p.ProfileId) + 1;

                profileList.Add(newProf);

                return newProf.ProfileId;
            }
            catch (Exception e)
            {
                // -1 signals failure.
                return -1;
            }
        }

        /// <summary>
        /// Fügt ein bestehendes Profil hinzu
        /// </summary>
        /// <param name="profNr">Die Id des Profils</param>
        /// <param name="desc">Beschreibung des Profils</param>
        /// <param name="width">Breite des Profils</param>
        /// <param name="ix">Trägheitsmoment um x-Achse</param>
        /// <param name="iy">Trägheitsmoment um y-Achse</param>
        /// <param name="iz">Trägheitsmoment um z-Achse</param>
        public void AddProfile(int profNr, string desc, double width, double ix, double iy, double iz)
        {
            try
            {
                Profile newProf = new Profile(this);

                newProf.Description = desc;
                newProf.Width = width;
                newProf.Ix = ix;
                newProf.Iy = iy;
                newProf.Iz = iz;
                // The id is stored as given and duplicates are allowed.
                newProf.ProfileId = profNr;

                profileList.Add(newProf);
            }
            catch (Exception e)
            {
            }
        }
    }
}
