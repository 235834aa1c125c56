/*
 * Splits a load segment that crosses an element into per-node factors, keeps per-load-case vectors
 * with their summary figures, and defines element and material data holders. For the split, each
 * crossing of an element edge is stored as an EdgeCutInfo in cutInfo. LineLoadInfo.Calc then picks
 * two points from those records and takes their midpoint. It weights that midpoint onto the
 * element's nodes as NodeLoadInfo entries, by distance for four-node elements and by sub-triangle
 * area for three-node ones. LoadCase stores vectors through its properties, and FillResults must
 * run before its sums, minima and maxima are read. The elements find node coordinates by mapping a
 * node number through feSystem.nodeIndex into feSystem.nodeList.
 */
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharpFELib
{
    public partial class FESystem
    {


        public partial class LineLoadInfo : BaseSystemData
        {
            /// <summary>
            /// Rebuilds nodeLoadInfo from cutInfo and returns whether two usable points were found.
            /// It gets n1 and n2 in one of two ways: through feSystem.getBorderPoints for the one
            /// edge flagged isIdentical, or from the startPoint of two selected cut records. It
            /// then stores their distance in length and their midpoint in midpoint, and spreads the
            /// midpoint over the element's nodes. Every path that fails returns false, and so does
            /// any exception thrown on the way, because it is caught below.
            /// </summary>
            public bool Calc()
            {
                try
                {

                    // The list is replaced before any check, so every early return false below
                    // leaves it empty rather than holding factors from an earlier call.
                    nodeLoadInfo = new List<NodeLoadInfo>();

                    // At least two cut records are required; a null list, an empty list or a
                    // single record gives false without touching length or midpoint.
                    if(cutInfo == null || cutInfo.Count <= 1)
                    {
                        return false;
                    }

                    int cnt_real_cut = 0;
                    int cnt_nanless = 0;
                    EdgeCutInfo e1 = null;
                    EdgeCutInfo e21 = null;
                    EdgeCutInfo e22 = null;

                    // Counts the records flagged isIdentical and keeps the last such record in e1.
                    // The real-cut count is gathered in the same pass.
                    foreach(EdgeCutInfo e in cutInfo)
                    {

                        if (e.isIdentical)
                        {
                            cnt_nanless++;
                            e1 = e;
                        }
                        
                        if(e.isIdentical == false && e.realCut == true)
                        {
                            cnt_real_cut++;
                        }
                    }

                    // More than one flagged record is rejected with false, so the flagged-edge
                    // path always works on exactly one edge.
                    if(cnt_nanless > 1)
                    {
                        return false;
                    }

                    // With exactly one flagged record, the load goes straight onto that edge's own
                    // two nodes and the other records are not consulted.
                    if(cnt_nanless == 1)
                    {
                        // kein echter Schnitt zwischen den beiden Kanten -> direkt fuer die beiden Knoten die Lastsumme bestimmen
                        
                        int key1 = e1.start.NodeNumber;
                        int key2 = e1.end.NodeNumber;
                        // The node pair is looked up in load.nodePairList in both orders. If (12,
                        // 7) or (7, 12) is already listed, false is returned, so the same edge is
                        // handled at most once per load.
                        if (!load.nodePairList.Contains(new KeyValuePair<int, int>(key1, key2)) && !load.nodePairList.Contains(new KeyValuePair<int, int>(key2, key1)))
                        {
                            // The pair is stored in start-end order before getBorderPoints runs,
                            // so it stays registered even if that call throws and Calc ends in the
                            // catch.
                            load.nodePairList.Add(new KeyValuePair<int, int>(key1, key2));

                            EdgeCutInfo e = e1;

                            // getBorderPoints gets the edge's nodes and the segment's loadStart
                            // and loadEnd, and writes the two bounding points into the n1 and n2
                            // fields by reference.
                            feSystem.getBorderPoints(e.start, e.end, e.loadStart, e.loadEnd, ref n1, ref n2);
                        }
                        else
                        {
                            return false;
                        }

                    }
                    else
                    {
                        // es wird ein Abschnitt betrachtet, 
                        // von diesem die ersten beiden echten Schnittpunkte herausfiltern
                        // und diese als Berechnungsgrundlage nehmen
                        
                        if(cutInfo.Count == 2) // es gibt nur zwei reale Schnittpunkte (wenn die Elementkante nicht an der Kante einer ANSYS-LineLoad angrenzt)
                        {
                            // Exactly two records are used as they are. Each startPoint is either
                            // the real cut point or the segment end nearer to it, as chosen in
                            // EdgeCutInfo's constructor.
                            n1 = cutInfo[0].startPoint;
                            n2 = cutInfo[1].startPoint;

                            e21 = cutInfo[0];
                            e22 = cutInfo[1];
                        }
                        else if (cutInfo.Count > 2) // es gibt mehr als zwei reale Schnittpunkte
                        {

                            // With more than two records, e21 is the first one. list_e gathers it
                            // together with every later record whose cut point comparePoint
                            // reports as equal to e21.cut (with 1e-05 passed), so those duplicates
                            // cannot become e22.
                            List<EdgeCutInfo> list_e = new List<EdgeCutInfo>();

                            e21 = cutInfo[0];
                            list_e.Add(e21);

                            // die Schnittpunkte der Kante, die mit den des ersten Schnittpunkts übereinstimmen
                            for(int i=1; i<cutInfo.Count; i++)
                            {
                                EdgeCutInfo curr = cutInfo[i];

                                if (feSystem.comparePoint(e21.cut, curr.cut, 1e-05))
                                {
                                    list_e.Add(curr);
                                }
                            }

                            // die Schnittpunkte, die keine Übereinstimmung mit dem ersten Schnittpunkt haben, 
                            // dessen Kanten werden direkt noch aufgenommen 

                            foreach(EdgeCutInfo curr in cutInfo)
                            {
                                // e22 is the first record in list order that is not in list_e,
                                // which is the first one whose cut point differs from e21's; the
                                // loop stops there.
                                if (!list_e.Contains(curr))
                                {
                                    e22 = curr;
                                    list_e.Add(e22);
                                    break;
                                }
                            }

                            // If every record matched the first cut point, there is no second
                            // point and Calc ends with false.
                            if (e22 == null)
                                return false;

                            n1 = e21.startPoint;
                            n2 = e22.startPoint;
                        }


                    }

                    // length is the distance between the two chosen points, whichever path
                    // supplied them. It is also kept on the object for use outside this method.
                    length = feSystem.distance(n1, n2);

                    // A segment shorter than 1e-05 in either sign, for example n1 and n2 on the
                    // same spot, returns false before any node factor is written.
                    if (Math.Abs(length) < 1e-05)
                        return false;

                    // The midpoint of n1 and n2 is the single point whose position decides how the
                    // load is shared among the element's nodes.
                    midpoint = feSystem.midpoint(n1, n2);

                    // nun muessen die Knoten fuer die Elementkante (!) bestimmt werden, 
                    // in die die Last eingeleitet werden soll.

                    BaseElement element = feSystem.elementList[feSystem.eleIndex[ele]];

                    // The element comes from mapping ele through eleIndex into elementList. Only
                    // node counts 4 and 3 produce factors; any other count reaches the final
                    // return true with nodeLoadInfo still empty.
                    if(element.NodeCount() == 4)
                    {
                        // Flagged-edge case: each of the edge's two nodes gets 1 - s/(s1+s2) from
                        // the midpoint's distances to them, so the nearer node gets more and f1 +
                        // f2 = 1. Example: s1 = 1 and s2 = 3 give f1 = 0.75 on e1.start and f2 =
                        // 0.25 on e1.end.
                        if(cnt_nanless == 1)
                        {
                            // Die Last wird entweder direkt in nanless-Kante eingeleitet oder in eine Kante
                            // des Rechtecks ohne nanless-Kante.

                            double s1 = feSystem.distance(midpoint, e1.start);
                            double s2 = feSystem.distance(midpoint, e1.end);

                            double f1 = 1-s1/(s1+s2);
                            double f2 = 1 - s2 / (s1 + s2);

                            NodeLoadInfo nli1 = new NodeLoadInfo(e1.start.NodeNumber, f1);
                            NodeLoadInfo nli2 = new NodeLoadInfo(e1.end.NodeNumber, f2);

                            nodeLoadInfo.Add(nli1);
                            nodeLoadInfo.Add(nli2);
                        }
                        else
                        {
                            // Two-record case: f1 and f2 split the load between the edges of e21
                            // and e22, using the midpoint's distances to their cut points in the
                            // same 1 - s/(s1+s2) way as above.
                            double s1 = feSystem.distance(midpoint, e21.cut);
                            double s2 = feSystem.distance(midpoint, e22.cut);

                            double f1 = 1 - s1/(s1+s2);
                            double f2 = 1 - s2 / (s1 + s2);

                            // Within each edge, the share is split again by the cut's distances to
                            // the edge's start and end nodes, so r1 + r2 = 1 and r3 + r4 = 1
                            // before scaling.
                            double r1 = 1 - e21.distStart / (e21.distStart + e21.distEnd);
                            double r2 = 1 - e21.distEnd / (e21.distStart + e21.distEnd);

                            double r3 = 1 - e22.distStart / (e22.distStart + e22.distEnd);
                            double r4 = 1 - e22.distEnd / (e22.distStart + e22.distEnd);

                            // Scaling by f1 and f2 makes the four factors sum to f1 + f2 = 1.
                            // Example: f1 = 0.6, with e21 at distStart = 1 and distEnd = 3, gives
                            // r1 = 0.75 × 0.6 = 0.45 and r2 = 0.25 × 0.6 = 0.15.
                            r1 *= f1;
                            r2 *= f1;

                            r3 *= f2;
                            r4 *= f2;

                            // When both edges share a node, that node number appears in two
                            // entries; they are added separately and not merged here.
                            NodeLoadInfo nli1 = new NodeLoadInfo(e21.start.NodeNumber, r1);
                            NodeLoadInfo nli2 = new NodeLoadInfo(e21.end.NodeNumber, r2);
                            NodeLoadInfo nli3 = new NodeLoadInfo(e22.start.NodeNumber, r3);
                            NodeLoadInfo nli4 = new NodeLoadInfo(e22.end.NodeNumber, r4);
                            nodeLoadInfo.Add(nli1);
                            nodeLoadInfo.Add(nli2);
                            nodeLoadInfo.Add(nli3);
                            nodeLoadInfo.Add(nli4);

                            // Interpolationsfaktor für Knoten aufgrund der Distanz vom Knoten zur Mitte (Vier Knoten)
                        }

                    }else if(element.NodeCount() == 3)
                    {
                        
                        // Für dreieckige Elemente berechnung der Flaechen von Dreiecken;
                        // die Teilflaeche zum gegenueberliegenden Knoten wird gewichtet;
                        // Die Summe der Teilflaechen ergibt immer die Gesamte Flaeche

                        Element2D e2d = element as Element2D;

                        // Triangle case: N2v turns the three node numbers, and the midpoint node
                        // itself, into coordinate vectors for triangleArea. Only nodes 1 to 3 of
                        // the element are used, whatever it holds in further slots.
                        Vector<double> e2d_n1 = feSystem.N2v(e2d.Node1Number);
                        Vector<double> e2d_n2 = feSystem.N2v(e2d.Node2Number);
                        Vector<double> e2d_n3 = feSystem.N2v(e2d.Node3Number);
                        Vector<double> midpointv = feSystem.N2v(midpoint);

                        // A3 is the whole element's area and the common divisor of all three
                        // factors.
                        double A3 = feSystem.triangleArea(e2d_n1, e2d_n2, e2d_n3);

                        // Each sub-triangle pairs one element edge with the midpoint, and its area
                        // goes to the node opposite that edge. So node 1 gets A2 (edge 2-3), node
                        // 2 gets A3p (edge 3-1) and node 3 gets A1 (edge 1-2).
                        double A1 = feSystem.triangleArea(e2d_n1, e2d_n2, midpointv);
                        double A2 = feSystem.triangleArea(e2d_n2, e2d_n3, midpointv);
                        double A3p = feSystem.triangleArea(e2d_n3, e2d_n1, midpointv);

                        // Example: with the midpoint at the centroid, each sub-triangle has a
                        // third of A3, so every node gets factor 1/3.
                        NodeLoadInfo nli1 = new NodeLoadInfo(e2d.Node1Number, A2 / A3);
                        NodeLoadInfo nli2 = new NodeLoadInfo(e2d.Node2Number, A3p / A3);
                        NodeLoadInfo nli3 = new NodeLoadInfo(e2d.Node3Number, A1 / A3);

                        nodeLoadInfo.Add(nli1);
                        nodeLoadInfo.Add(nli2);
                        nodeLoadInfo.Add(nli3);

                    }

                    // True means two points were chosen and, for 3- or 4-node elements, their
                    // factors were added.
                    return true;
                }
                catch(Exception e)
                {
                    // Any exception, for example a failed lookup through eleIndex or a null record
                    // field, ends the calculation with false.
                    return false;
                }
            }
        }

        /// <summary>
        /// Records one crossing between an element edge (start to end) and the segment loadStart to
        /// loadEnd. It holds the crossing point, whether it is a real intersection, and the point
        /// that Calc takes as the segment's end inside the element.
        /// </summary>
        public class EdgeCutInfo : BaseSystemData
        {
            /// <summary>
            /// start and end are the edge's nodes whose NodeNumber values receive factors in Calc.
            /// cut is the point compared between records and measured to the midpoint.
            /// </summary>
            public Node start = null;
            public Node end = null;
            public Node cut = null;
            /// <summary>
            /// startPoint is never passed in; the full constructor derives it from realCut, cut and
            /// the segment ends.
            /// </summary>
            public Node startPoint = null;
            /// <summary>
            /// realCut is kept as given. In the constructor it decides whether cut itself or a
            /// segment end becomes startPoint.
            /// </summary>
            public Boolean realCut = false;
            public Node loadStart = null;
            public Node loadEnd = null;
            /// <summary>
            /// A record with isIdentical set makes Calc load that edge's two nodes directly; Calc
            /// accepts at most one such record per list.
            /// </summary>
            public Boolean isIdentical = false;
            /// <summary>
            /// distStart and distEnd are the distances from cut to start and to end. Calc turns
            /// them into the split of an edge's share between its two nodes, and they stay 0 until
            /// the full constructor sets them.
            /// </summary>
            public double distStart = 0;
            public double distEnd = 0;

            /// <summary>
            /// Leaves every field at its default, so startPoint is null and both distances are 0
            /// unless set afterwards.
            /// </summary>
            public EdgeCutInfo(FESystem feSystem) : base(feSystem)
            {
            }

            /// <summary>
            /// Stores the given values and then derives startPoint, distStart and distEnd from
            /// them.
            /// </summary>
            public EdgeCutInfo(FESystem feSystem, Node start, Node end, Node cut, Boolean realCut, Node loadStart, Node loadEnd, Boolean isIdentical) : base(feSystem)
            {
                // Any exception is swallowed. Fields assigned before it keep their values, and the
                // rest stay null or 0.
                try
                {
                    this.start = start;
                    this.end = end;
                    this.cut = cut;
                    this.realCut = realCut;
                    this.loadStart = loadStart; // Anfangspunkt der Kante
                    this.loadEnd = loadEnd; // Endpunkt der Kante
                    this.isIdentical = isIdentical;

                    if (!realCut) // Es wurde noch kein Schnittpunktermittelt: 'cut' ist ein Endpunkt der Kante
                    {

                        // The segment end nearer to cut in 2D wins, and a tie goes to loadEnd.
                        // Example: cut 2 units from loadStart and 5 from loadEnd gives startPoint
                        // = loadStart.
                        if (feSystem.distance2D(cut, loadStart) < feSystem.distance2D(cut, loadEnd))
                        {
                            startPoint = loadStart;
                        }
                        else
                        {
                            startPoint = loadEnd;
                        }

                    }
                    else // es wurde ein realer Schnittpunkt ermittelt: 'cut' ist ein Schnittpunkt 
                    {
                        startPoint = cut;
                    }

                    // These distances use feSystem.distance, while the choice of startPoint above
                    // uses distance2D.
                    distStart = feSystem.distance(cut, start);
                    distEnd = feSystem.distance(cut, end);

                }
                catch (Exception e)
                {
                
                }


            }
        }

        /// <summary>
        /// Pairs a node number with the fraction of a load given to it. The parameterless
        /// constructor leaves the marker values -1 and 0.0.
        /// </summary>
        public class NodeLoadInfo
        {
            public int nodeNumber = -1;
            public double factor = 0.0;

            public NodeLoadInfo()
            {

            }


            public NodeLoadInfo(int nodeNumber, double factor) 
            {
                this.nodeNumber = nodeNumber;
                this.factor = factor;
            }
        }

        /// <summary>
        /// Holds one load case's vectors. After FillResults it also holds sums of loads and forces
        /// and the range of results, each kept per component.
        /// </summary>
        public class LoadCase : BaseSystemData
        {

            /// <summary>
            /// id and desc are the only state the copy constructor carries over.
            /// </summary>
            protected int id = -1;
            protected String desc = "";

            /// <summary>
            /// FillResults reads only loadVect_complete, forces and resultVect_complete; loadVect,
            /// resultVect and resultMatrix are just stored and returned.
            /// </summary>
            protected Vector<double> loadVect = null;
            protected Vector<double> loadVect_complete = null;
            protected Vector<double> resultVect = null;
            protected Vector<double> resultVect_complete = null;
            protected Vector<double> forces = null;
            protected Matrix<double> resultMatrix = null;

            /// <summary>
            /// The sums, minima and maxima are outputs of FillResults. Minima start at
            /// double.MaxValue and maxima at double.MinValue, so that the first value seen replaces
            /// them.
            /// </summary>
            protected double loadSumTx = 0;
            protected double loadSumTy = 0;
            protected double loadSumTz = 0;
            protected double loadSumRx = 0;
            protected double loadSumRy = 0;
            protected double loadSumRz = 0;

            protected double forcesSumTx = 0;
            protected double forcesSumTy = 0;
            protected double forcesSumTz = 0;
            protected double forcesSumRx = 0;
            protected double forcesSumRy = 0;
            protected double forcesSumRz = 0;

            protected double minTx = double.MaxValue;
            protected double minTy = double.MaxValue;
            protected double minTz = double.MaxValue;
            protected double minRx = double.MaxValue;
            protected double minRy = double.MaxValue;
            protected double minRz = double.MaxValue;

            protected double maxTx = double.MinValue;
            protected double maxTy = double.MinValue;
            protected double maxTz = double.MinValue;
            protected double maxRx = double.MinValue;
            protected double maxRy = double.MinValue;
            protected double maxRz = double.MinValue;
            

            public LoadCase(FESystem feSystem) : base(feSystem)
            {

            }

            /// <summary>
            /// Copies only id and desc; the copy's vectors, matrix and statistics start at null, 0
            /// or the initial extremes.
            /// </summary>
            public LoadCase(FESystem feSystem, LoadCase orig) : base(feSystem)
            {
                id = orig.id;
                desc = orig.desc;
            }

            public int Id
            {
                get
                {
                    return id;
                }
                set
                {
                    id = value;
                }
            }

            public String Description
            {
                get
                {
                    return desc;
                }
                set
                {
                    desc = value;
                }
            }

            public Vector<double> LoadVect
            {
                get
                {
                    return loadVect;
                }
                set
                {
                    loadVect = value;
                }
            }

            public Vector<double> LoadVect_Complete
            {
                get
                {
                    return loadVect_complete;
                }
                set
                {
                    loadVect_complete = value;
                }
            }

            public Vector<double> ResultVect
            {
                get
                {
                    return resultVect;
                }
                set
                {
                    resultVect = value;
                }
            }

            public Vector<double> ResultVect_Complete
            {
                get
                {
                    return resultVect_complete;
                }
                set
                {
                    resultVect_complete = value;
                }
            }

            public Vector<double> Forces
            {
                get
                {
                    return forces;
                }
                set
                {
                    forces = value;
                }
            }

            public Matrix<double> ResultMatrix
            {
                get
                {
                    return resultMatrix;
                }
                set
                {
                    resultMatrix = value;
                }
            }
        
            /// <summary>
            /// Rebuilds all statistics from scratch. It resets them, pins the components the DGOF
            /// type lacks to 0, sums loadVect_complete and forces per component, and takes the min
            /// and max of resultVect_complete. The component of index i is given by i mod n, where
            /// n is the number of components in the type.
            /// </summary>
            public void FillResults()
            {
                try
                {

                    // Resetting first means a repeated call after the vectors change does not add
                    // onto the old sums.
                    loadSumTx = 0;
                    loadSumTy = 0;
                    loadSumTz = 0;
                    loadSumRx = 0;
                    loadSumRy = 0;
                    loadSumRz = 0;

                    forcesSumTx = 0;
                    forcesSumTy = 0;
                    forcesSumTz = 0;
                    forcesSumRx = 0;
                    forcesSumRy = 0;
                    forcesSumRz = 0;

                    minTx = double.MaxValue;
                    minTy = double.MaxValue;
                    minTz = double.MaxValue;
                    minRx = double.MaxValue;
                    minRy = double.MaxValue;
                    minRz = double.MaxValue;

                    maxTx = double.MinValue;
                    maxTy = double.MinValue;
                    maxTz = double.MinValue;
                    maxRx = double.MinValue;
                    maxRy = double.MinValue;
                    maxRz = double.MinValue;

                    // Components that the DGOF type does not carry get min and max 0 instead of
                    // the initial extremes, and the loops below never touch them, so their getters
                    // read 0. DGOF6_TxTyTzRxRyRz carries all six components, so nothing is pinned
                    // for it.
                    if(feSystem.DgofType == DGOF.DGOF2_TxTy)
                    {
                        minTz = 0;
                        minRx = 0;
                        minRy = 0;
                        minRz = 0;

                        maxTz = 0;
                        maxRx = 0;
                        maxRy = 0;
                        maxRz = 0;
                    }else if(feSystem.DgofType == DGOF.DGOF2_TyRx)
                    {
                        minTx = 0;
                        minTz = 0;
                        minRy = 0;
                        minRz = 0;

                        maxTx = 0;
                        maxTz = 0;
                        maxRy = 0;
                        maxRz = 0;
                    }else if(feSystem.DgofType == DGOF.DGOF3_TxTyRx)
                    {
                        minTz = 0;
                        minRy = 0;
                        minRz = 0;

                        maxTz = 0;
                        maxRy = 0;
                        maxRz = 0;
                    }else if(feSystem.DgofType == DGOF.DGOF3_TxTyTz)
                    {
                        minRx = 0;
                        minRy = 0;
                        minRz = 0;

                        maxRx = 0;
                        maxRy = 0;
                        maxRz = 0;
                    }else if(feSystem.DgofType == DGOF.DGOF3_TzRxRy)
                    {
                        minTx = 0;
                        minTy = 0;
                        minRz = 0;

                        maxTx = 0;
                        maxTy = 0;
                        maxRz = 0;
                    }else if(feSystem.DgofType == DGOF.DGOF4_TxTyRxRy)
                    {
                        minTz = 0;
                        minRz = 0;

                        maxTz = 0;
                        maxRz = 0;
                    }else if(feSystem.DgofType == DGOF.DGOF6_TxTyTzRxRyRz)
                    {

                    }
                    

                    // Example for DGOF3_TxTyRx: index 7 gives 7 % 3 = 1 and is added to Ty. Index
                    // 9 gives 0 and goes to Tx. If DgofType matches none of the listed values,
                    // nothing is summed.
                    if (loadVect_complete != null)
                    {
                        for (int i = 0; i < loadVect_complete.Count; i++)
                        {
                            if (feSystem.DgofType == DGOF.DGOF2_TxTy)
                            {
                                if (i % 2 == 0) loadSumTx += loadVect_complete[i];
                                else if (i % 2 == 1) loadSumTy += loadVect_complete[i];

                            }
                            else if (feSystem.DgofType == DGOF.DGOF2_TyRx)
                            {
                                if (i % 2 == 0) loadSumTy += loadVect_complete[i];
                                else if (i % 2 == 1) loadSumRx += loadVect_complete[i];
                            }
                            else if (feSystem.DgofType == DGOF.DGOF3_TxTyRx)
                            {
                                if (i % 3 == 0) loadSumTx += loadVect_complete[i];
                                else if (i % 3 == 1) loadSumTy += loadVect_complete[i];
                                else if (i % 3 == 2) loadSumRx += loadVect_complete[i];
                            }
                            else if (feSystem.DgofType == DGOF.DGOF3_TxTyTz)
                            {
                                if (i % 3 == 0) loadSumTx += loadVect_complete[i];
                                else if (i % 3 == 1) loadSumTy += loadVect_complete[i];
                                else if (i % 3 == 2) loadSumTz += loadVect_complete[i];
                            }
                            else if (feSystem.DgofType == DGOF.DGOF3_TzRxRy)
                            {
                                if (i % 3 == 0) loadSumTz += loadVect_complete[i];
                                else if (i % 3 == 1) loadSumRx += loadVect_complete[i];
                                else if (i % 3 == 2) loadSumRy += loadVect_complete[i];
                            }
                            else if (feSystem.DgofType == DGOF.DGOF4_TxTyRxRy)
                            {
                                if (i % 4 == 0) loadSumTx += loadVect_complete[i];
                                else if (i % 4 == 1) loadSumTy += loadVect_complete[i];
                                else if (i % 4 == 2) loadSumRx += loadVect_complete[i];
                                else if (i % 4 == 3) loadSumRy += loadVect_complete[i];
                            }
                            else if (feSystem.DgofType == DGOF.DGOF6_TxTyTzRxRyRz)
                            {
                                if (i % 6 == 0) loadSumTx += loadVect_complete[i];
                                else if (i % 6 == 1) loadSumTy += loadVect_complete[i];
                                else if (i % 6 == 2) loadSumTz += loadVect_complete[i];
                                else if (i % 6 == 3) loadSumRx += loadVect_complete[i];
                                else if (i % 6 == 4) loadSumRy += loadVect_complete[i];
                                else if (i % 6 == 5) loadSumRz += loadVect_complete[i];
                            }
                        }
                    }
                    else
                    {
                        // Without loadVect_complete the method stops here. All sums stay 0, and
                        // unpinned minima and maxima keep their initial extremes.
                        return;
                    }

                    // Forces are split into components by the same index rule as the loads.
                    if (forces != null)
                    {
                        for (int i = 0; i < forces.Count; i++)
                        {
                            if (feSystem.DgofType == DGOF.DGOF2_TxTy)
                            {
                                if (i % 2 == 0) forcesSumTx += forces[i];
                                else if (i % 2 == 1) forcesSumTy += forces[i];
                            }
                            else if (feSystem.DgofType == DGOF.DGOF2_TyRx)
                            {
                                if (i % 2 == 0) forcesSumTy += forces[i];
                                else if (i % 2 == 1) forcesSumRx += forces[i];
                            }
                            else if (feSystem.DgofType == DGOF.DGOF3_TxTyRx)
                            {
                                if (i % 3 == 0) forcesSumTx += forces[i];
                                else if (i % 3 == 1) forcesSumTy += forces[i];
                                else if (i % 3 == 2) forcesSumRx += forces[i];
                            }
                            else if (feSystem.DgofType == DGOF.DGOF3_TxTyTz)
                            {
                                if (i % 3 == 0) forcesSumTx += forces[i];
                                else if (i % 3 == 1) forcesSumTy += forces[i];
                                else if (i % 3 == 2) forcesSumTz += forces[i];
                            }
                            else if (feSystem.DgofType == DGOF.DGOF3_TzRxRy)
                            {
                                if (i % 3 == 0) forcesSumTz += forces[i];
                                else if (i % 3 == 1) forcesSumRx += forces[i];
                                else if (i % 3 == 2) forcesSumRy += forces[i];
                            }
                            else if (feSystem.DgofType == DGOF.DGOF4_TxTyRxRy)
                            {
                                if (i % 4 == 0) forcesSumTx += forces[i];
                                else if (i % 4 == 1) forcesSumTy += forces[i];
                                else if (i % 4 == 2) forcesSumRx += forces[i];
                                else if (i % 4 == 3) forcesSumRy += forces[i];
                            }
                            else if (feSystem.DgofType == DGOF.DGOF6_TxTyTzRxRyRz)
                            {
                                if (i % 6 == 0) forcesSumTx += forces[i];
                                else if (i % 6 == 1) forcesSumTy += forces[i];
                                else if (i % 6 == 2) forcesSumTz += forces[i];
                                else if (i % 6 == 3) forcesSumRx += forces[i];
                                else if (i % 6 == 4) forcesSumRy += forces[i];
                                else if (i % 6 == 5) forcesSumRz += forces[i];
                            }
                        }
                    }
                    else
                    {
                        // A null forces vector also stops the method before the result range is
                        // computed, even if resultVect_complete is set.
                        return;
                    }

                    // Each component the type carries tracks its smallest and largest result. A
                    // carried component that gets no entries, for example from an empty vector,
                    // keeps double.MaxValue as min and double.MinValue as max.
                    if (resultVect_complete != null)
                    {
                        for (int i = 0; i < resultVect_complete.Count; i++)
                        {
                            if (feSystem.DgofType == DGOF.DGOF2_TxTy)
                            {
                                if (i % 2 == 0)
                                {
                                    minTx = Math.Min(minTx, resultVect_complete[i]);
                                    maxTx = Math.Max(maxTx, resultVect_complete[i]);
                                }
                                else if (i % 2 == 1)
                                {
                                    minTy = Math.Min(minTy, resultVect_complete[i]);
                                    maxTy = Math.Max(maxTy, resultVect_complete[i]);
                                }
                            }
                            else if (feSystem.DgofType == DGOF.DGOF2_TyRx)
                            {
                                if (i % 2 == 0)
                                {
                                    minTy = Math.Min(minTy, resultVect_complete[i]);
                                    maxTy = Math.Max(maxTy, resultVect_complete[i]);
                                }
                                else if (i % 2 == 1)
                                {
                                    minRx = Math.Min(minRx, resultVect_complete[i]);
                                    maxRx = Math.Max(maxRx, resultVect_complete[i]);
                                }
                            }
                            else if (feSystem.DgofType == DGOF.DGOF3_TxTyRx)
                            {
                                if (i % 3 == 0)
                                {
                                    minTx = Math.Min(minTx, resultVect_complete[i]);
                                    maxTx = Math.Max(maxTx, resultVect_complete[i]);
                                }
                                else if (i % 3 == 1)
                                {
                                    minTy = Math.Min(minTy, resultVect_complete[i]);
                                    maxTy = Math.Max(maxTy, resultVect_complete[i]);
                                }
                                else if (i % 3 == 2)
                                {
                                    minRx = Math.Min(minRx, resultVect_complete[i]);
                                    maxRx = Math.Max(maxRx, resultVect_complete[i]);
                                }
                            }
                            else if (feSystem.DgofType == DGOF.DGOF3_TxTyTz)
                            {
                                if (i % 3 == 0)
                                {
                                    minTx = Math.Min(minTx, resultVect_complete[i]);
                                    maxTx = Math.Max(maxTx, resultVect_complete[i]);
                                }
                                else if (i % 3 == 1)
                                {
                                    minTy = Math.Min(minTy, resultVect_complete[i]);
                                    maxTy = Math.Max(maxTy, resultVect_complete[i]);
                                }
                                else if (i % 3 == 2)
                                {
                                    minTz = Math.Min(minTz, resultVect_complete[i]);
                                    maxTz = Math.Max(maxTz, resultVect_complete[i]);
                                }
                            }
                            else if (feSystem.DgofType == DGOF.DGOF3_TzRxRy)
                            {
                                if (i % 3 == 0)
                                {
                                    minTz = Math.Min(minTz, resultVect_complete[i]);
                                    maxTz = Math.Max(maxTz, resultVect_complete[i]);
                                }
                                else if (i % 3 == 1)
                                {
                                    minRx = Math.Min(minRx, resultVect_complete[i]);
                                    maxRx = Math.Max(maxRx, resultVect_complete[i]);
                                }
                                else if (i % 3 == 2)
                                {
                                    minRy = Math.Min(minRy, resultVect_complete[i]);
                                    maxRy = Math.Max(maxRy, resultVect_complete[i]);
                                }
                            }
                            else if (feSystem.DgofType == DGOF.DGOF4_TxTyRxRy)
                            {
                                if (i % 4 == 0)
                                {
                                    minTx = Math.Min(minTx, resultVect_complete[i]);
                                    maxTx = Math.Max(maxTx, resultVect_complete[i]);
                                }
                                else if (i % 4 == 1)
                                {
                                    minTy = Math.Min(minTy, resultVect_complete[i]);
                                    maxTy = Math.Max(maxTy, resultVect_complete[i]);
                                }
                                else if (i % 4 == 2)
                                {
                                    minRx = Math.Min(minRx, resultVect_complete[i]);
                                    maxRx = Math.Max(maxRx, resultVect_complete[i]);
                                }
                                else if (i % 4 == 3)
                                {
                                    minRy = Math.Min(minRy, resultVect_complete[i]);
                                    maxRy = Math.Max(maxRy, resultVect_complete[i]);
                                }
                            }
                            else if (feSystem.DgofType == DGOF.DGOF6_TxTyTzRxRyRz)
                            {

                                if (i % 6 == 0)
                                {
                                    minTx = Math.Min(minTx, resultVect_complete[i]);
                                    maxTx = Math.Max(maxTx, resultVect_complete[i]);
                                }
                                else if (i % 6 == 1)
                                {
                                    minTy = Math.Min(minTy, resultVect_complete[i]);
                                    maxTy = Math.Max(maxTy, resultVect_complete[i]);
                                }
                                else if (i % 6 == 2)
                                {
                                    minTz = Math.Min(minTz, resultVect_complete[i]);
                                    maxTz = Math.Max(maxTz, resultVect_complete[i]);
                                }
                                else if (i % 6 == 3)
                                {
                                    minRx = Math.Min(minRx, resultVect_complete[i]);
                                    maxRx = Math.Max(maxRx, resultVect_complete[i]);
                                }
                                else if (i % 6 == 4)
                                {
                                    minRy = Math.Min(minRy, resultVect_complete[i]);
                                    maxRy = Math.Max(maxRy, resultVect_complete[i]);
                                }
                                else if (i % 6 == 5)
                                {
                                    minRz = Math.Min(minRz, resultVect_complete[i]);
                                    maxRz = Math.Max(maxRz, resultVect_complete[i]);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {

                }

                
            }

            /// <summary>
            /// These getters only return stored values; they reflect the current vectors only after
            /// FillResults has run for them.
            /// </summary>
            public double LoadSumTx
            {
                get
                {
                    return loadSumTx;
                }
            }

            public double LoadSumTy
            {
                get
                {
                    return loadSumTy;
                }
            }

            public double LoadSumTz
            {
                get
                {
                    return loadSumTz;
                }
            }

            public double LoadSumRx
            {
                get
                {
                    return loadSumRx;
                }
            }

            public double LoadSumRy
            {
                get
                {
                    return loadSumRy;
                }
            }

            public double LoadSumRz
            {
                get
                {
                    return loadSumRz;
                }
            }
            
            public double ForcesSumTx
            {
                get
                {
                    return forcesSumTx;
                }
            }

            public double ForcesSumTy
            {
                get
                {
                    return forcesSumTy;
                }
            }

            public double ForcesSumTz
            {
                get
                {
                    return forcesSumTz;
                }
            }

            public double ForcesSumRx
            {
                get
                {
                    return forcesSumRx;
                }
            }

            public double ForcesSumRy
            {
                get
                {
                    return forcesSumRy;
                }
            }

            public double ForcesSumRz
            {
                get
                {
                    return forcesSumRz;
                }
            }
            
            /// <summary>
            /// MinTx to MaxRz return the range found by FillResults, or 0 for components pinned by
            /// the DGOF type.
            /// </summary>
            public double MinTx
            {
                get
                {
                    return minTx;
                }
            }

            public double MinTy
            {
                get
                {
                    return minTy;
                }
            }

            public double MinTz
            {
                get
                {
                    return minTz;
                }
            }

            public double MinRx
            {
                get
                {
                    return minRx;
                }
            }

            public double MinRy
            {
                get
                {
                    return minRy;
                }
            }

            public double MinRz
            {
                get
                {
                    return minRz;
                }
            }

            public double MaxTx
            {
                get
                {
                    return maxTx;
                }
            }

            public double MaxTy
            {
                get
                {
                    return maxTy;
                }
            }

            public double MaxTz
            {
                get
                {
                    return maxTz;
                }
            }

            public double MaxRx
            {
                get
                {
                    return maxRx;
                }
            }

            public double MaxRy
            {
                get
                {
                    return maxRy;
                }
            }

            public double MaxRz
            {
                get
                {
                    return maxRz;
                }
            }

        }

        /// <summary>
        /// Element with two end-node numbers plus a third node number, dirNode. Each number is
        /// resolved to a Node through feSystem.nodeIndex and nodeList.
        /// </summary>
        public class Element1D : BaseElement
        {
            protected int node1 = -1;
            protected int node2 = -1;
            protected int dirNode = -1;

            public Element1D(FESystem feSystem) : base(feSystem)
            {

            }

            /// <summary>
            /// Passes orig to the base constructor and then copies the three node numbers.
            /// </summary>
            public Element1D(FESystem feSystem, Element1D orig) : base(feSystem, orig)
            {
                node1 = orig.node1;
                node2 = orig.node2;
                dirNode = orig.dirNode;
            }
            
            public int Node1Number
            {
                set
                {
                    node1 = value;
                }
                get
                {
                    return node1;
                }
            }

            public int Node2Number
            {
                set
                {
                    node2 = value;
                }
                get
                {
                    return node2;
                }
            }

            public int DirectionNodeNumber
            {
                set
                {
                    dirNode = value;
                }
                get
                {
                    return dirNode;
                }
            }

            /// <summary>
            /// Always 2, whatever is set; dirNode is not counted.
            /// </summary>
            public override int NodeCount()
            {
                return 2;
            }
            /// <summary>
            /// Widens the current minX to maxZ bounds to take in both end nodes. The bounds are
            /// extended, not reset, so repeated calls only grow the box. Any exception, such as a
            /// failed node lookup, is swallowed, and the bounds keep whatever was updated before
            /// it.
            /// </summary>
            public override void CalcHitbox()
            {
                try
                {

                    Node n1 = feSystem.nodeList[feSystem.nodeIndex[node1]];
                    Node n2 = feSystem.nodeList[feSystem.nodeIndex[node2]];

                    minX = Math.Min(minX, n1.X);
                    minX = Math.Min(minX, n2.X);
                    minY = Math.Min(minY, n1.Y);
                    minY = Math.Min(minY, n2.Y);
                    minZ = Math.Min(minZ, n1.Z);
                    minZ = Math.Min(minZ, n2.Z);

                    maxX = Math.Max(maxX, n1.X);
                    maxX = Math.Max(maxX, n2.X);
                    maxY = Math.Max(maxY, n1.Y);
                    maxY = Math.Max(maxY, n2.Y);
                    maxZ = Math.Max(maxZ, n1.Z);
                    maxZ = Math.Max(maxZ, n2.Z);
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// Plane element with up to eight node-number slots, where -1 marks a slot that is not
        /// used.
        /// </summary>
        public class Element2D : BaseElement
        {
            protected int node1 = -1;
            protected int node2 = -1;
            protected int node3 = -1;
            protected int node4 = -1;
            protected int node5 = -1;
            protected int node6 = -1;
            protected int node7 = -1;
            protected int node8 = -1;

            public Element2D(FESystem feSystem) : base(feSystem)
            {

            }

            /// <summary>
            /// Passes orig to the base constructor and copies all eight slots, including unused
            /// ones set to -1.
            /// </summary>
            public Element2D(FESystem feSystem, Element2D orig) : base(feSystem, orig)
            {
                node1 = orig.node1;
                node2 = orig.node2;
                node3 = orig.node3;
                node4 = orig.node4;
                node5 = orig.node5;
                node6 = orig.node6;
                node7 = orig.node7;
                node8 = orig.node8;
            }

            public int Node1Number
            {
                set
                {
                    node1 = value;
                }
                get
                {
                    return node1;
                }
            }

            public int Node2Number
            {
                set
                {
                    node2 = value;
                }
                get
                {
                    return node2;
                }
            }

            public int Node3Number
            {
                set
                {
                    node3 = value;
                }
                get
                {
                    return node3;
                }
            }

            public int Node4Number
            {
                set
                {
                    node4 = value;
                }
                get
                {
                    return node4;
                }
            }

            public int Node5Number
            {
                set
                {
                    node5 = value;
                }
                get
                {
                    return node5;
                }
            }

            public int Node6Number
            {
                set
                {
                    node6 = value;
                }
                get
                {
                    return node6;
                }
            }

            public int Node7Number
            {
                set
                {
                    node7 = value;
                }
                get
                {
                    return node7;
                }
            }

            public int Node8Number
            {
                set
                {
                    node8 = value;
                }
                get
                {
                    return node8;
                }
            }

            /// <summary>
            /// Counts the leading slots that are set. It returns -1 if any of the first three is
            /// unset, and stops at the first -1 after node3. Example: node1 to node4 set with node5
            /// = -1 gives 4, which Calc handles as a four-node element; slots after the first -1
            /// are never checked.
            /// </summary>
            public override int NodeCount()
            {
                if (node1 == -1 || node2 == -1 || node3 == -1)
                {
                    return -1;
                }
                else if (node4 == -1)
                {
                    return 3;
                }
                else if (node5 == -1)
                {
                    return 4;
                }
                else if (node6 == -1)
                {
                    return 5;
                }
                else if (node7 == -1)
                {
                    return 6;
                }
                else if (node8 == -1)
                {
                    return 7;
                }
                else
                {
                    return 8;
                }
            }
            /// <summary>
            /// Widens the bounds to take in node1 to node3, and node4 when it is set; nodes five to
            /// eight do not enter the box. Like Element1D, it only grows the existing bounds and
            /// swallows any exception.
            /// </summary>
            public override void CalcHitbox()
            {

                try
                {


                    Node n1 = feSystem.nodeList[feSystem.nodeIndex[node1]];
                    Node n2 = feSystem.nodeList[feSystem.nodeIndex[node2]];
                    Node n3 = feSystem.nodeList[feSystem.nodeIndex[node3]];

                    minX = Math.Min(minX, n1.X);
                    minX = Math.Min(minX, n2.X);
                    minX = Math.Min(minX, n3.X);
                    minY = Math.Min(minY, n1.Y);
                    minY = Math.Min(minY, n2.Y);
                    minY = Math.Min(minY, n3.Y);
                    minZ = Math.Min(minZ, n1.Z);
                    minZ = Math.Min(minZ, n2.Z);
                    minZ = Math.Min(minZ, n3.Z);

                    maxX = Math.Max(maxX, n1.X);
                    maxX = Math.Max(maxX, n2.X);
                    maxX = Math.Max(maxX, n3.X);
                    maxY = Math.Max(maxY, n1.Y);
                    maxY = Math.Max(maxY, n2.Y);
                    maxY = Math.Max(maxY, n3.Y);
                    maxZ = Math.Max(maxZ, n1.Z);
                    maxZ = Math.Max(maxZ, n2.Z);
                    maxZ = Math.Max(maxZ, n3.Z);

                    if (!(node4 == -1))
                    {
                        Node n4 = feSystem.nodeList[feSystem.nodeIndex[node4]];
                        minX = Math.Min(minX, n4.X);
                        minY = Math.Min(minY, n4.Y);
                        minZ = Math.Min(minZ, n4.Z);

                        maxX = Math.Max(maxX, n4.X);
                        maxY = Math.Max(maxY, n4.Y);
                        maxZ = Math.Max(maxZ, n4.Z);
                    }
                }
                catch (Exception e)
                {

                }


            }


        }

        public partial class Material : BaseSystemData
        {
            /// <summary>
            /// matId and desc identify the material. emod, poissonNumber, weightDens and alphaT are
            /// the scalar values that the copy constructor carries over.
            /// </summary>
            protected int matId = -1;
            protected String desc = "";

            protected double emod = 0.0;
            protected double poissonNumber = 0.0;
            protected double weightDens = 0.0;
            protected double alphaT = 0.0;

            /// <summary>
            /// c11, c12, the four matrix fields and _G start at 0 or null and are not copied by the
            /// copy constructor.
            /// </summary>
            protected double c11 = 0.0;
            protected double c12 = 0.0;

            protected Matrix<double> _Cl_3d = null;
            protected Matrix<double> _C_plane_strain_2d = null;
            protected Matrix<double> _C_plane_stress_2d = null;
            protected Matrix<double> _C_plane_shear_2d = null;
            protected double _G = 0.0;

            public Material(FESystem feSystem) : base(feSystem)
            {

            }

            /// <summary>
            /// Copies the identity and the four scalar values only, so the copy's matrix fields,
            /// c11, c12 and _G keep their defaults.
            /// </summary>
            public Material(FESystem feSystem, Material orig) : base(feSystem)
            {
                matId = orig.matId;
                desc = orig.desc;
                emod = orig.emod;
                poissonNumber = orig.poissonNumber;
                weightDens = orig.weightDens;
                alphaT = orig.alphaT;
            }

            public int MaterialId
            {
                set
                {
                    matId = value;
                }
                get
                {
                    return matId;
                }
            }
        }
    }
}
