using System;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Fügt dem System einen Knoten hinzu
        /// </summary>
        /// <param name="nodeNr">Nummer des Knotens</param>
        /// <param name="x">Globale X-Koordinate des Knotens</param>
        /// <param name="y">Globale Y-Koordinate des Knotens</param>
        /// <param name="z">Globale Z-Koordinate des Knotens</param>
        public void AddNode(int nodeNr, double x, double y, double z)
        {
            try
            {
                Node newNode = new Node(this);

                newNode.X = x;
                newNode.Y = y;
                newNode.Z = z;
                // The caller's number is stored as given, with no duplicate check; the index
                // checks run during Check.
                newNode.NodeNumber = nodeNr;
                nodeList.Add(newNode);
            }
            catch(Exception e)
            {

            }

        }
    }
}
