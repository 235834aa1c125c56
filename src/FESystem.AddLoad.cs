using System;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Fügt eine neue Last dem System hinzu
        /// </summary>
        /// <param name="loadCase">Id des Lastfalls</param>
        /// <param name="loadType">Art der Last</param>
        /// <param name="start">Anfang der Last</param>
        /// <param name="end">Ende der Last</param>
        public void AddLoad(int loadCase, LoadType loadType, int start, int end, double val1, double val2, double val3, double val4, double val5, double val6)
        {
            try
            {
                // Loads refer to the load case by id; the id is not checked here.
                Load newLoad = new Load(this);

                newLoad.LType = loadType;
                newLoad.LoadCase = loadCase;
                // Start and end are stored as given, with no range check.
                newLoad.Start = start;
                newLoad.End = end;
                newLoad.Val1 = val1;
                newLoad.Val2 = val2;
                newLoad.Val3 = val3;
                newLoad.Val4 = val4;
                newLoad.Val5 = val5;
                newLoad.Val6 = val6;

                loadList.Add(newLoad);
            }
            catch (Exception e)
            {
            }
        }
    }
}
