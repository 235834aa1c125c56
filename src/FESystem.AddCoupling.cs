using System;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Fügt eine neue Kopplung hinzu
        /// </summary>
        /// <param name="node1">Knotennummer des ersten gekoppelten Knotens</param>
        /// <param name="node2">Knotennummer des zweiten gekoppelten Knotens</param>
        public void AddCoupling(int node1, int node2, bool tx, bool ty, bool tz, bool rx, bool ry, bool rz)
        {
            try
            {
                Coupling newCoupl = new Coupling(this);

                // Node numbers are not checked to exist or to differ here.
                newCoupl.Node1 = node1;
                newCoupl.Node2 = node2;
                newCoupl.Tx = tx;
                newCoupl.Ty = ty;
                newCoupl.Tz = tz;
                newCoupl.Rx = rx;
                newCoupl.Ry = ry;
                newCoupl.Rz = rz;

                // Duplicate couplings for the same node pair are appended as well.
                couplingList.Add(newCoupl);
            }
            catch (Exception e)
            {
            }
        }
    }
}
