/*
 * Base2D_3Node_CalcElement is the base for three-node plane calc elements. SetInternalVars
 * resolves the nodes through the node index and copies their X and Y values into xCoords and
 * yCoords, while Z is ignored. Init then builds the coordinate matrix P and the signed area, and
 * SetDGOF appends the DOF numbers of node1, node2 and node3 in that order, together with their
 * complete indexes. Both Init and SetDGOF read the nodes, so SetInternalVars must run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double.Factorization;
using MathNet.Numerics.LinearAlgebra.Double;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Basisklasse für alle Berrechnungselemente die eine Fläche / Membran bzw. ein Schalenelement
        /// darstellen und aus 3 Knoten bestehen.
        /// </summary>
        public abstract class Base2D_3Node_CalcElement : Base2DCalcElement
        {
            protected Node node1 = null;
            protected Node node2 = null;
            protected Node node3 = null;

            protected Matrix<double> P = null;
            protected double Area = 0;

            protected Vector<double> xCoords = null;
            protected Vector<double> yCoords = null;

            public Base2D_3Node_CalcElement(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override bool DirectionNode()
            {
                return false;
            }

            public override int NumberOfNodes()
            {
                return 3;
            }

            public override void Init()
            {
                base.Init();

                try
                {
                    Vector<double> a = fe.N2v(node1);
                    Vector<double> b = fe.N2v(node2);
                    Vector<double> c = fe.N2v(node3);

                    // P has rows [1, x, y], one for each node, so half of its determinant is the
                    // signed triangle area: positive for counterclockwise order, negative for
                    // clockwise. For (0,0), (1,0), (0,1) the determinant is 1 and Area is 0.5, and
                    // swapping node2 and node3 gives -0.5.
                    P = MathNet.Numerics.LinearAlgebra.Double.DenseMatrix.Create(3, 3, 1);
                    P[0, 1] = node1.X;
                    P[0, 2] = node1.Y;
                    P[1, 1] = node2.X;
                    P[1, 2] = node2.Y;
                    P[2, 1] = node3.X;
                    P[2, 2] = node3.Y;

                    Area = 0.5 * P.Determinant();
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
                    // The order node1, node2, node3 fixes the order of the rows and columns that
                    // this element contributes.
                    dgofList.AddRange(node1.DgofList.ToArray());
                    dgofList.AddRange(node2.DgofList.ToArray());
                    dgofList.AddRange(node3.DgofList.ToArray());

                    // This gives three blocks of dgofPerNode entries each; with 2 per node and
                    // nodes at positions 0, 3 and 1, the indexes are 0, 1, 6, 7, 2 and 3.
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

                    nIndex = fe.usedNodes.IndexOf(node3.NodeNumber);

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
                    // The cast throws for an element that is not an Element2D, and the catch then
                    // leaves the nodes and coordinates unset.
                    node1 = fe.nodeList[fe.nodeIndex[((Element2D)ele).Node1Number]];
                    node2 = fe.nodeList[fe.nodeIndex[((Element2D)ele).Node2Number]];
                    node3 = fe.nodeList[fe.nodeIndex[((Element2D)ele).Node3Number]];

                    // The coordinates are stored in node order, matching the rows of P.
                    xCoords = DenseVector.Create(3, 0);
                    xCoords[0] = node1.X;
                    xCoords[1] = node2.X;
                    xCoords[2] = node3.X;

                    yCoords = DenseVector.Create(3, 0);
                    yCoords[0] = node1.Y;
                    yCoords[1] = node2.Y;
                    yCoords[2] = node3.Y;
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

                    // Weight per area, taken as weight density times profile width; any exception
                    // returns 0.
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
