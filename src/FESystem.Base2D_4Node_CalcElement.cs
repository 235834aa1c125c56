/*
 * Base2D_4Node_CalcElement is the base for four-node plane calc elements. SetInternalVars resolves
 * the four nodes through the node index and copies their X and Y values into xCoords and yCoords
 * in node order. Init then gathers the nodes into a list of their own, and SetDGOF appends each
 * node's DOF numbers and complete indexes in order from node1 to node4. Both methods read the
 * nodes, so SetInternalVars has to run before them, otherwise they fail silently.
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
        public abstract partial class Base2D_4Node_CalcElement : Base2DCalcElement
        {
            protected Node node1 = null;
            protected Node node2 = null;
            protected Node node3 = null;
            protected Node node4 = null;
            protected Vector<double> xCoords = null;
            protected Vector<double> yCoords = null;
            /// <summary>
            /// This list belongs to the element and is separate from the system's node list; it
            /// holds the element's four nodes in order, which is the form that
            /// Area(List&lt;Node&gt;) takes.
            /// </summary>
            protected List<Node> nodeList = null;

            public Base2D_4Node_CalcElement(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override bool DirectionNode()
            {
                return false;
            }

            public override int NumberOfNodes()
            {
                return 4;
            }

            public override void Init()
            {
                base.Init();

                try
                {
                    Vector<double> a = fe.N2v(node1);
                    Vector<double> b = fe.N2v(node2);
                    Vector<double> c = fe.N2v(node3);
                    Vector<double> d = fe.N2v(node4);

                    // Built anew on every Init, so calling Init again does not add the nodes a
                    // second time.
                    nodeList = new List<Node>();

                    nodeList.Add(node1);
                    nodeList.Add(node2);
                    nodeList.Add(node3);
                    nodeList.Add(node4);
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
                    // The order node1 to node4 fixes the order of the rows and columns that this
                    // element contributes.
                    dgofList.AddRange(node1.DgofList.ToArray());
                    dgofList.AddRange(node2.DgofList.ToArray());
                    dgofList.AddRange(node3.DgofList.ToArray());
                    dgofList.AddRange(node4.DgofList.ToArray());

                    // With 3 per node and nodes at positions 0, 1, 4 and 5, the complete indexes
                    // run 0 to 2, 3 to 5, 12 to 14 and 15 to 17.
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

                    nIndex = fe.usedNodes.IndexOf(node4.NodeNumber);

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
                    node4 = fe.nodeList[fe.nodeIndex[((Element2D)ele).Node4Number]];

                    xCoords = DenseVector.Create(4, 0);
                    xCoords[0] = node1.X;
                    xCoords[1] = node2.X;
                    xCoords[2] = node3.X;
                    xCoords[3] = node4.X;

                    yCoords = DenseVector.Create(4, 0);
                    yCoords[0] = node1.Y;
                    yCoords[1] = node2.Y;
                    yCoords[2] = node3.Y;
                    yCoords[3] = node4.Y;
                }
                catch (Exception e)
                {

                }
            }
        }
    }
}
