using System;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Fügt einen neuen Lagerfreiheitsgrad dem System hinzu
        /// </summary>
        /// <param name="node">Die Knotennnummer</param>
        /// <param name="tx">X-Richtung fixiert</param>
        /// <param name="ty">Y-Richtung fixiert</param>
        /// <param name="tz">Z-Richtung fixiert</param>
        /// <param name="rx">Rotation um X-Achse fixiert</param>
        /// <param name="ry">Rotation um Y-Achse fixiert</param>
        /// <param name="rz">Rotation um Z-Achse fixiert</param>
        public void AddBearing(int node, bool tx, bool ty, bool tz, bool rx, bool ry, bool rz)
        {
            try
            {
                Bearing nB = new Bearing(this);

                // Nodes are not checked for an existing bearing, so one node can get several
                // entries; TryAddBearing avoids this.
                nB.NodeNumber = node;
                nB.Tx = tx;
                nB.Ty = ty;
                nB.Tz = tz;
                nB.Rx = rx;
                nB.Ry = ry;
                nB.Rz = rz;
                bearingList.Add(nB);
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Versucht einen neuen Lagerfreiheitsgrad dem System hinzu zu fügen. Wenn der Knoten schon gelagert ist dann wird nur eine Änderung an den Freiheitsgraden vorgenommen
        /// </summary>
        /// <param name="node">Die Knotennnummer</param>
        /// <param name="tx">X-Richtung fixiert</param>
        /// <param name="ty">Y-Richtung fixiert</param>
        /// <param name="tz">Z-Richtung fixiert</param>
        /// <param name="rx">Rotation um X-Achse fixiert</param>
        /// <param name="ry">Rotation um Y-Achse fixiert</param>
        /// <param name="rz">Rotation um Z-Achse fixiert</param>
        public void TryAddBearing(int node, bool tx, bool ty, bool tz, bool rx, bool ry, bool rz)
        {
            try
            {
                Bearing nB = null;

                // Only the first bearing on the node is found and changed.
                foreach (var n in bearingList)
                {
                    if (n.NodeNumber == node)
                    {
                        nB = n;
                        break;
                    }
                }

                if (nB == null) // Lagerung ist im System noch nicht vorhanden
                {
                    nB = new Bearing(this);

                    nB.NodeNumber = node;
                    nB.Tx = tx;
                    nB.Ty = ty;
                    nB.Tz = tz;
                    nB.Rx = rx;
                    nB.Ry = ry;
                    nB.Rz = rz;
                    bearingList.Add(nB);
                }
                else // Lagerung ist schon vorhanden also einfach nur modifizieren
                {
                    // Every flag is overwritten, not combined with the old ones, so a false here
                    // frees a direction that was fixed before.
                    nB.Tx = tx;
                    nB.Ty = ty;
                    nB.Tz = tz;
                    nB.Rx = rx;
                    nB.Ry = ry;
                    nB.Rz = rz;
                }
            }
            catch (Exception e)
            {

            }
        }
    }
}
