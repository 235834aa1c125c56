/*
 * Runs a linear static analysis and holds three four-node plate elements that feed it.
 * CalcLinearStatic checks the system, initialises materials, profiles and elements in that order,
 * then assembles the element matrices into a reduced stiffness K (free DOFs only) and a complete
 * K_complete (every DOF of the used nodes). It factorises K once and, for each load case, builds
 * both load vectors, solves for displacements and derives support forces from the complete system.
 * Reduced arrays use 1-based global numbers with non-positive entries for held DOFs, while
 * complete arrays use 0-based numbers laid out node by node in usedNodes order. The nested element
 * classes build their Ke in Init and return nodal load vectors from Fe, which the assembly and
 * load methods read.
 */
namespace SharpFELib
{
    using MathNet.Numerics.LinearAlgebra;
    using MathNet.Numerics.LinearAlgebra.Double;
    using MathNet.Numerics.LinearAlgebra.Factorization;
    using System;
    using System.Collections.Generic;

    public partial class FESystem
    {
        /// <summary>
        /// Berechnet das System linear-statisch: prüft es, baut die Steifigkeitsmatrizen und die
        /// Lastvektoren jedes Lastfalls auf und löst das Gleichungssystem
        /// </summary>
        /// <returns>TRUE, falls die Berechnung geklappt hat</returns>
        public bool CalcLinearStatic()
        {
            try
            {
                // Check sets status; any status at or above HasError stops the run before any
                // matrix or vector is built.
                Check();

                if (status >= SystemStatus.HasError)
                    return false;

                // Elements read G, J and the C matrices, which only Init derives.
                foreach (Material m in materialList) m.Init();
                foreach (Profile p in profileList) p.Init();

                foreach (BaseElement ele in elementList)
                {
                    // Each element builds its Ke here, so this loop must finish before
                    // CalcGlobalStiffness reads c.Ke.
                    ele.CalcElement.Init();

                    // A single element that is not OK aborts the whole run, so no load case gets
                    // results.
                    if (ele.CalcElement.LinearStaticStatus != LinearStaticStatus.OK)
                    {
                        Msg(Properties.Calc.LinearStatic_ElementInit_Error);
                        return false;
                    }
                }

                // CalcGlobalStiffness writes its own message on failure, so only false is passed
                // on here.
                if (!CalcGlobalStiffness())
                    return false;

                // K is factorised once and serves every load case.
                LU<double> lu = K.LU();

                // With no load cases the method still returns true, having built only K and
                // K_complete.
                foreach (LoadCase lc in loadcaseList)
                {
                    if (!CalcLoadVector(lc))
                        return false;

                    // Each load case's vector is built and solved before the next one, so a
                    // failing case stops the loop and later cases keep their old results.
                    SolveLoadCase(lc, lu);
                }

                return true;
            }
            catch (Exception e)
            {
                // No message is written here; the helper methods that can fail report their own
                // errors before returning false.
                return false;
            }
        }

        /// <summary>Baut die reduzierte (K) und die vollständige (K_complete) Steifigkeitsmatrix auf</summary>
        /// <returns>TRUE, falls der Aufbau geklappt hat</returns>
        protected bool CalcGlobalStiffness()
        {
            try
            {
                // Both matrices start from zero on every call, so a second run does not add onto
                // entries from the first.
                K = DenseMatrix.Create(globalDgof, globalDgof, 0);
                K_complete = DenseMatrix.Create(totalDgof, totalDgof, 0);

                foreach (BaseElement ele in elementList)
                {
                    BaseCalcElement c = ele.CalcElement;

                    // The loops follow the size of Ke, so DgofList and DgofListComplete must have
                    // at least as many entries as Ke has rows.
                    for (int i = 0; i < c.Ke.RowCount; i++)
                    {
                        for (int j = 0; j < c.Ke.ColumnCount; j++)
                        {
                            // Global numbers are 1-based and -1 marks a held DOF. Coupled DOFs
                            // share a number, so their entries add up in one equation.
                            if (c.DgofList[i] > 0 && c.DgofList[j] > 0)
                                K[c.DgofList[i] - 1, c.DgofList[j] - 1] += c.Ke[i, j];

                            // K_complete takes every entry, held DOFs included, with 0-based
                            // numbers. Example: DgofList {3, -1, 5} and Ke[0, 2] go to K[2, 4];
                            // Ke[1, 2] is skipped for K but still lands in K_complete.
                            K_complete[c.DgofListComplete[i], c.DgofListComplete[j]] += c.Ke[i, j];
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Msg(Properties.Calc.LinearStatic_GlobalStiffness_Error);
                return false;
            }
        }

        /// <summary>Baut den reduzierten und den vollständigen Lastvektor eines Lastfalls auf</summary>
        /// <param name="lc">Lastfall</param>
        /// <returns>TRUE, falls der Aufbau geklappt hat</returns>
        protected bool CalcLoadVector(LoadCase lc)
        {
            try
            {
                // Fresh vectors on each call, so loads of an earlier run or another case are not
                // carried over.
                lc.LoadVect = DenseVector.Create(globalDgof, 0);
                lc.LoadVect_Complete = DenseVector.Create(totalDgof, 0);

                foreach (Load load in loadList)
                {
                    // A load belongs to exactly one case by its LoadCase id; loads of other cases
                    // are skipped.
                    if (load.LoadCase != lc.Id) continue;

                    if (load.LType == LoadType.NodeLoad)
                    {
                        // Start and End are inclusive node numbers; Start greater than End adds
                        // nothing.
                        for (int node = load.Start; node <= load.End; node++)
                            AddNodeLoad(lc, node, load.Val1, load.Val2, load.Val3, load.Val4, load.Val5, load.Val6);
                    }
                    else if (load.LType == LoadType.LineLoad && load.cuts.Count > 0)
                    {
                        // The load is spread over the nodes that each cut through an element
                        // names, in proportion to its length.
                        load.nodePairList.Clear();

                        foreach (LineLoadInfo info in load.cuts)
                        {
                            // A cut whose Calc fails adds no load, and the remaining cuts still
                            // do.
                            if (!info.Calc()) continue;

                            foreach (NodeLoadInfo nli in info.nodeLoadInfo)
                            {
                                // Each node's share is its factor times the cut length. Example:
                                // factor 0.5 on a cut of length 4 gives f = 2, so Val1 = 10 adds
                                // 20 to that node.
                                double f = nli.factor * info.length;
                                AddNodeLoad(lc, nli.nodeNumber, f * load.Val1, f * load.Val2, f * load.Val3, f * load.Val4, f * load.Val5, f * load.Val6);
                            }
                        }
                    }
                    else if (load.LType == LoadType.SelfWeight)
                    {
                        // Val1..Val3 give the direction and factor of gravity.
                        foreach (BaseElement ele in elementList)
                        {
                            // Self weight goes on every element, whatever Start and End say, and
                            // only as translations; the rotation arguments are 0.
                            double w = ele.CalcElement.SelfWeight();
                            AddElementLoad(lc, ele.CalcElement, ele.CalcElement.Fe(load.Val1 * w, load.Val2 * w, load.Val3 * w, 0, 0, 0, true));
                        }
                    }
                    else
                    {
                        // Any other type, a line load without cuts included, is applied as an
                        // element load to element numbers Start..End, which eleIndex maps to
                        // positions in elementList.
                        for (int ele = load.Start; ele <= load.End; ele++)
                        {
                            BaseCalcElement c = elementList[eleIndex[ele]].CalcElement;
                            AddElementLoad(lc, c, c.Fe(load.Val1, load.Val2, load.Val3, load.Val4, load.Val5, load.Val6));
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Msg(Properties.Calc.LinearStatic_LoadVector_Error);
                return false;
            }
        }

        /// <summary>Fügt eine Knotenlast den Lastvektoren eines Lastfalls hinzu</summary>
        /// <param name="lc">Lastfall</param>
        /// <param name="node">Knotennummer</param>
        protected void AddNodeLoad(LoadCase lc, int node, double tx, double ty, double tz, double rx, double ry, double rz)
        {
            // Each DOF of the layout takes the component it names, in the layout's order.
            double[] values = new double[] { tx, ty, tz, rx, ry, rz };
            // components[d] picks which of the six values the d-th DOF of the layout takes; if it
            // were {2, 3, 4}, the node's three DOFs would receive tz, rx and ry.
            int[] components = DgofComponents();

            List<int> dgofList = nodeList[nodeIndex[node]].DgofList;
            // Example: with dgofPerNode 3 and the node third in usedNodes, first = 2 * 3 = 6, so
            // the complete vector gets entries 6, 7 and 8. A node not in usedNodes gives IndexOf
            // -1 and a negative index, which CalcLoadVector catches and reports.
            int first = usedNodes.IndexOf(node) * dgofPerNode;

            for (int d = 0; d < dgofPerNode; d++)
            {
                // Held DOFs get no entry in the reduced vector but still count in the complete
                // one, where the support forces are later balanced.
                if (dgofList[d] > 0) lc.LoadVect[dgofList[d] - 1] += values[components[d]];
                lc.LoadVect_Complete[first + d] += values[components[d]];
            }
        }

        /// <summary>Fügt den Lastvektor eines Elements den Lastvektoren eines Lastfalls hinzu</summary>
        /// <param name="lc">Lastfall</param>
        /// <param name="c">Berechnungselement</param>
        /// <param name="fe">Lastvektor des Elements</param>
        protected void AddElementLoad(LoadCase lc, BaseCalcElement c, Vector<double> fe)
        {
            // Entries past the element's DOF count are not used.
            for (int i = 0; i < Math.Min(fe.Count, c.DgofList.Count); i++)
            {
                // Same numbering rule as CalcGlobalStiffness: only positive global numbers reach
                // the reduced vector, shifted to 0-based.
                if (c.DgofList[i] > 0) lc.LoadVect[c.DgofList[i] - 1] += fe[i];
                lc.LoadVect_Complete[c.DgofListComplete[i]] += fe[i];
            }
        }

        /// <summary>Löst das Gleichungssystem eines Lastfalls und legt Verschiebungen, Lagerkräfte und Ergebnismatrix ab</summary>
        /// <param name="lc">Lastfall</param>
        /// <param name="lu">Zerlegung der reduzierten Steifigkeitsmatrix K</param>
        protected void SolveLoadCase(LoadCase lc, LU<double> lu)
        {
            // The solve reuses the factorisation made once in CalcLinearStatic instead of
            // factorising K again for each case.
            lc.ResultVect = lu.Solve(lc.LoadVect);
            lc.ResultVect_Complete = DenseVector.Create(totalDgof, 0);
            // Both arrays start at zero, and the loop below fills only free DOFs, so held DOFs
            // keep zero displacement.
            lc.ResultMatrix = DenseMatrix.Create(usedNodes.Count, dgofPerNode, 0);

            // One row per used node, one column per DOF of the layout; held DOFs stay 0.
            for (int n = 0; n < usedNodes.Count; n++)
            {
                List<int> dgofList = nodeList[nodeIndex[usedNodes[n]]].DgofList;

                for (int d = 0; d < dgofPerNode; d++)
                {
                    // Held DOFs are skipped; their entries stay 0 in the complete vector and the
                    // result matrix.
                    if (dgofList[d] <= 0) continue;

                    // Same node-major layout as AddNodeLoad: node n's DOF d sits at n *
                    // dgofPerNode + d.
                    lc.ResultVect_Complete[n * dgofPerNode + d] = lc.ResultVect[dgofList[d] - 1];
                    lc.ResultMatrix[n, d] = lc.ResultVect[dgofList[d] - 1];
                }
            }

            // The support forces: about 0 at free DOFs, so they balance the loads.
            lc.Forces = K_complete * lc.ResultVect_Complete - lc.LoadVect_Complete;
            // FillResults comes last, once displacements, result matrix and forces are all in
            // place.
            lc.FillResults();
        }

        public partial class CalcElement_4Node_KirchhoffPlate2D : Base2D_4Node_CalcElement
        {
            /// <summary>
            /// Builds the 12x12 stiffness of the quadrilateral plate from edge-based coefficients
            /// and the bending matrix, sums it over four Gauss points and then reorders and
            /// re-signs it to the node layout.
            /// </summary>
            public override void Init()
            {
                base.Init();

                try
                {
                    _Ke = new DenseMatrix(12, 12);

                    // Dp multiplies a three-row B on both sides, so it has to be 3x3.
                    Matrix<double> Dp = mat.Get_Bending_2d(prof);

                    // a to d are the x differences and e to h the y differences along edges 1-2,
                    // 2-3, 3-4 and 4-1, each taken as start node minus end node.
                    double a = node1.X - node2.X;
                    double b = node2.X - node3.X;
                    double c = node3.X - node4.X;
                    double d = node4.X - node1.X;
                    double e = node1.Y - node2.Y;
                    double f = node2.Y - node3.Y;
                    double g = node3.Y - node4.Y;
                    double h = node4.Y - node1.Y;
                    // These are squared edge lengths, not lengths. Two coinciding nodes make one
                    // of them zero, and the divisions below then give infinite or NaN values
                    // instead of throwing.
                    double l12 = a * a + e * e;
                    double l23 = b * b + f * f;
                    double l34 = c * c + g * g;
                    double l41 = d * d + h * h;

                    // Each edge gets five coefficients in the groups P4..P7, P8..P11, P12..P15,
                    // P16..P19 and P20..P23. Example: edge 1-2 from (0,0) to (2,0) gives a = -2, e
                    // = 0, l12 = 4, so P4 = 0.5, P8 = 0, P12 = 0.25, P16 = 0 and P20 = -0.5.
                    double P4 = -a / l12;
                    double P5 = -b / l23;
                    double P6 = -c / l34;
                    double P7 = -d / l41;
                    double P8 = 0.75 * a * e / l12;
                    double P9 = 0.75 * b * f / l23;
                    double P10 = 0.75 * c * g / l34;
                    double P11 = 0.75 * d * h / l41;
                    double P12 = (0.25 * a * a - 0.5 * e * e) / l12;
                    double P13 = (0.25 * b * b - 0.5 * f * f) / l23;
                    double P14 = (0.25 * c * c - 0.5 * g * g) / l34;
                    double P15 = (0.25 * d * d - 0.5 * h * h) / l41;
                    double P16 = -e / l12;
                    double P17 = -f / l23;
                    double P18 = -g / l34;
                    double P19 = -h / l41;
                    double P20 = (-0.5 * a * a + 0.25 * e * e) / l12;
                    double P21 = (-0.5 * b * b + 0.25 * f * f) / l23;
                    double P22 = (-0.5 * c * c + 0.25 * g * g) / l34;
                    double P23 = (-0.5 * d * d + 0.25 * h * h) / l41;

                    // Four points at xi, eta = ±1/√3 with weight 1 each, in the order (-,-),
                    // (+,-), (+,+), (-,+), which is the 2x2 Gauss rule on the unit square.
                    int nRowNgp = 4;//ngp=2,4
                    List<double> node_xi = new List<double>();//xi
                    List<double> node_eta = new List<double>();//eta
                    List<double> node_wi = new List<double>();//wi
                    node_xi.Add(-1.0 / Math.Sqrt(3));
                    node_xi.Add(1.0 / Math.Sqrt(3));
                    node_xi.Add(1.0 / Math.Sqrt(3));
                    node_xi.Add(-1.0 / Math.Sqrt(3));
                    node_eta.Add(-1.0 / Math.Sqrt(3));
                    node_eta.Add(-1.0 / Math.Sqrt(3));
                    node_eta.Add(1.0 / Math.Sqrt(3));
                    node_eta.Add(1.0 / Math.Sqrt(3));
                    node_wi.Add(1);
                    node_wi.Add(1);
                    node_wi.Add(1);
                    node_wi.Add(1);

                    for (int ni = 0; ni < nRowNgp; ++ni)
                    {
                        double xi = node_xi[ni];
                        double eta = node_eta[ni];
                        double wi = node_wi[ni];

                        // Ni1..Ni8 are the derivatives by xi of the eight serendipity shape
                        // functions (four corners, then the mid-sides of edges 1-2, 2-3, 3-4 and
                        // 4-1); Ni9..Ni16 are the same functions' derivatives by eta.
                        double Ni1 = -1.0 / 4 * (-1 + eta) * (2 * xi + eta);
                        double Ni2 = 1.0 / 4 * (-1 + eta) * (eta - 2 * xi);
                        double Ni3 = 1.0 / 4 * (1 + eta) * (2 * xi + eta);
                        double Ni4 = -1.0 / 4 * (1 + eta) * (eta - 2 * xi);
                        double Ni5 = xi * (-1 + eta);
                        double Ni6 = -1.0 / 2 * (1 + eta) * (-1 + eta);
                        double Ni7 = -xi * (1 + eta);
                        double Ni8 = 1.0 / 2 * (1 + eta) * (-1 + eta);
                        double Ni9 = -1.0 / 4 * (-1 + xi) * (xi + 2 * eta);
                        double Ni10 = 1.0 / 4 * (1 + xi) * (2 * eta - xi);
                        double Ni11 = 1.0 / 4 * (1 + xi) * (xi + 2 * eta);
                        double Ni12 = -1.0 / 4 * (-1 + xi) * (2 * eta - xi);
                        double Ni13 = 1.0 / 2 * (1 + xi) * (-1 + xi);
                        double Ni14 = -eta * (1 + xi);
                        double Ni15 = -1.0 / 2 * (1 + xi) * (-1 + xi);
                        double Ni16 = eta * (-1 + xi);

                        // Each of the four 12-entry vectors has three entries per node. Each node
                        // combines its corner derivative with the two adjacent edges' terms: entry
                        // 0 of node 1 uses edge 1-2 (P4, Ni5) and edge 4-1 (P7, Ni8). The vectors
                        // named with y use the xi derivatives, and those named with x use the eta
                        // derivatives.
                        Vector<double> dN41y = DenseVector.Create(12, 0);


                        dN41y[0] = 1.5 * (P4 * Ni5 - P7 * Ni8);
                        dN41y[1] = P8 * Ni5 + P11 * Ni8;
                        dN41y[2] = Ni1 - P12 * Ni5 - P15 * Ni8;
                        dN41y[3] = 1.5 * (P5 * Ni6 - P4 * Ni5);
                        dN41y[4] = P9 * Ni6 + P8 * Ni5;
                        dN41y[5] = Ni2 - P13 * Ni6 - P12 * Ni5;
                        dN41y[6] = 1.5 * (P6 * Ni7 - P5 * Ni6);
                        dN41y[7] = P10 * Ni7 + P9 * Ni6;
                        dN41y[8] = Ni3 - P14 * Ni7 - P13 * Ni6;
                        dN41y[9] = 1.5 * (P7 * Ni8 - P6 * Ni7);
                        dN41y[10] = P11 * Ni8 + P10 * Ni7;
                        dN41y[11] = Ni4 - P15 * Ni8 - P14 * Ni7;

                        Vector<double> dN41x = DenseVector.Create(12, 0);

                        dN41x[0] = 1.5 * (P4 * Ni13 - P7 * Ni16);
                        dN41x[1] = P8 * Ni13 + P11 * Ni16;
                        dN41x[2] = Ni9 - P12 * Ni13 - P15 * Ni16;
                        dN41x[3] = 1.5 * (P5 * Ni14 - P4 * Ni13);
                        dN41x[4] = P9 * Ni14 + P8 * Ni13;
                        dN41x[5] = Ni10 - P13 * Ni14 - P12 * Ni13;
                        dN41x[6] = 1.5 * (P6 * Ni15 - P5 * Ni14);
                        dN41x[7] = P10 * Ni15 + P9 * Ni14;
                        dN41x[8] = Ni11 - P14 * Ni15 - P13 * Ni14;
                        dN41x[9] = 1.5 * (P7 * Ni16 - P6 * Ni15);
                        dN41x[10] = P11 * Ni16 + P10 * Ni15;
                        dN41x[11] = Ni12 - P15 * Ni16 - P14 * Ni15;

                        Vector<double> dN42y = DenseVector.Create(12, 0);

                        dN42y[0] = 1.5 * (P16 * Ni5 - P19 * Ni8);
                        dN42y[1] = -Ni1 + P20 * Ni5 + P23 * Ni8;
                        dN42y[2] = -P8 * Ni5 - P11 * Ni8;
                        dN42y[3] = 1.5 * (P17 * Ni6 - P16 * Ni5);
                        dN42y[4] = -Ni2 + P21 * Ni6 + P20 * Ni5;
                        dN42y[5] = -P9 * Ni6 - P8 * Ni5;
                        dN42y[6] = 1.5 * (P18 * Ni7 - P17 * Ni6);
                        dN42y[7] = -Ni3 + P22 * Ni7 + P21 * Ni6;
                        dN42y[8] = -P10 * Ni7 - P9 * Ni6;
                        dN42y[9] = 1.5 * (P19 * Ni8 - P18 * Ni7);
                        dN42y[10] = -Ni4 + P23 * Ni8 + P22 * Ni7;
                        dN42y[11] = -P11 * Ni8 - P10 * Ni7;

                        Vector<double> dN42x = DenseVector.Create(12, 0);

                        dN42x[0] = 1.5 * (P16 * Ni13 - P19 * Ni16);
                        dN42x[1] = -Ni9 + P20 * Ni13 + P23 * Ni16;
                        dN42x[2] = -P8 * Ni13 - P11 * Ni16;
                        dN42x[3] = 1.5 * (P17 * Ni14 - P16 * Ni13);
                        dN42x[4] = -Ni10 + P21 * Ni14 + P20 * Ni13;
                        dN42x[5] = -P9 * Ni14 - P8 * Ni13;
                        dN42x[6] = 1.5 * (P18 * Ni15 - P17 * Ni14);
                        dN42x[7] = -Ni11 + P22 * Ni15 + P21 * Ni14;
                        dN42x[8] = -P10 * Ni15 - P9 * Ni14;
                        dN42x[9] = 1.5 * (P19 * Ni16 - P18 * Ni15);
                        dN42x[10] = -Ni12 + P23 * Ni16 + P22 * Ni15;
                        dN42x[11] = -P11 * Ni16 - P10 * Ni15;

                        Matrix<double> J = DenseMatrix.Create(2, 2, 0);

                        // Example: nodes (0,0), (2,0), (2,1), (0,1) give a = -2, c = 2, f = -1, h
                        // = 1 and b = d = e = g = 0, so J = [[1, 0], [0, 0.5]] at every point and
                        // detJ = 0.5, a quarter of the area 2.
                        J[0, 0] = -a + c + eta * (a + c);
                        J[0, 1] = -e + g + eta * (e + g);
                        J[1, 0] = -b + d + xi * (a + c);
                        J[1, 1] = -f + h + xi * (e + g);
                        J *= 0.25;

                        // The 2x2 inverse is written out; a zero detJ gives infinite entries
                        // rather than an exception.
                        double detJ = J.Determinant();
                        double invJ11 = J[1, 1] / detJ;
                        double invJ12 = -J[0, 1] / detJ;
                        double invJ21 = -J[1, 0] / detJ;
                        double invJ22 = J[0, 0] / detJ;

                        // Row 0 and row 1 are the two curvatures, each mapped with one row of the
                        // inverse Jacobian, and row 2 is the twist, which sums both mappings.
                        Matrix<double> B = DenseMatrix.Create(3, 12, 0);

                        B.SetRow(0, (invJ11 * dN41y + invJ12 * dN41x));
                        B.SetRow(1, (invJ21 * dN42y + invJ22 * dN42x));
                        B.SetRow(2, (invJ11 * dN42y + invJ12 * dN42x + invJ21 * dN41y + invJ22 * dN41x));

                        // With four points of weight 1, Ke is the sum of the four B transposed
                        // times Dp times B terms, each scaled by detJ.
                        _Ke = _Ke + (B.Transpose() * Dp * B * detJ * wi);
                    }

                    // The permutation swaps the second and third DOF of each node while keeping
                    // the node order.
                    fe.ReorderMatrix(ref _Ke, new int[] { 0, 2, 1, 3, 5, 4, 6, 8, 7, 9, 11, 10 });
                    // After the swap, the third DOF of each node (positions 2, 5, 8, 11) is marked
                    // with -1, and every other DOF with 1.
                    fe.SetMatrixSign(ref _Ke, new int[] { 1, 1, -1, 1, 1, -1, 1, 1, -1, 1, 1, -1 });

                    // Reached only if the whole build succeeded; CalcLinearStatic refuses to
                    // assemble unless this is OK.
                    linearStaticStatus = LinearStaticStatus.OK;
                }
                catch (Exception e)
                {
                    // The message carries the exception text; the status makes CalcLinearStatic
                    // stop before assembly.
                    linearStaticStatus = LinearStaticStatus.Error;
                    fe.Msg(string.Format(SharpFELib.Properties.Calc.LinearStatic_ElementInit_Exeption, e.Message));
                }
            }

            public override DGOF DGOFType()
            {
                return DGOF.DGOF3_TzRxRy;
            }

            /// <summary>
            /// Only Tz is used, spread over the four nodes' first DOF; Tx, Ty, the moments and
            /// isSelfWeight do not change the result.
            /// </summary>
            override public Vector<double> Fe(double Tx, double Ty, double Tz, double Rx, double Ry, double Rz, bool isSelfWeight = false)
            {
                try
                {
                    Vector<double> ret = DenseVector.Create(3 * 4, 0);

                    // Two Gauss points per direction from the shared tables, giving four points in
                    // all.
                    int nGaussP = 2;
                    Vector<double> gp = BaseCalcElement.gaussPoint[nGaussP - 1];
                    Vector<double> w = BaseCalcElement.gaussWeight[nGaussP - 1];

                    Vector<double> gpx = DenseVector.OfVector(gp);
                    Vector<double> gpy = DenseVector.OfVector(gp);

                    for (int i = 0 ; i < nGaussP ; ++i)
                    {
                        for (int j = 0 ; j < nGaussP ; ++j)
                        {
                            //xi = gpx[i]
                            //eta = gpy[j]
                            Vector<double> N = BilinearN(gpx[i], gpy[j]);
                            // J1 comes from the shape function derivatives times the node
                            // coordinates, and its determinant scales each point's weight into
                            // area.
                            Matrix<double> J1 = BilinearDN(gpx[i], gpy[j]) * DenseMatrix.OfColumnVectors(xCoords, yCoords);

                            double detJ = J1.Determinant();

                            for (int ii = 0 ; ii < 4 ; ++ii)
                            {
                                // dv does not depend on ii, so all four nodes at one Gauss point
                                // share the same area weight.
                                double dv = detJ * w[i] * w[j];

                                ret[ii * 3] = ret[ii * 3] + dv * Tz * N[ii];
                                // The two rotation entries of each node receive nothing, so they
                                // stay 0.
                                ret[ii * 3 + 1] = ret[ii * 3 + 1] + 0;
                                ret[ii * 3 + 2] = ret[ii * 3 + 2] + 0;
                            }
                        }
                    }

                    return ret;
                }
                catch (Exception)
                {
                    // Any exception yields twelve zeros, so the load simply adds nothing instead
                    // of stopping the run.
                    return DenseVector.Create(3 * 4, 0);
                }
            }
        }

        public class CalcElement_4Node_KirchhoffPlate3D : Base3D_4Node_CalcElement
        {
            public CalcElement_4Node_KirchhoffPlate3D(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override string ElementType()
            {
                return "4KirchhoffPlate3D";
            }

            public override DGOF DGOFType()
            {
                // Two in-plane DOFs per node, matching the 8x8 stiffness and the 8-entry load
                // vector.
                return DGOF.DGOF2_TxTy;
            }

            public override void Init()
            {
                base.Init();

                try
                {
                    // The stiffness comes from PlaneStiffness with the node coordinates and the
                    // material's C_plane_strain_2d matrix.
                    _Ke = PlaneStiffness(xCoords, yCoords, mat.C_plane_strain_2d);

                    linearStaticStatus = LinearStaticStatus.OK;
                }
                catch (Exception e)
                {
                    linearStaticStatus = LinearStaticStatus.Error;
                    fe.Msg(string.Format(SharpFELib.Properties.Calc.LinearStatic_ElementInit_Exeption, e.Message));
                }
            }

            override public Vector<double> Fe(double Tx, double Ty, double Tz, double Rx, double Ry, double Rz, bool isSelfWeight = false)
            {
                try
                {
                    // Entries are interleaved per node: Tx at 2 * ii and Ty at 2 * ii + 1, giving
                    // eight entries for four nodes.
                    Vector<double> ret = DenseVector.Create(2 * 4, 0);

                    int nGaussP = 2;
                    Vector<double> gp = BaseCalcElement.gaussPoint[nGaussP - 1];
                    Vector<double> w = BaseCalcElement.gaussWeight[nGaussP - 1];

                    Vector<double> gpx = DenseVector.OfVector(gp);
                    Vector<double> gpy = DenseVector.OfVector(gp);

                    for (int i = 0 ; i < nGaussP ; ++i)
                    {
                        for (int j = 0 ; j < nGaussP ; ++j)
                        {
                            //xi = gpx[i]
                            //eta = gpy[j]
                            Vector<double> N = BilinearN(gpx[i], gpy[j]);
                            Matrix<double> J1 = BilinearDN(gpx[i], gpy[j]) * DenseMatrix.OfColumnVectors(xCoords, yCoords);

                            double detJ = J1.Determinant();

                            for (int ii = 0 ; ii < 4 ; ++ii)
                            {
                                double dv = detJ * w[i] * w[j];

                                ret[ii * 2] = ret[ii * 2] + dv * Tx * N[ii];
                                ret[ii * 2 + 1] = ret[ii * 2 + 1] + dv * Ty * N[ii];
                            }
                        }
                    }

                    return ret;
                }
                catch (Exception)
                {
                    // Any exception yields eight zeros, the size the DGOF2_TxTy layout expects.
                    return DenseVector.Create(2 * 4, 0);
                }
            }
        }

        public partial class CalcElement_4Node_MindlinPlate2D : Base2D_4Node_CalcElement
        {
            public CalcElement_4Node_MindlinPlate2D(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override string ElementType()
            {
                return "4MindlinPlate2D";
            }

            public override void Init()
            {
                base.Init();

                try
                {
                    // Per node w, then the rotations a and b in the order and with the signs of
                    // the Kirchhoff plate: the slopes are -a and -b, so in a thin plate a = -dw/dx
                    // and b = -dw/dy.
                    _Ke = DenseMatrix.Create(12, 12, 0);

                    // Db pairs with the three-row bending B and Ds with the two-row shear B, so
                    // they must be 3x3 and 2x2.
                    Matrix<double> Db = mat.Get_Bending_2d(prof);
                    Matrix<double> Ds = mat.Get_Shear_2d(prof);

                    // Bending at 2x2 Gauss points, transverse shear at the one centre point, so
                    // that a thin plate does not lock.
                    foreach (int nGaussP in new int[] { 2, 1 })
                    {
                        Vector<double> gp = gaussPoint[nGaussP - 1];
                        Vector<double> w = gaussWeight[nGaussP - 1];

                        for (int i = 0; i < nGaussP; ++i)
                        {
                            for (int j = 0; j < nGaussP; ++j)
                            {
                                // The bilinear shape functions of the Kirchhoff plate's Fe and
                                // their derivatives by xi = gp[i] and eta = gp[j].
                                Vector<double> N = BilinearN(gp[i], gp[j]);
                                Matrix<double> dN = BilinearDN(gp[i], gp[j]);

                                Matrix<double> J = dN * DenseMatrix.OfColumnVectors(xCoords, yCoords);
                                // dNx holds the shape function derivatives by x in row 0 and by y
                                // in row 1, found by solving with the Jacobian.
                                Matrix<double> dNx = J.Inverse() * dN;

                                // Three rows for the bending pass and two for the shear pass; each
                                // node's columns start at k * 3 with w, a, b.
                                Matrix<double> B = DenseMatrix.Create(nGaussP == 2 ? 3 : 2, 12, 0);

                                for (int k = 0; k < 4; ++k)
                                {
                                    if (nGaussP == 2)
                                    {
                                        // curvatures d(-a)/dx, d(-b)/dy and their twist
                                        B[0, k * 3 + 1] = -dNx[0, k];
                                        B[1, k * 3 + 2] = -dNx[1, k];
                                        B[2, k * 3 + 1] = -dNx[1, k];
                                        B[2, k * 3 + 2] = -dNx[0, k];
                                    }
                                    else
                                    {
                                        // shear strains dw/dx + a and dw/dy + b
                                        B[0, k * 3] = dNx[0, k];
                                        B[1, k * 3] = dNx[1, k];
                                        B[0, k * 3 + 1] = N[k];
                                        B[1, k * 3 + 2] = N[k];
                                    }
                                }

                                // Each pass adds its own part to the same Ke, so the bending and
                                // shear stiffness end up summed.
                                _Ke = _Ke + B.Transpose() * (nGaussP == 2 ? Db : Ds) * B * J.Determinant() * w[i] * w[j];
                            }
                        }
                    }

                    linearStaticStatus = LinearStaticStatus.OK;
                }
                catch (Exception e)
                {
                    linearStaticStatus = LinearStaticStatus.Error;
                    fe.Msg(string.Format(SharpFELib.Properties.Calc.LinearStatic_ElementInit_Exeption, e.Message));
                }
            }

            public override DGOF DGOFType()
            {
                return DGOF.DGOF3_TzRxRy;
            }

            override public Vector<double> Fe(double Tx, double Ty, double Tz, double Rx, double Ry, double Rz, bool isSelfWeight = false)
            {
                try
                {
                    // Same twelve entries as the Kirchhoff plate over the same four nodes: Tz
                    // spread with the bilinear shape functions, no load on the rotations.
                    CalcElement_4Node_KirchhoffPlate2D kirchhoff = new CalcElement_4Node_KirchhoffPlate2D(fe, ele);
                    // Only SetInternalVars runs on the temporary element, not Init, so no
                    // stiffness is built for it.
                    kirchhoff.SetInternalVars();
                    return kirchhoff.Fe(Tx, Ty, Tz, Rx, Ry, Rz, isSelfWeight);
                }
                catch (Exception)
                {
                    return DenseVector.Create(3 * 4, 0);
                }
            }
        }
    }
}
