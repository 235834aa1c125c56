using System;
using System.Linq;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Fügt einen neuen Werkstoff dem System hinzu
        /// </summary>
        /// <param name="desc">Beschreibung des Werkstoffs</param>
        /// <param name="emod">E-Modul des Werkstoffs</param>
        /// <param name="poissonNumber">Poissonzahl des Werkstoffs</param>
        /// <param name="weightDens">Gewichtsdichte des Werkstoffs</param>
        /// <param name="alphaT">Wärmedehnung des Werkstoffs</param>
        /// <returns>Id des Werkstoffs</returns>
        public int AddMaterial(string desc, double emod, double poissonNumber, double weightDens, double alphaT)
        {
            try
            {
                Material newMat = new Material(this);

                newMat.Description = desc;
                newMat.ElasticModulus = emod;
                newMat.PoissonNumber = poissonNumber;
                newMat.WeightDensity = weightDens;
                newMat.AlphaT = alphaT;
                // The id is one above the highest id in the list, so it does not repeat one given
                // through the explicit overload: ids 1 and 3 given, the next is 4.
                newMat.MaterialId = materialList.Count == 0 ? 1 : materialList.Max(m => m.MaterialId) + 1;

                materialList.Add(newMat);

                return newMat.MaterialId;
            }
            catch (Exception e)
            {
                // -1 signals failure here, unlike 0 for nodes.
                return -1;
            }
        }

        /// <summary>
        /// Fügt einen bestehenden Werkstoff dem System hinzu
        /// </summary>
        /// <param name="matNr">Id des Werkstoffs</param>
        /// <param name="desc">Beschreibung des Werkstoffs</param>
        /// <param name="emod">E-Modul des Werkstoffs</param>
        /// <param name="poissonNumber">Poissonzahl des Werkstoffs</param>
        /// <param name="weightDens">Gewichtsdichte des Werkstoffs</param>
        /// <param name="alphaT">Wärmedehnung des Werkstoffs</param>
        public void AddMaterial(int matNr, string desc, double emod, double poissonNumber, double weightDens, double alphaT)
        {
            try
            {
                Material newMat = new Material(this);

                newMat.Description = desc;
                newMat.ElasticModulus = emod;
                newMat.PoissonNumber = poissonNumber;
                newMat.WeightDensity = weightDens;
                newMat.AlphaT = alphaT;
                // The id is taken as given and duplicates are not rejected.
                newMat.MaterialId = matNr;

                materialList.Add(newMat);
            }
            catch (Exception e)
            {
            }
        }

    }
}
