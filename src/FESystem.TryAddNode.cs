using System;
using System.Linq;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Versucht einen neuen Knoten dem System hinzu zu fügen
        /// </summary>
        /// <param name="x">Globale X-Koordinate des Knotens</param>
        /// <param name="y">Globale Y-Koordinate des Knotens</param>
        /// <param name="z">Globale Z-Koordinate des Knotens</param>
        /// <param name="tolerance">Toleranz wann ein Knoten als schon eingefügt gilt. je größer der Wert, desto eher wird ein Knoten als schon vorhanden angesehen</param>
        /// <returns>Die Nummer des Knotens. 0, wenn das Einfügen nicht geklappt hat</returns>
        public int TryAddNode(double x, double y, double z, double tolerance)
        {
            try
            {
                // The first node within tolerance on all three axes wins, so list order decides
                // which number is returned when several nodes are close.
                foreach (var n in nodeList)
                {
                    // The comparison is strict, so a tolerance of 0 or less never matches and
                    // every call appends a new node.
                    if (Math.Abs(n.X - x) < tolerance &&
                        Math.Abs(n.Y - y) < tolerance &&
                        Math.Abs(n.Z - z) < tolerance
                        )
                    {
                        return n.NodeNumber;
                    }
                }

                Node newNode = new Node(this);


                newNode.X = x;
                newNode.Y = y;
                newNode.Z = z;
                // The number is one above the highest number in the list, so it does not repeat a
                // number given explicitly.
                newNode.NodeNumber = nodeList.Count == 0 ? 1 : nodeList.Max(n => n.NodeNumber) + 1;
                nodeList.Add(newNode);
                return newNode.NodeNumber;
            }
            catch (Exception e)
            {
                // 0 is the failure value, so valid node numbers must start at 1.
                return 0;
            }
        }

        /// <summary>
        /// Versucht die Nummer des Knotens mit den gegebenen Koordinaten zu finden
        /// Es wird nur gefunden wenn die Koordinaten exakt überein stimmen.
        /// </summary>
        /// <param name="x">Globale X-Koordinate des gesuchten Knotens</param>
        /// <param name="y">Globale Y-Koordinate des gesuchten Knotens</param>
        /// <param name="z">Globale Z-Koordinate des gesuchten Knotens</param>
        /// <returns>Die Nummer des Knotens. 0, wenn Knoten nicht gefunden wurde</returns>
        public int TryGetNode(double x, double y, double z)
        {
            try
            {
                foreach (var n in nodeList)
                {
                    // Exact floating-point equality: 0.1 + 0.2 does not match 0.3, so the
                    // tolerance overload is needed for computed coordinates.
                    if (n.X == x &&
                        n.Y == y &&
                        n.Z == z
                        )
                    {
                        return n.NodeNumber;
                    }
                }

                // 0 means not found, the same value that is returned on an exception.
                return 0;
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// Versucht die Nummer des Knotens mit den gegebenen Koordinaten innerhalb der Toleranz zu finden
        /// </summary>
        /// <param name="x">Globale X-Koordinate des gesuchten Knotens</param>
        /// <param name="y">Globale Y-Koordinate des gesuchten Knotens</param>
        /// <param name="z">Globale Z-Koordinate des gesuchten Knotens</param>
        /// <param name="tolerance">Toleranz wann ein Knoten als schon eingefügt gilt. je größer der Wert, desto eher wird ein Knoten als schon vorhanden angesehen</param>
        /// <returns>Die Nummer des Knotens. 0, wenn Knoten nicht gefunden wurde</returns>
        public int TryGetNode(double x, double y, double z, double tolerance)
        {
            try
            {
                foreach (var n in nodeList)
                {
                    // Same matching rule as TryAddNode, so a number found here is the one
                    // TryAddNode would reuse.
                    if (Math.Abs(n.X - x) < tolerance &&
                        Math.Abs(n.Y - y) < tolerance &&
                        Math.Abs(n.Z - z) < tolerance
                        )
                    {
                        return n.NodeNumber;
                    }
                }

                return 0;
            }
            catch (Exception e)
            {
                return 0;
            }
        }

    }
}
