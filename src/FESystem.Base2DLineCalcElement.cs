/*
 * Base2DLineCalcElement is the base for two-node calc elements in the plane. SetInternalVars
 * resolves both nodes through the node index, and Init and SetDGOF then read them, so it has to
 * run first; otherwise the null nodes make both methods fail silently and leave their defaults.
 * Init derives the length, the direction cosines l and m, and the angle alpha, while SetDGOF
 * collects the node DOF numbers and their complete indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Basiselement für die normale Behandlung von Linienelementen
        /// Die Länge und der Winkel zur X-Achse werden berechnet
        /// </summary>
        public abstract class Base2DLineCalcElement : Base2DCalcElement
        {
            /// <summary>
            /// Because alpha is acos(l), it lies between 0 and pi and loses the sign of the y
            /// direction, which m keeps: from (0,0) to (3,-4) the length is 5, l is 0.6, m is -0.8
            /// and alpha is about 0.927, the same angle as for (3,4).
            /// </summary>
            protected double alpha = 0;
            protected double length = 0;
            protected double l = 0;
            protected double m = 0;
            protected Node node1 = null;
            protected Node node2 = null;

            public Base2DLineCalcElement(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override bool DirectionNode()
            {
                return false;
            }

            public override int NumberOfNodes()
            {
                return 2;
            }

            public override void Init()
            {
                base.Init();

                try
                {
                    Vector<double> a = fe.N2v(node1);
                    Vector<double> b = fe.N2v(node2);

                    // Coinciding nodes give a length of 0, and the double divisions then yield NaN
                    // instead of throwing.
                    length = (b - a).L2Norm();
                    l = (b[0] - a[0]) / length;
                    m = (b[1] - a[1]) / length;

                    double cosAlpha = l;
                    alpha = Math.Acos(cosAlpha);
                }
                catch (Exception e)
                {

                }
            }

            // Sollte die Funktion überschrieben werden. Erst diese Funktion im abgeleiteten Element aufrufen.
            // Danach seine dgofs einpflegen
            public override void SetDGOF()
            {
                base.SetDGOF();

                try
                {
                    dgofList.AddRange(node1.DgofList.ToArray());
                    dgofList.AddRange(node2.DgofList.ToArray());

                    // Complete index = position in usedNodes times dgofPerNode plus i; with 3 per
                    // node, a node at position 2 adds 6, 7 and 8.
                    int nIndex = fe.usedNodes.IndexOf(node1.NodeNumber);

                    for (int i = 0; i < fe.dgofPerNode; i++)
                    {
                        dgofListComplete.Add(nIndex * fe.dgofPerNode + i);
                    }

                    nIndex = fe.usedNodes.IndexOf(node2.NodeNumber);

                    for (int i = 0; i < fe.dgofPerNode; i++)
                    {
                        dgofListComplete.Add(nIndex * fe.dgofPerNode + i);
                    }
                }
                catch (Exception e)
                {

                }
            }

            public override void SetInternalVars()
            {
                base.SetInternalVars();

                try
                {
                    // The cast throws for an element that is not an Element1D, and the catch then
                    // leaves both nodes null.
                    node1 = fe.nodeList[fe.nodeIndex[((Element1D)ele).Node1Number]];
                    node2 = fe.nodeList[fe.nodeIndex[((Element1D)ele).Node2Number]];

                }
                catch (Exception e)
                {

                }
            }

            public override double SelfWeight()
            {
                try
                {
                    double val = 0;

                    // Weight per length, taken as weight density times profile width; any
                    // exception, such as a missing material, returns 0.
                    val = mat.WeightDensity * prof.Width;

                    return val;
                }
                catch (Exception e)
                {
                    return 0;
                }
            }
        }
    }
}
