/*
 * Exports the model to a legacy ASCII VTK grid and to a tab-separated text in sections, sums the
 * load and force vectors per direction, numbers the equations of the used nodes, and offers
 * geometry, matrix and node-creation helpers. Before numbering, CreateCoupleCollection must group
 * the couplings into sorted node groups. CalcGlobalDGOFs then walks usedNodes in order: IsFixed
 * says whether a direction is held, and for coupled nodes IsFirstCoupleNode and IsCoupled decide
 * whether a number already given to a partner is reused. The per-node lists it fills are read back
 * by IsCoupled through processedCoupleNodes. In the summing and numbering methods, dgofType
 * decides how positions map to Tx, Ty, Tz, Rx, Ry and Rz. Most methods catch every exception and
 * return false, 0, -1 or partial results instead of throwing.
 */
using MathNet.Numerics.LinearAlgebra;
using SharpFELib.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SharpFELib
{
    /// <summary>
    /// Hauptklasse des Finit-Elemente-Systems
    /// </summary>
    public partial class FESystem
    {
        #region Protokollieren
        /// <summary>
        /// Writes a legacy ASCII VTK unstructured grid with the points, the connectivity and cell
        /// types of the two-dimensional elements, and a three-component point field named defo
        /// taken from the first load case. It returns true when all of it was written. On any
        /// exception it returns false, and the file may then hold only part of the output.
        /// </summary>
        public bool SaveVtk(string fileName)
        {
            try
            {
                // The invariant culture keeps a dot as the decimal separator in coordinates and
                // results, whatever the machine's culture. The count lines are plain integers and
                // are formatted without it.
                CultureInfo culture = CultureInfo.InvariantCulture;
                // The file is overwritten, not appended to. The writer is closed on leaving, an
                // exception included.
                using TextWriter writer = new StreamWriter(fileName, false);
                // The first four lines are the fixed legacy VTK header: the version line, a free
                // title line, the ASCII encoding and the dataset type.
                writer.WriteLine("# vtk DataFile Version 2.0");
                writer.WriteLine("SharpFELib export");
                writer.WriteLine("ASCII");
                writer.WriteLine("DATASET UNSTRUCTURED_GRID");
                // One point is declared for every entry of NodeList, not just the used nodes, so
                // the POINTS count matches the number of defo tuples written at the end.
                writer.WriteLine(string.Format("POINTS {0} float", NodeList.Count));

                foreach (Node node in NodeList)
                {
                    // The position of a node in NodeList becomes its 0-based VTK point id.
                    writer.WriteLine(string.Format(culture, "{0} {1} {2}", node.X, node.Y, node.Z));
                }

                // The size field counts every integer in the CELLS block: each line holds its
                // number of point ids and the ids, so 5 for a quad and 4 for a triangle. For
                // example, 10 quads give "CELLS 10 50". Only Element2D entries are written below.
                List<Element2D> cells = ElementList.OfType<Element2D>().ToList();
                writer.WriteLine(string.Format("CELLS {0} {1}", cells.Count, cells.Sum(c => c.CalcElement.NumberOfNodes() + 1)));

                // This loop and the CELL_TYPES loop below walk ElementList in the same order and
                // pick the same Element2D entries, so the n-th connectivity line and the n-th type
                // line describe the same cell. Elements of other kinds do not appear in the grid.
                foreach (BaseElement e in ElementList)
                {
                    if (e is Element2D)
                    {
                        Element2D el = e as Element2D;
                        // A node's VTK point id is its position in NodeList, which nodeIndex
                        // gives. With nodes numbered 1, 2, 3, ... in order, element nodes 1, 2, 5, 4
                        // become point ids 0, 1, 4, 3. A three-node element writes its first three.
                        if (el.CalcElement.NumberOfNodes() == 3)
                            writer.WriteLine(string.Format(culture, "3 {0} {1} {2}", nodeIndex[el.Node1Number], nodeIndex[el.Node2Number], nodeIndex[el.Node3Number]));
                        else
                            writer.WriteLine(string.Format(culture, "4 {0} {1} {2} {3}", nodeIndex[el.Node1Number], nodeIndex[el.Node2Number], nodeIndex[el.Node3Number], nodeIndex[el.Node4Number]));
                    }
                }

                // One type line follows for each Element2D, so this count equals the cell count in
                // the CELLS header.
                writer.WriteLine(string.Format("CELL_TYPES {0}", cells.Count));

                foreach (BaseElement e in ElementList)
                {
                    if (e is Element2D)
                    {
                        // 9 is the VTK_QUAD cell type and 5 VTK_TRIANGLE, matching the
                        // connectivity written above.
                        writer.WriteLine(((Element2D)e).CalcElement.NumberOfNodes() == 3 ? "5" : "9");
                    }
                }

                // POINT_DATA opens the per-point data for all NodeList.Count points. "FIELD
                // solution 1" announces one array, and the next line gives its name, three
                // components per tuple, the number of tuples and the value type.
                writer.WriteLine(string.Format("POINT_DATA {0}", NodeList.Count));
                writer.WriteLine("FIELD solution 1");
                writer.WriteLine(string.Format("defo 3 {0} float", NodeList.Count));

                // The first load case's ResultMatrix holds a row a used node, in UsedNodes order;
                // a node that no element uses is written as not moved. Columns 0 to 2 are written
                // as the three components, so the matrix needs at least three columns.
                Matrix<double> r = loadcaseList[0].ResultMatrix;
                // Walking NodeList again keeps the tuples in the same order as the POINTS block.
                foreach (Node node in NodeList)
                {
                    // IndexOf returns -1 for a node number that is not in usedNodes, and that
                    // selects the zero tuple.
                    int i = usedNodes.IndexOf(node.NodeNumber);
                    writer.WriteLine(i < 0 ? "0 0 0" : string.Format(culture, "{0} {1} {2}", r[i, 0], r[i, 1], r[i, 2]));
                }

                writer.Close();

                return true;
            }
            catch (Exception e)
            {
                // Every exception ends here with false and no message, so the caller does not
                // learn the cause.
                return false;
            }
        }

        /// <summary>
        /// Writes the model as tab-separated text in sections headed by lines that start with "#":
        /// materials, profiles, nodes, area elements, one-dimensional elements, bearings,
        /// couplings, load cases and loads, each in its stored list order. Numbers go through
        /// string.Format with no culture, so decimal separators follow the current culture. Returns
        /// true on success and false on any exception.
        /// </summary>
        public bool SaveInfoCad(string fileName)
        {
            try
            {
                using TextWriter writer = new StreamWriter(fileName, false);

                writer.WriteLine("# material");

                foreach (Material m in materialList)
                {
                    // Material and profile lines start with a keyword before their id, mat or
                    // prof. Node lines carry no keyword, only the number and X, Y, Z.
                    writer.WriteLine(string.Format("mat\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}", m.MaterialId, m.Description, m.ElasticModulus, m.PoissonNumber, m.WeightDensity, m.AlphaT));
                }

                writer.WriteLine("# profile");

                foreach (Profile p in profileList)
                {
                    writer.WriteLine(string.Format("prof\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}", p.ProfileId, p.Description, p.Width, p.Ix, p.Iy, p.Iz));
                }

                writer.WriteLine("# nodes");

                foreach (Node n in nodeList)
                {
                    // Nodes come from nodeList in list order, used or not.
                    writer.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}", n.NodeNumber, n.X, n.Y, n.Z));
                }

                writer.WriteLine("# elements fläche");

                // Only Element2D entries go into this section. The same list is walked again below
                // for the Element1D entries.
                foreach (BaseElement e in elementList)
                {
                    if (e is Element2D)
                    {
                        string typeId = "";

                        // Only these two ElementType values have a code. Any other Element2D is
                        // written with an empty type field, which leaves two tabs side by side.
                        if (e.ElementType == "4MindlinPlate2D") typeId = "PV43";
                        else if (e.ElementType == "3Plane2D") typeId = "PD33";

                        Element2D el = e as Element2D;
                        // Four node numbers are written for every area element, a three-node
                        // element included, whatever Node4Number holds at the time. Four constant
                        // -1 fields follow, and then MaterialId.
                        writer.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t-1\t-1\t-1\t-1\t{6}", el.ElementNumber, typeId, el.Node1Number, el.Node2Number, el.Node3Number, el.Node4Number, el.MaterialId));
                    }
                }

                writer.WriteLine("# elements stab");

                foreach (BaseElement e in elementList)
                {
                    if (e is Element1D)
                    {
                        string typeId = "";

                        // Only Spring_TzRxRy has a code here. Other one-dimensional elements get
                        // an empty type field.
                        if (e.ElementType == "Spring_TzRxRy") typeId = "RF";

                        Element1D el = e as Element1D;
                        // The fields are the element number, the type code, both end nodes, a
                        // constant 0 and ProfileId.
                        writer.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}", el.ElementNumber, typeId, el.Node1Number, el.Node2Number, 0, el.ProfileId));
                    }
                }

                writer.WriteLine("# bearings");

                foreach (Bearing b in bearingList)
                {
                    // After the node number come three zeros and then one field per direction, Tx
                    // to Rz. A field is F where the bearing flag is false, which IsFixed treats as
                    // a held direction, and - where it is true. Each line ends with the same
                    // constant text.
                    writer.WriteLine(string.Format("{0}\t0\t0\t0\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}", b.NodeNumber, !b.Tx ? "F" : "-", !b.Ty ? "F" : "-", !b.Tz ? "F" : "-", !b.Rx ? "F" : "-", !b.Ry ? "F" : "-", !b.Rz ? "F" : "-", "Nie"));
                }

                writer.WriteLine("# couplings");

                foreach (Coupling c in couplingList)
                {
                    // The six direction flags are bools, so they appear as True or False, unlike
                    // the F and - written for bearings.
                    writer.WriteLine(string.Format("coupling\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}", c.Node1, c.Node2, c.Tx, c.Ty, c.Tz, c.Rx, c.Ry, c.Rz));
                }

                writer.WriteLine("# loadcases");

                foreach (LoadCase lc in loadcaseList)
                {
                    // This WriteLine overload formats its text the way string.Format does, filling
                    // in the id and the description.
                    writer.WriteLine("loadcase\t{0}\t{1}", lc.Id, lc.Description);
                }

                writer.WriteLine("# loads");

                foreach (Load l in loadList)
                {
                    // Each load line holds its load case, LType, Start, End and the six values
                    // Val1 to Val6 as they stand, which makes ten fields after the keyword.
                    writer.WriteLine(string.Format("load\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}",
                        l.LoadCase,
                        l.LType,
                        l.Start,
                        l.End,
                        l.Val1,
                        l.Val2,
                        l.Val3,
                        l.Val4,
                        l.Val5,
                        l.Val6));
                }

                writer.Close();

                return true;
            }
            catch (Exception ex)
            {
                // As in SaveVtk, an exception yields false, and the file keeps whatever was
                // written before it.
                return false;
            }
        }
        #endregion

        #region Lasten&Kraftvektor
        /// <summary>Ermittelt die Summe aller Lasten im Lastvektor</summary>
        /// <param name="lc">Referenz des LoadCase</param>
        /// <param name="tx">Referenz zur Summengrösse</param>
        /// <param name="ty">Referenz zur Summengrösse</param>
        /// <param name="tz">Referenz zur Summengrösse</param>
        /// <param name="rx">Referenz zur Summengrösse</param>
        /// <param name="ry">Referenz zur Summengrösse</param>
        /// <param name="rz">Referenz zur Summengrösse</param>
        public void GetLoadsSum(LoadCase lc, ref double tx, ref double ty, ref double tz, ref double rx, ref double ry, ref double rz)
        {
            // Sums LoadVect_Complete per direction, using each entry's position modulo the
            // layout's count of directions. This reads the vector as consecutive per-node blocks
            // in dgofType order. Directions the layout lacks stay 0, and a dgofType not listed
            // leaves all six at 0. Example for DGOF3_TxTyRx with entries 1, 2, 3, 4, 5, 6: tx = 1
            // + 4 = 5, ty = 2 + 5 = 7, rx = 3 + 6 = 9.
            try
            {
                // All six outputs are cleared before anything else. Incoming values are therefore
                // discarded even on the early return, or when lc is null and the catch swallows
                // the error.
                tx = 0;
                ty = 0;
                tz = 0;
                rx = 0;
                ry = 0;
                rz = 0;

                // A null LoadVect_Complete gives six zeros.
                if (lc.LoadVect_Complete == null) return;

                // An exception inside the loop is swallowed and leaves the partial sums of the
                // entries before it.
                for (int i = 0; i < lc.LoadVect_Complete.Count; i++)
                {
                    // dgofType is tested again for every entry, but the same branch is chosen each
                    // time.
                    if (dgofType == DGOF.DGOF2_TxTy)
                    {
                        // In the two-direction layout, even positions add to tx and odd positions
                        // add to ty.
                        if (i % 2 == 0) tx = tx + lc.LoadVect_Complete[i];
                        else if (i % 2 == 1) ty = ty + lc.LoadVect_Complete[i];
                    }
                    else if (dgofType == DGOF.DGOF2_TyRx)
                    {
                        if (i % 2 == 0) ty = ty + lc.LoadVect_Complete[i];
                        else if (i % 2 == 1) rx = rx + lc.LoadVect_Complete[i];
                    }
                    else if (dgofType == DGOF.DGOF3_TxTyRx)
                    {
                        if (i % 3 == 0) tx = tx + lc.LoadVect_Complete[i];
                        else if (i % 3 == 1) ty = ty + lc.LoadVect_Complete[i];
                        else if (i % 3 == 2) rx = rx + lc.LoadVect_Complete[i];
                    }
                    else if (dgofType == DGOF.DGOF3_TxTyTz)
                    {
                        if (i % 3 == 0) tx = tx + lc.LoadVect_Complete[i];
                        else if (i % 3 == 1) ty = ty + lc.LoadVect_Complete[i];
                        else if (i % 3 == 2) tz = tz + lc.LoadVect_Complete[i];
                    }
                    else if (dgofType == DGOF.DGOF3_TzRxRy)
                    {
                        // In this layout position 0 is Tz, not Tx, so tx stays 0.
                        if (i % 3 == 0) tz = tz + lc.LoadVect_Complete[i];
                        else if (i % 3 == 1) rx = rx + lc.LoadVect_Complete[i];
                        else if (i % 3 == 2) ry = ry + lc.LoadVect_Complete[i];
                    }
                    else if (dgofType == DGOF.DGOF4_TxTyRxRy)
                    {
                        if (i % 4 == 0) tx = tx + lc.LoadVect_Complete[i];
                        else if (i % 4 == 1) ty = ty + lc.LoadVect_Complete[i];
                        else if (i % 4 == 2) rx = rx + lc.LoadVect_Complete[i];
                        else if (i % 4 == 3) ry = ry + lc.LoadVect_Complete[i];
                    }
                    else if (dgofType == DGOF.DGOF6_TxTyTzRxRyRz)
                    {
                        // In the six-direction layout each position modulo 6 feeds one sum, from
                        // Tx at 0 to Rz at 5.
                        if (i % 6 == 0) tx = tx + lc.LoadVect_Complete[i];
                        else if (i % 6 == 1) ty = ty + lc.LoadVect_Complete[i];
                        else if (i % 6 == 2) tz = tz + lc.LoadVect_Complete[i];
                        else if (i % 6 == 3) rx = rx + lc.LoadVect_Complete[i];
                        else if (i % 6 == 4) ry = ry + lc.LoadVect_Complete[i];
                        else if (i % 6 == 5) rz = rz + lc.LoadVect_Complete[i];
                    }
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>Ermittelt die Kraftsumme im aufgelösten System</summary>
        /// <param name="lc">Referenz des LoadCase</param>
        /// <param name="tx">Referenz zur Summengrösse</param>
        /// <param name="ty">Referenz zur Summengrösse</param>
        /// <param name="tz">Referenz zur Summengrösse</param>
        /// <param name="rx">Referenz zur Summengrösse</param>
        /// <param name="ry">Referenz zur Summengrösse</param>
        /// <param name="rz">Referenz zur Summengrösse</param>
        public void GetForcesSum(LoadCase lc, ref double tx, ref double ty, ref double tz, ref double rx, ref double ry, ref double rz)
        {
            // Works exactly like GetLoadsSum but reads lc.Forces; the position-to-direction
            // mapping is the same. Example for DGOF2_TyRx with Forces 10, -2, 5, 1: ty = 10 + 5 =
            // 15, rx = -2 + 1 = -1, and the other four stay 0.
            try
            {
                tx = 0;
                ty = 0;
                tz = 0;
                rx = 0;
                ry = 0;
                rz = 0;

                // A null Forces gives six zeros, as a null load vector does.
                if (lc.Forces == null) return;

                for (int i = 0; i < lc.Forces.Count; i++)
                {
                    if (dgofType == DGOF.DGOF2_TxTy)
                    {
                        if (i % 2 == 0) tx = tx + lc.Forces[i];
                        else if (i % 2 == 1) ty = ty + lc.Forces[i];
                    }
                    else if (dgofType == DGOF.DGOF2_TyRx)
                    {
                        if (i % 2 == 0) ty = ty + lc.Forces[i];
                        else if (i % 2 == 1) rx = rx + lc.Forces[i];
                    }
                    else if (dgofType == DGOF.DGOF3_TxTyRx)
                    {
                        if (i % 3 == 0) tx = tx + lc.Forces[i];
                        else if (i % 3 == 1) ty = ty + lc.Forces[i];
                        else if (i % 3 == 2) rx = rx + lc.Forces[i];
                    }
                    else if (dgofType == DGOF.DGOF3_TxTyTz)
                    {
                        if (i % 3 == 0) tx = tx + lc.Forces[i];
                        else if (i % 3 == 1) ty = ty + lc.Forces[i];
                        else if (i % 3 == 2) tz = tz + lc.Forces[i];
                    }
                    else if (dgofType == DGOF.DGOF3_TzRxRy)
                    {
                        if (i % 3 == 0) tz = tz + lc.Forces[i];
                        else if (i % 3 == 1) rx = rx + lc.Forces[i];
                        else if (i % 3 == 2) ry = ry + lc.Forces[i];
                    }
                    else if (dgofType == DGOF.DGOF4_TxTyRxRy)
                    {
                        if (i % 4 == 0) tx = tx + lc.Forces[i];
                        else if (i % 4 == 1) ty = ty + lc.Forces[i];
                        else if (i % 4 == 2) rx = rx + lc.Forces[i];
                        else if (i % 4 == 3) ry = ry + lc.Forces[i];
                    }
                    else if (dgofType == DGOF.DGOF6_TxTyTzRxRyRz)
                    {
                        if (i % 6 == 0) tx = tx + lc.Forces[i];
                        else if (i % 6 == 1) ty = ty + lc.Forces[i];
                        else if (i % 6 == 2) tz = tz + lc.Forces[i];
                        else if (i % 6 == 3) rx = rx + lc.Forces[i];
                        else if (i % 6 == 4) ry = ry + lc.Forces[i];
                        else if (i % 6 == 5) rz = rz + lc.Forces[i];
                    }
                }
            }
            catch (Exception ex) { }
        }
        #endregion

        #region Freiheitsgrade
        /// <summary>Berechnet die Freiheitsgrade</summary>
        protected void CalcGlobalDGOFs()
        {
            // Gives each local direction of each used node an entry in that node's DgofList: -1
            // when IsFixed holds the direction, otherwise a 1-based equation number. A free
            // direction of an uncoupled node, or of the first node of a coupling group, takes the
            // next number. Other coupled nodes reuse a number found by IsCoupled, or take the next
            // one if none is found. An exception ends the pass silently: globalDgof stays at the
            // count reached and the two messages are not sent.
            try
            {
                // globalDgof counts the distinct numbers handed out. After the loop it is the
                // reduced count that is reported.
                globalDgof = 0;

                // Example for DGOF2_TxTy with 2 directions per node and usedNodes 1, 2, 3. Node 1
                // has a bearing with Tx false and Ty true. Nodes 2 and 3 form one group coupled in
                // Tx only. Node 1 gets [-1, 1]. Node 2, first in its group, gets [2, 3]. For node
                // 3, IsCoupled finds node 2 tied in Tx and returns 2, but finds nothing in Ty, so
                // node 3 gets [2, 4]. globalDgof ends at 4 and totalDgof at 6.
                foreach (int nd in usedNodes)
                {
                    // A new list replaces any earlier one. Entries are added in direction order,
                    // so position dgof - 1 belongs to direction dgof.
                    nodeList[nodeIndex[nd]].DgofList = new List<int>();

                    // The seven branches differ only in their loop bound of 2, 3, 4 or 6
                    // directions. The numbering rule inside each is the same.
                    if (dgofType == DGOF.DGOF2_TxTy)
                    {
                        for (int dgof = 1; dgof <= 2; dgof++)
                        {
                            // The bearing test comes first, so a held direction is -1 even on a
                            // coupled node, and no number is looked up for it.
                            if (!IsFixed(nd, dgof))
                            {
                                if (coupleNodes.Contains(nd))
                                {
                                    // The first node of a group, which is its lowest number after
                                    // the sort in CreateCoupleCollection, gets new numbers without
                                    // asking IsCoupled. Its partners can then borrow those
                                    // numbers.
                                    if (IsFirstCoupleNode(nd))
                                    {
                                        globalDgof++;
                                        nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                    }
                                    else
                                    {
                                        // gd is set only when IsCoupled returns true. The -1
                                        // passed as the calling node means the search starts with
                                        // every partner of nd.
                                        int gd = -1;
                                        if (!IsCoupled(nd, -1, dgof, ref gd))
                                        {
                                            globalDgof++;
                                            nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                        }
                                        else
                                        {
                                            // gd is stored as found. If the partner's entry is -1
                                            // because that direction is held there, this coupled
                                            // direction is recorded as -1 too.
                                            nodeList[nodeIndex[nd]].DgofList.Add(gd);
                                        }
                                    }
                                }
                                else
                                {
                                    globalDgof++;
                                    nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                }
                            }
                            else
                            {
                                // -1 marks a held direction. It gets no equation number and does
                                // not advance globalDgof.
                                nodeList[nodeIndex[nd]].DgofList.Add(-1);
                            }
                        }
                    }
                    else if (dgofType == DGOF.DGOF2_TyRx)
                    {
                        for (int dgof = 1; dgof <= 2; dgof++)
                        {
                            if (!IsFixed(nd, dgof))
                            {
                                if (coupleNodes.Contains(nd))
                                {
                                    if (IsFirstCoupleNode(nd))
                                    {
                                        globalDgof++;
                                        nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                    }
                                    else
                                    {
                                        int gd = -1;
                                        if (!IsCoupled(nd, -1, dgof, ref gd))
                                        {
                                            globalDgof++;
                                            nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                        }
                                        else
                                        {
                                            nodeList[nodeIndex[nd]].DgofList.Add(gd);
                                        }
                                    }
                                }
                                else
                                {
                                    globalDgof++;
                                    nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                }
                            }
                            else
                            {
                                nodeList[nodeIndex[nd]].DgofList.Add(-1);
                            }
                        }
                    }
                    else if (dgofType == DGOF.DGOF3_TxTyRx)
                    {
                        for (int dgof = 1; dgof <= 3; dgof++)
                        {
                            if (!IsFixed(nd, dgof))
                            {
                                if (coupleNodes.Contains(nd))
                                {
                                    if (IsFirstCoupleNode(nd))
                                    {
                                        globalDgof++;
                                        nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                    }
                                    else
                                    {
                                        int gd = -1;
                                        if (!IsCoupled(nd, -1, dgof, ref gd))
                                        {
                                            globalDgof++;
                                            nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                        }
                                        else
                                        {
                                            nodeList[nodeIndex[nd]].DgofList.Add(gd);
                                        }
                                    }
                                }
                                else
                                {
                                    globalDgof++;
                                    nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                }
                            }
                            else
                            {
                                nodeList[nodeIndex[nd]].DgofList.Add(-1);
                            }
                        }
                    }
                    else if (dgofType == DGOF.DGOF3_TxTyTz)
                    {
                        for (int dgof = 1; dgof <= 3; dgof++)
                        {
                            if (!IsFixed(nd, dgof))
                            {
                                if (coupleNodes.Contains(nd))
                                {
                                    if (IsFirstCoupleNode(nd))
                                    {
                                        globalDgof++;
                                        nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                    }
                                    else
                                    {
                                        int gd = -1;
                                        if (!IsCoupled(nd, -1, dgof, ref gd))
                                        {
                                            globalDgof++;
                                            nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                        }
                                        else
                                        {
                                            nodeList[nodeIndex[nd]].DgofList.Add(gd);
                                        }
                                    }
                                }
                                else
                                {
                                    globalDgof++;
                                    nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                }
                            }
                            else
                            {
                                nodeList[nodeIndex[nd]].DgofList.Add(-1);
                            }
                        }
                    }
                    else if (dgofType == DGOF.DGOF3_TzRxRy)
                    {
                        for (int dgof = 1; dgof <= 3; dgof++)
                        {
                            if (!IsFixed(nd, dgof))
                            {
                                if (coupleNodes.Contains(nd))
                                {
                                    if (IsFirstCoupleNode(nd))
                                    {
                                        globalDgof++;
                                        nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                    }
                                    else
                                    {
                                        int gd = -1;
                                        if (!IsCoupled(nd, -1, dgof, ref gd))
                                        {
                                            globalDgof++;
                                            nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                        }
                                        else
                                        {
                                            nodeList[nodeIndex[nd]].DgofList.Add(gd);
                                        }
                                    }
                                }
                                else
                                {
                                    globalDgof++;
                                    nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                }
                            }
                            else
                            {
                                nodeList[nodeIndex[nd]].DgofList.Add(-1);
                            }
                        }
                    }
                    else if (dgofType == DGOF.DGOF4_TxTyRxRy)
                    {
                        for (int dgof = 1; dgof <= 4; dgof++)
                        {
                            if (!IsFixed(nd, dgof))
                            {
                                if (coupleNodes.Contains(nd))
                                {
                                    if (IsFirstCoupleNode(nd))
                                    {
                                        globalDgof++;
                                        nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                    }
                                    else
                                    {
                                        int gd = -1;
                                        if (!IsCoupled(nd, -1, dgof, ref gd))
                                        {
                                            globalDgof++;
                                            nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                        }
                                        else
                                        {
                                            nodeList[nodeIndex[nd]].DgofList.Add(gd);
                                        }
                                    }
                                }
                                else
                                {
                                    globalDgof++;
                                    nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                }
                            }
                            else
                            {
                                nodeList[nodeIndex[nd]].DgofList.Add(-1);
                            }
                        }
                    }
                    else if (dgofType == DGOF.DGOF6_TxTyTzRxRyRz)
                    {
                        for (int dgof = 1; dgof <= 6; dgof++)
                        {
                            if (!IsFixed(nd, dgof))
                            {
                                if (coupleNodes.Contains(nd))
                                {
                                    if (IsFirstCoupleNode(nd))
                                    {
                                        globalDgof++;
                                        nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                    }
                                    else
                                    {
                                        int gd = -1;
                                        if (!IsCoupled(nd, -1, dgof, ref gd))
                                        {
                                            globalDgof++;
                                            nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                        }
                                        else
                                        {
                                            nodeList[nodeIndex[nd]].DgofList.Add(gd);
                                        }
                                    }
                                }
                                else
                                {
                                    globalDgof++;
                                    nodeList[nodeIndex[nd]].DgofList.Add(globalDgof);
                                }
                            }
                            else
                            {
                                nodeList[nodeIndex[nd]].DgofList.Add(-1);
                            }
                        }
                    }

                    // Every used node, coupled or not, is appended here once its list is complete.
                    // IsCoupled borrows numbers only from nodes in processedCoupleNodes, and this
                    // method only ever appends to that list.
                    processedCoupleNodes.Add(nd);
                }

                // totalDgof counts every direction of every used node, held and shared ones
                // included; in the example above it is 6 against a globalDgof of 4.
                totalDgof = dgofPerNode * usedNodes.Count;

                // Both counts are reported through Msg using the resource format strings, the
                // reduced count first.
                Msg(string.Format(SystemCheck.ReducedCountDGOF, globalDgof));
                Msg(string.Format(SystemCheck.TotalDGOF, totalDgof));
            }
            catch (Exception ex) { }
        }

        /// <summary>Stellt zu einem DGOF die globalDgoF eines bereits gekoppelten Knoten dar</summary>
        /// <param name="node">Betrachteter Knoten</param>
        /// <param name="node2">Betrachteter Knoten, welcher eine Kopplung mit bearbeitungspartner hat</param>
        /// <param name="dgof">lokaler Freiheitsgrad des betrachteten Knotens</param>
        /// <param name="globalDgof">Referenz der globalen Freiheitsgrad-Nummer, die einem bereits gekoppelten Freiheitsgrad zugeordnet ist</param>
        /// <param name="visited">Knoten, die diese Suche schon durchlaufen hat</param>
        /// <returns>Falls Kopplung besteht: TRUE</returns>
        protected bool IsCoupled(int node, int node2, int dgof, ref int globalDgof, List<int> visited = null)
        {
            // This searches the coupling group of node for a partner that is already numbered and
            // coupled in the requested direction. It returns true with that partner's global
            // number in globalDgof. node2 is the node this call was reached from and is skipped so
            // the recursion does not walk straight back; nodes in visited are skipped as well, so
            // a closed loop of couplings ends. Any exception, including node being in no group,
            // yields false.
            try
            {
                // The visited list is shared by reference with all recursive calls of one search,
                // so a node reached on one branch is skipped on every later branch too.
                visited = visited ?? new List<int>();
                visited.Add(node);

                // Only the first group that contains node is searched.
                List<int> coupleGroup = null;

                // passende Gruppe von gekoppelten Knoten suchen
                foreach (List<int> cgroup in coupleCollection)
                {
                    if (cgroup.Contains(node))
                    {
                        coupleGroup = cgroup;
                        break;
                    }
                }

                // Liste mit allen gekoppelten Knoten, die nur node als Referenzknoten besitzen erstellen (falls Kopplung gelöst)
                List<Coupling> nodeCouplings = new List<Coupling>();

                // Partners are the members of that group that share a coupling of their own with
                // node. Members linked to node only through other nodes are reached through the
                // recursion.
                for (int i = 0; i < coupleGroup.Count; i++)
                {
                    if (coupleGroup[i] == node) continue;
                    if (coupleGroup[i] == node2) continue;
                    if (visited.Contains(coupleGroup[i])) continue;

                    // coupleIndex is looked up with the two node numbers joined by a dot, in both
                    // orders, so the coupling is found whichever end was stored first.
                    string s1 = $"{coupleGroup[i]}.{node}";
                    string s2 = $"{node}.{coupleGroup[i]}";

                    if (coupleIndex.ContainsKey(s1))
                    {
                        // A new Coupling is built from the list entry. When its Node1 is node, the
                        // two ends are swapped on this new object, so afterwards Node1 names the
                        // partner and Node2 is node.
                        Coupling c = new Coupling(this, couplingList[coupleIndex[s1]]);

                        if (c.Node1 == node)
                        {
                            c.Node1 = c.Node2;
                            c.Node2 = node;
                        }

                        nodeCouplings.Add(c);
                    }
                    else if (coupleIndex.ContainsKey(s2))
                    {
                        Coupling c = new Coupling(this, couplingList[coupleIndex[s2]]);

                        if (c.Node1 == node)
                        {
                            c.Node1 = c.Node2;
                            c.Node2 = node;
                        }

                        nodeCouplings.Add(c);
                    }
                }

                // Partners are tried in ascending Node1, so when several partners qualify, the
                // lowest-numbered one supplies the number.
                nodeCouplings.Sort(SortCouplePairs);

                // nach gefundendem gekoppelten Knoten abhängig vom DGOF suchen
                foreach (Coupling nc in nodeCouplings)
                {
                    // A partner that is already numbered answers at once from its DgofList. A
                    // partner not yet numbered is searched through in the else branch.
                    if (processedCoupleNodes.Contains(nc.Node1))
                    {
                        // Each branch maps dgof to the coupling flag of the same direction that
                        // IsFixed and DgofComponents use. On a tie it returns the partner's entry
                        // at position dgof - 1; an untied direction moves on to the next partner.
                        // Example for DGOF3_TzRxRy and dgof 2: the flag checked is Rx and the
                        // result is DgofList[1].
                        if (dgofType == DGOF.DGOF2_TxTy)
                        {
                            if (dgof == 1)
                            {
                                if (nc.Tx)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[0];
                                    return true;
                                }
                            }
                            else if (dgof == 2)
                            {
                                if (nc.Ty)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[1];
                                    return true;
                                }
                            }
                        }
                        else if (dgofType == DGOF.DGOF2_TyRx)
                        {
                            if (dgof == 1)
                            {
                                if (nc.Ty)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[0];
                                    return true;
                                }
                            }
                            else if (dgof == 2)
                            {
                                if (nc.Rx)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[1];
                                    return true;
                                }
                            }
                        }
                        else if (dgofType == DGOF.DGOF3_TxTyRx)
                        {
                            if (dgof == 1)
                            {
                                if (nc.Tx)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[0];
                                    return true;
                                }
                            }
                            else if (dgof == 2)
                            {
                                if (nc.Ty)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[1];
                                    return true;
                                }
                            }
                            else if (dgof == 3)
                            {
                                if (nc.Rx)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[2];
                                    return true;
                                }
                            }
                        }
                        else if (dgofType == DGOF.DGOF3_TxTyTz)
                        {
                            if (dgof == 1)
                            {
                                if (nc.Tx)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[0];
                                    return true;
                                }
                            }
                            else if (dgof == 2)
                            {
                                if (nc.Ty)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[1];
                                    return true;
                                }
                            }
                            else if (dgof == 3)
                            {
                                if (nc.Tz)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[2];
                                    return true;
                                }
                            }
                        }
                        else if (dgofType == DGOF.DGOF3_TzRxRy)
                        {
                            if (dgof == 1)
                            {
                                if (nc.Tz)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[0];
                                    return true;
                                }
                            }
                            else if (dgof == 2)
                            {
                                if (nc.Rx)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[1];
                                    return true;
                                }
                            }
                            else if (dgof == 3)
                            {
                                if (nc.Ry)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[2];
                                    return true;
                                }
                            }
                        }
                        else if (dgofType == DGOF.DGOF4_TxTyRxRy)
                        {
                            if (dgof == 1)
                            {
                                if (nc.Tx)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[0];
                                    return true;
                                }
                            }
                            else if (dgof == 2)
                            {
                                if (nc.Ty)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[1];
                                    return true;
                                }
                            }
                            else if (dgof == 3)
                            {
                                if (nc.Rx)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[2];
                                    return true;
                                }
                            }
                            else if (dgof == 4)
                            {
                                if (nc.Ry)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[3];
                                    return true;
                                }
                            }
                        }
                        else if (dgofType == DGOF.DGOF6_TxTyTzRxRyRz)
                        {
                            if (dgof == 1)
                            {
                                if (nc.Tx)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[0];
                                    return true;
                                }
                            }
                            else if (dgof == 2)
                            {
                                if (nc.Ty)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[1];
                                    return true;
                                }
                            }
                            else if (dgof == 3)
                            {
                                if (nc.Tz)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[2];
                                    return true;
                                }
                            }
                            else if (dgof == 4)
                            {
                                if (nc.Rx)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[3];
                                    return true;
                                }
                            }
                            else if (dgof == 5)
                            {
                                if (nc.Ry)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[4];
                                    return true;
                                }
                            }
                            else if (dgof == 6)
                            {
                                if (nc.Rz)
                                {
                                    globalDgof = nodeList[nodeIndex[nc.Node1]].DgofList[5];
                                    return true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // An unprocessed partner passes the search on only in the directions its
                        // coupling ties. If that search finds nothing, the later partners are
                        // tried.
                        bool[] ties = new bool[] { nc.Tx, nc.Ty, nc.Tz, nc.Rx, nc.Ry, nc.Rz };

                        // DgofComponents turns dgof into the 0 to 5 index of its direction. With
                        // DGOF4_TxTyRxRy and dgof 3 that is index 3, which is Rx. A dgof beyond
                        // the layout's count throws here and so ends as false.
                        if (ties[DgofComponents()[dgof - 1]] && IsCoupled(nc.Node1, node, dgof, ref globalDgof, visited)) // ruft sich selber auf, um die Kopplung kommend von Knoten nc.Node2 durchzuziehen
                            return true;
                    }
                }

                // false means no chain of ties in this direction reaches an already numbered node.
                // The globalDgof argument is written only just before a true return, so on false
                // it keeps the value passed in.
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>The components Tx, Ty, Tz, Rx, Ry, Rz (0 to 5) of the system's DOF layout, in its order</summary>
        protected int[] DgofComponents()
        {
            // Maps each layout position to the index of its direction in Tx, Ty, Tz, Rx, Ry, Rz,
            // in the same order that IsFixed and IsCoupled use. For example, DGOF2_TyRx gives 1,
            // 3: position 0 is Ty and position 1 is Rx. DGOF6 and any dgofType not listed fall
            // through to all six. A new array is built on each call.
            if (dgofType == DGOF.DGOF2_TxTy) return new int[] { 0, 1 };
            if (dgofType == DGOF.DGOF2_TyRx) return new int[] { 1, 3 };
            if (dgofType == DGOF.DGOF3_TxTyRx) return new int[] { 0, 1, 3 };
            if (dgofType == DGOF.DGOF3_TxTyTz) return new int[] { 0, 1, 2 };
            if (dgofType == DGOF.DGOF3_TzRxRy) return new int[] { 2, 3, 4 };
            if (dgofType == DGOF.DGOF4_TxTyRxRy) return new int[] { 0, 1, 3, 4 };
            return new int[] { 0, 1, 2, 3, 4, 5 };
        }

        /// <summary>Vergleichsmethode für Kopplungspaare</summary>
        /// <param name="c1">Kopplung 1</param>
        /// <param name="c2">Kopplung 2</param>
        /// <returns>Vergleichsergebnis der ersten Knotennummern</returns>
        protected int SortCouplePairs(Coupling c1, Coupling c2)
        {
            // Orders couplings by ascending Node1 using int comparison. Node2 is ignored, so two
            // couplings with the same Node1 compare equal.
            return c1.Node1.CompareTo(c2.Node1);
        }

        /// <summary>Prüft, ob der Knoten der "erste Knoten" in der Kopplungsgruppe ist</summary>
        /// <param name="node">Betrachteter Knoten</param>
        /// <returns>Falls knoten der "erste Knoten" ist, TRUE</returns>
        protected bool IsFirstCoupleNode(int node)
        {
            try
            {
                // The search does not stop at the first group that contains node. It returns true
                // if node leads any group, and false if it leads none or is in no group.
                foreach (List<int> cgroup in coupleCollection)
                {
                    if (cgroup.Contains(node))
                    {
                        // CreateCoupleCollection sorts each group in ascending order, so position
                        // 0 holds the group's lowest node number.
                        if (cgroup[0] == node)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>Stellt fest, ob der DgoF eines Knotens eine Lagerbedingung hat</summary>
        /// <param name="node">Knotennummer</param>
        /// <param name="dgof">DgoF als Zahl (von 1 bis DgofsPerNode)</param>
        /// <returns>TRUE, falls Lagerung gesetzt ist</returns>
        protected bool IsFixed(int node, int dgof)
        {
            try
            {
                // A node with no entry in bearingIndex has no bearing, so every one of its
                // directions counts as free.
                if (!bearingIndex.ContainsKey(node))
                {
                    return false;
                }
                else
                {
                    Bearing b = bearingList[bearingIndex[node]];

                    // A bearing flag that is false marks the direction as held, and true leaves it
                    // free. dgof is the 1-based layout position, so in DGOF3_TzRxRy dgof 1 tests
                    // Tz. A dgof out of range or a dgofType not listed gives false.
                    if (dgofType == DGOF.DGOF2_TxTy)
                    {
                        if (dgof == 1 && !b.Tx) return true;
                        if (dgof == 2 && !b.Ty) return true;
                    }
                    else if (dgofType == DGOF.DGOF2_TyRx)
                    {
                        if (dgof == 1 && !b.Ty) return true;
                        if (dgof == 2 && !b.Rx) return true;
                    }
                    else if (dgofType == DGOF.DGOF3_TxTyRx)
                    {
                        if (dgof == 1 && !b.Tx) return true;
                        if (dgof == 2 && !b.Ty) return true;
                        if (dgof == 3 && !b.Rx) return true;
                    }
                    else if (dgofType == DGOF.DGOF3_TxTyTz)
                    {
                        if (dgof == 1 && !b.Tx) return true;
                        if (dgof == 2 && !b.Ty) return true;
                        if (dgof == 3 && !b.Tz) return true;
                    }
                    else if (dgofType == DGOF.DGOF3_TzRxRy)
                    {
                        if (dgof == 1 && !b.Tz) return true;
                        if (dgof == 2 && !b.Rx) return true;
                        if (dgof == 3 && !b.Ry) return true;
                    }
                    else if (dgofType == DGOF.DGOF4_TxTyRxRy)
                    {
                        if (dgof == 1 && !b.Tx) return true;
                        if (dgof == 2 && !b.Ty) return true;
                        if (dgof == 3 && !b.Rx) return true;
                        if (dgof == 4 && !b.Ry) return true;
                    }
                    else if (dgofType == DGOF.DGOF6_TxTyTzRxRyRz)
                    {
                        if (dgof == 1 && !b.Tx) return true;
                        if (dgof == 2 && !b.Ty) return true;
                        if (dgof == 3 && !b.Tz) return true;
                        if (dgof == 4 && !b.Rx) return true;
                        if (dgof == 5 && !b.Ry) return true;
                        if (dgof == 6 && !b.Rz) return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                // An exception counts as not held, so CalcGlobalDGOFs would number that direction
                // as free.
                return false;
            }
        }

        /// <summary>Erstellt die aktuelle Kopplungsgruppen-Liste</summary>
        protected void CreateCoupleCollection()
        {
            try
            {
                // Merges the couplings into groups of connected nodes. Each coupling joins a group
                // that holds either of its ends, or starts a new group, and then pulls in later
                // couplings that touch that group. Groups already in coupleCollection are
                // extended, not replaced. Example with couplings (1,2), (3,4), (2,3): the first
                // makes [1, 2], the chase adds 3 from (2,3), and the second coupling then adds 4,
                // ending with one group [1, 2, 3, 4].
                for (int i = 0; i < couplingList.Count; i++)
                {
                    Coupling c = couplingList[i];
                    // cList ends up as the group this coupling belongs to. It is passed by
                    // reference to CoupleCollection, which extends this same list object inside
                    // coupleCollection.
                    List<int> cList = null;

                    // The loop does not break, so when the two ends lie in different groups, the
                    // last such group in coupleCollection is taken.
                    foreach (List<int> group in coupleCollection)
                    {
                        if (group.Contains(c.Node1) || group.Contains(c.Node2))
                        {
                            cList = group;
                        }
                    }

                    // Ends already present are not added again, so a group holds each node only
                    // once.
                    if (cList != null)
                    {
                        if (!cList.Contains(c.Node1)) cList.Add(c.Node1);
                        if (!cList.Contains(c.Node2)) cList.Add(c.Node2);
                    }
                    else
                    {
                        cList = new List<int>();
                        cList.Add(c.Node1);
                        cList.Add(c.Node2);

                        coupleCollection.Add(cList);
                    }

                    // alle x folgenden Kopplungen durchlaufen und zuordnen, falls verbunden mit cList
                    bool found = true;
                    // iter moves one step per round while CoupleCollection scans from iter to the
                    // end, so each round can add the ends of the first coupling at or after iter
                    // that touches cList. The loop stops at the first round that finds none, at
                    // the latest when iter reaches couplingList.Count.
                    int iter = i + 1;

                    while (found)
                    {
                        found = CoupleCollection(iter, ref cList);
                        iter++;
                    }
                }

                // Sorting each group in ascending order puts the lowest node number at position 0,
                // which IsFirstCoupleNode relies on.
                for (int i = 0; i < coupleCollection.Count; i++)
                {
                    coupleCollection[i].Sort();
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>Prüft ab Index des wievielten Kopplungs-Eintrags, ob weitere Kopplungen zusammengefasst werden können</summary>
        /// <param name="index">Index in der Kopplungsliste</param>
        /// <param name="cList">aktuelle Kopplungsgruppe</param>
        /// <returns>TRUE, falls neuer Eintrag gemacht wurde</returns>
        protected bool CoupleCollection(int index, ref List<int> cList)
        {
            try
            {
                // Returns true at the first coupling from index on that touches cList, even when
                // both its ends were already in the group. A start index at or past the end
                // returns false at once, and an exception also returns false; either ends the
                // caller's while loop.
                for (int i = index; i < couplingList.Count; i++)
                {
                    Coupling c = couplingList[i];

                    if (cList.Contains(c.Node1) || cList.Contains(c.Node2))
                    {
                        if (!cList.Contains(c.Node1)) cList.Add(c.Node1);
                        if (!cList.Contains(c.Node2)) cList.Add(c.Node2);

                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>Ermittelt den höheren der beiden SystemStatus-Werte</summary>
        /// <param name="s1">Statuswert 1</param>
        /// <param name="s2">Statuswert 2</param>
        /// <returns>Status von s1 oder s2, je nach dem was größer ist</returns>
        protected SystemStatus MaxStatus(SystemStatus s1, SystemStatus s2)
        {
            // For an enum, CompareTo orders by underlying value, so the status with the higher
            // value wins. On a tie, s1 is returned.
            return s1.CompareTo(s2) >= 0 ? s1 : s2;
        }

        /// <summary>Node in einen Vektor konvertieren (3D - Kann auch für das zweidimensionale FE-Programm benutzt werden, da in C# beliebig viele Dimensionen im (Math.Net-) Vektor existieren)</summary>
        /// <param name="node">Knotennummer</param>
        /// <returns>Vektor der Knotenkoordinaten</returns>
        protected Vector<double> N2v(int node)
        {
            // The node is found by its number through nodeIndex, looked up three times. The vector
            // always has three entries, with Z as stored even in a plane system.
            return Vector<double>.Build.Dense(new double[] { nodeList[nodeIndex[node]].X, nodeList[nodeIndex[node]].Y, nodeList[nodeIndex[node]].Z });
        }

        /// <summary>Node in einen Vektor konvertieren (3D - Kann auch für das zweidimensionale FE-Programm benutzt werden, da in C# beliebig viele Dimensionen im (Math.Net-) Vektor existieren)</summary>
        /// <param name="node">Knoten</param>
        /// <returns>Vektor der Knotenkoordinaten</returns>
        protected Vector<double> N2v(Node node)
        {
            // Gives the same vector as the number-based overload, taken straight from the Node
            // object without any lookup.
            return Vector<double>.Build.Dense(new double[] { node.X, node.Y, node.Z });
        }

        /// <summary>Node in einen Vektor konvertieren (3D - Kann auch für das zweidimensionale FE-Programm benutzt werden, da in C# beliebig viele Dimensionen im (Math.Net-) Vektor existieren)</summary>
        /// <param name="node">Knoten</param>
        /// <param name="zValue">z-Koordinate des Vektors</param>
        /// <returns>Vektor der Knotenkoordinaten</returns>
        protected Vector<double> N2v(Node node, double zValue)
        {
            // Z is replaced by zValue; distance2D passes 0 so that height differences drop out.
            return Vector<double>.Build.Dense(new double[] { node.X, node.Y, zValue });
        }

        /// <summary>Abstand zweier Knoten im Raum</summary>
        protected double distance(Node n1, Node n2)
        {
            // The Euclidean length of the difference. For example, (0, 0, 5) to (3, 4, -2) gives
            // sqrt(9 + 16 + 49) ≈ 8.60.
            return (N2v(n2) - N2v(n1)).L2Norm();
        }

        /// <summary>Abstand zweier Knoten in der XY-Ebene</summary>
        protected double distance2D(Node n1, Node n2)
        {
            // Both Z values become 0, so the same two nodes give 5: only the X and Y offsets of 3
            // and 4 count.
            return (N2v(n2, 0) - N2v(n1, 0)).L2Norm();
        }

        /// <summary>Neuer Knoten in der Mitte zwischen zwei Knoten</summary>
        protected Node midpoint(Node n1, Node n2)
        {
            // The new node is only created. It is not added to nodeList, and no NodeNumber is set
            // here.
            return new Node(this, (n1.X + n2.X) / 2.0, (n1.Y + n2.Y) / 2.0, (n1.Z + n2.Z) / 2.0);
        }

        /// <summary>Prüft, ob zwei Punkte näher als die Toleranz beieinander liegen</summary>
        protected bool comparePoint(Node n1, Node n2, double tolerance)
        {
            // The test is strictly less than. A tolerance of 0 never matches, even for identical
            // points, and a distance equal to the tolerance does not count.
            return distance(n1, n2) < tolerance;
        }

        /// <summary>Fläche des Dreiecks dreier Punkte, ohne Vorzeichen</summary>
        protected double triangleArea(Vector<double> a, Vector<double> b, Vector<double> c)
        {
            Vector<double> u = b - a;
            Vector<double> v = c - a;
            // The cross product of the two edge vectors, written out by components. It needs
            // vectors with at least three entries, such as those from N2v.
            Vector<double> cross = Vector<double>.Build.Dense(new double[] { u[1] * v[2] - u[2] * v[1], u[2] * v[0] - u[0] * v[2], u[0] * v[1] - u[1] * v[0] });

            // Half the length of the cross product is the area. Example with a (0,0,0), b (2,0,0),
            // c (0,3,0): the cross product is (0, 0, 6) and the area is 3. Collinear points give
            // 0.
            return 0.5 * cross.L2Norm();
        }

        /// <summary>Ermittelt für eine Elementkante auf der Lastlinie die beiden Enden des Abschnitts, auf dem sich Kante und Last überdecken</summary>
        /// <param name="start">Anfangsknoten der Kante</param>
        /// <param name="end">Endknoten der Kante</param>
        /// <param name="loadStart">Anfangspunkt der Last</param>
        /// <param name="loadEnd">Endpunkt der Last</param>
        /// <param name="n1">Referenz auf das erste Ende des Abschnitts</param>
        /// <param name="n2">Referenz auf das zweite Ende des Abschnitts</param>
        protected void getBorderPoints(Node start, Node end, Node loadStart, Node loadEnd, ref Node n1, ref Node n2)
        {
            // The four points lie on one line, so they are ordered by their position along the
            // edge; the two inner ones bound the stretch that edge and load share.
            Vector<double> dir = N2v(end) - N2v(start);
            List<Node> points = new List<Node> { start, end, loadStart, loadEnd };
            // Vector * Vector is the dot product, so each point is keyed by its projection on the
            // edge direction, measured from start. Example with an edge from 0 to 4 on X and a
            // load from 2 to 6: dir is (4, 0, 0), the keys are 0, 16, 8 and 24, and the order
            // becomes start, loadStart, end, loadEnd.
            points.Sort((p1, p2) => ((N2v(p1) - N2v(start)) * dir).CompareTo((N2v(p2) - N2v(start)) * dir));

            // n1 and n2 are the second and third points after sorting; in the example they are
            // loadStart and end, the shared stretch from 2 to 4. When edge and load do not
            // overlap, they are the facing ends of the gap between them.
            n1 = points[1];
            n2 = points[2];
        }

        /// <summary>Ordnet Zeilen und Spalten einer Matrix neu: Eintrag i,j wird zum bisherigen Eintrag order[i],order[j]</summary>
        protected void ReorderMatrix(ref Matrix<double> matrix, int[] order)
        {
            Matrix<double> source = matrix;
            // A ref parameter cannot be used inside a lambda, so the old matrix is captured
            // through source. The result is a new square matrix of size order.Length. Example:
            // order 1, 0 on [[a, b], [c, d]] gives [[d, c], [b, a]]. A shorter order picks out a
            // submatrix.
            matrix = Matrix<double>.Build.Dense(order.Length, order.Length, (i, j) => source[order[i], order[j]]);
        }

        /// <summary>Multipliziert Eintrag i,j einer Matrix mit sign[i]*sign[j]</summary>
        protected void SetMatrixSign(ref Matrix<double> matrix, int[] sign)
        {
            Matrix<double> source = matrix;
            // The old matrix is captured the same way. The result has sign.Length rows and
            // columns. Example: sign 1, -1 on [[a, b], [c, d]] gives [[a, -b], [-c, d]]. With
            // entries of ±1 the diagonal keeps its sign.
            matrix = Matrix<double>.Build.Dense(sign.Length, sign.Length, (i, j) => source[i, j] * sign[i] * sign[j]);
        }
        #endregion

        #region Knoten erstellen
        /// <summary>Erstellt einen neuen Knoten und gibt zugeordnete Knotennummer zurück</summary>
        /// <param name="x">x-Koordinate des neuen Knotens</param>
        /// <param name="y">y-Koordinate des neuen Knotens</param>
        /// <param name="z">z-Koordinate des neuen Knotens</param>
        /// <returns>Knotennummer des erstellten Knotens</returns>
        public int AddNode(double x, double y, double z)
        {
            // Numbers are one above the highest number in the list, 1 for the first node, so they
            // do not repeat a number given explicitly. No lookup in nodeIndex is added here.
            // Returns -1 on failure.
            try
            {
                Node newNode = new Node(this);
                newNode.X = x;
                newNode.Y = y;
                newNode.Z = z;
                // Example: with numbers 1, 2 and 7 in the list, the new node gets 8. Gaps are not
                // refilled.
                newNode.NodeNumber = nodeList.Count == 0 ? 1 : nodeList.Max(n => n.NodeNumber) + 1;

                nodeList.Add(newNode);

                return newNode.NodeNumber;
            }
            catch (Exception ex)
            {
                // AddNode reports failure as -1, while TryAddNode reports it as 0.
                return -1;
            }
        }

        /// <summary>Versucht, einen Knoten mit den übergebenen Koordinaten zu erzeugen. Existiert bereits ein Knoten mit diesen Koordinaten, wird dessen Knotennummer zurückgegeben, im Fehlerfall 0</summary>
        /// <param name="x">x-Koordinate des neuen Knotens</param>
        /// <param name="y">y-Koordinate des neuen Knotens</param>
        /// <param name="z">z-Koordinate des neuen Knotens</param>
        /// <returns>Knotennummer des erzeugten Knotens</returns>
        public int TryAddNode(double x, double y, double z)
        {
            try
            {
                // The first node in list order with equal coordinates is returned, and no new node
                // is made.
                foreach (Node n in nodeList)
                {
                    // Coordinates are compared with == and no tolerance, so only exactly equal
                    // doubles match; comparePoint is the tolerance-based test.
                    if (n.X == x && n.Y == y && n.Z == z)
                    {
                        return n.NodeNumber;
                    }
                }

                Node newNode = new Node(this);
                newNode.X = x;
                newNode.Y = y;
                newNode.Z = z;
                // Numbers are given as in AddNode: one above the highest existing number, or 1 in
                // an empty list. nodeIndex is not updated here either.
                newNode.NodeNumber = nodeList.Count == 0 ? 1 : nodeList.Max(n => n.NodeNumber) + 1;

                nodeList.Add(newNode);

                return newNode.NodeNumber;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
        #endregion
    }
}
