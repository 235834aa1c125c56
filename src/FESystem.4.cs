/*
 * Calculation classes that turn an element's material, profile and geometry into a global
 * stiffness matrix _Ke and an equivalent nodal load vector. Each class names its element type, and
 * all but Frame3D also state their DOF layout, which ElementIndexCheck compares across the model.
 * Init calls the base Init and then builds _Ke. For the line elements, it is usually _TeT *
 * _Ke_Local * _Te, using a transformation matrix _Te. Init then sets linearStaticStatus to OK, or
 * to Error with a message if anything throws. Fe turns per-length loads into nodal forces, and
 * several versions rotate them with the _TeT set by Init. Any exception in Fe returns a zero
 * vector of the element's size.
 */
using System;
using System.Reflection.Emit;
using MathNet.Numerics.Integration;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace SharpFELib
{
    public partial class FESystem
    {
        #region Calculation Elements

        /// <summary>
        /// Plate2D. Quad4
        /// </summary>
        public partial class CalcElement_4Node_Plate2D : Base2D_4Node_CalcElement
        {
            public CalcElement_4Node_Plate2D(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override string ElementType()
            {
                return ("4Plane2D");
            }

            /// <summary>
            /// ElementIndexCheck turns DGOF2_TxTy into dgofPerNode = 2, which matches the 8-entry
            /// load vector for four nodes.
            /// </summary>
            public override DGOF DGOFType()
            {
                return (DGOF.DGOF2_TxTy);
            }

            public override void Init()
            {
                base.Init();
                try
                {
                    // Plane stress, scaled by the thickness.
                    _Ke = PlaneStiffness(xCoords, yCoords, mat.C_plane_stress_2d * prof.Width);
                    linearStaticStatus = LinearStaticStatus.OK;
                }
                catch (Exception x)
                {
                    // The exception is reported through fe.Msg, and the element is marked Error
                    // instead of the exception propagating.
                    linearStaticStatus = LinearStaticStatus.Error;
                    fe.Msg(string.Format(Properties.Calc.LinearStatic_ElementInit_Exeption, x.Message));
                }
            }

            public override Vector<double> Fe(double Tx, double Ty, double Tz, double Rx, double Ry, double Rz,
                Boolean isSelfWeight = false)
            {
                try
                {
                    // Eight entries: the x and y force for each of the four nodes, with node i at
                    // 2i and 2i + 1.
                    var vecFe = DenseVector.Create(8, 0);

                    var iPoints = 2;
                    // The entry at iPoints - 1 supplies both the coordinates and the weights read
                    // by the two loops, giving a 2 × 2 grid of points.
                    var gp = gaussPoint[iPoints - 1];
                    var gw = gaussWeight[iPoints - 1];
                    // e and n are copies of the same point list, so each pass of the loops pairs
                    // one coordinate from each.
                    var e = DenseVector.OfVector(gp);
                    var n = DenseVector.OfVector(gp);

                    var Ke = DenseMatrix.Create(12, 12, 0);
                    for (var ie = 0; ie < iPoints; ie++)
                        for (var id = 0; id < iPoints; id++)
                        {
                            var N = DenseVector.Create(4, 0);

                            // Bilinear shape functions: N0 is 1 at (n, e) = (-1, -1), N1 at (1,
                            // -1), N2 at (1, 1) and N3 at (-1, 1). They always sum to 1, so the x
                            // entries together receive Tx times the summed dA.
                            N[0] = (1 - n[ie]) * (1 - e[id]) * 0.25;
                            N[1] = (1 + n[ie]) * (1 - e[id]) * 0.25;
                            N[2] = (1 + n[ie]) * (1 + e[id]) * 0.25;
                            N[3] = (1 - n[ie]) * (1 + e[id]) * 0.25;

                            // Row 0 holds dN/dn and row 1 holds dN/de of the functions above. For
                            // example, dN0/dn = -(1 - e)/4 and dN0/de = -(1 - n)/4.
                            var dNdNAT = DenseMatrix.Create(2, 4, 0);
                            dNdNAT[0, 0] = -(1 - e[id]) / 4;
                            dNdNAT[0, 1] = (1 - e[id]) / 4;
                            dNdNAT[0, 2] = (1 + e[id]) / 4;
                            dNdNAT[0, 3] = -(1 + e[id]) / 4;
                            dNdNAT[1, 0] = -(1 - n[ie]) / 4;
                            dNdNAT[1, 1] = -(1 + n[ie]) / 4;
                            dNdNAT[1, 2] = (1 + n[ie]) / 4;
                            dNdNAT[1, 3] = (1 - n[ie]) / 4;

                            // Jacobian of the map from (n, e) to (x, y), and its determinant
                            // scales the reference area. For a square of side 2 whose x runs with
                            // n and y with e, the determinant is 1. A square of side 4 gives 4.
                            var jac = DenseMatrix.Create(2, 2, 0);
                            jac[0, 0] = dNdNAT.Row(0) * xCoords;
                            jac[0, 1] = dNdNAT.Row(0) * yCoords;
                            jac[1, 0] = dNdNAT.Row(1) * xCoords;
                            jac[1, 1] = dNdNAT.Row(1) * yCoords;
                            var detJac = jac.Determinant();

                            for (var i = 0; i < 4; i++)
                            {
                                // dA is the area this point stands for. Each node's force is the
                                // load times its shape function, summed over all four points.
                                var dA = detJac * gw[ie] * gw[id];
                                vecFe[i * 2 + 0] += dA * Tx * N[i];
                                vecFe[i * 2 + 1] += dA * Ty * N[i];
                            }
                        }
                    return vecFe;
                }
                catch (Exception ex)
                {
                    return DenseVector.Create(8, 0);
                }
            }
        }

        /// <summary>
        ///     Frame2D
        /// </summary>
        public class CalcElement_Frame2D : Base2DLineCalcElement
        {
            public CalcElement_Frame2D(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override string ElementType()
            {
                return ("Frame2D");
            }

            /// <summary>
            /// A DGOF3_TxTyRx type gives three DOFs per node, which matches the 6 × 6 matrices for
            /// two nodes.
            /// </summary>
            public override DGOF DGOFType()
            {
                return (DGOF.DGOF3_TxTyRx);
            }

            public override void Init()
            {
                base.Init();
                try
                {
                    // prof.Width stands in the place of the cross-section area in the axial term
                    // AE_L.
                    var w = prof.Width;
                    var E = mat.ElasticModulus;
                    var Ix = prof.Ix;

                    var AE_L = w * E / length;
                    // EI is E·Ix divided by length once, so 4.0 * EI is the 4EI/L rotation term.
                    // For example, E·Ix = 1 and length = 2 give EI = 0.5, EI_L2 = 0.25 and EI_L3 =
                    // 0.125. Then _Ke_Local[1, 1] = 1.5, [1, 2] = 1.5 and [2, 2] = 2.
                    var EI = E * Ix / length;
                    var EI_L2 = E * Ix / Math.Pow(length, 2);
                    var EI_L3 = E * Ix / Math.Pow(length, 3);

                    // Local DOF order is axial, transverse and rotation for node 1 (0–2), then the
                    // same for node 2 (3–5). The filled matrix is symmetric.
                    _Ke_Local = DenseMatrix.Create(6, 6, 0);

                    _Ke_Local[0, 0] = AE_L;
                    _Ke_Local[0, 3] = -AE_L;

                    _Ke_Local[1, 1] = 12.0 * EI_L3;
                    _Ke_Local[1, 2] = 6.0 * EI_L2;
                    _Ke_Local[1, 4] = -12.0 * EI_L3;
                    _Ke_Local[1, 5] = 6.0 * EI_L2;

                    _Ke_Local[2, 1] = 6.0 * EI_L2;
                    _Ke_Local[2, 2] = 4.0 * EI;
                    _Ke_Local[2, 4] = -6.0 * EI_L2;
                    _Ke_Local[2, 5] = 2.0 * EI;

                    _Ke_Local[3, 0] = -AE_L;
                    _Ke_Local[3, 3] = AE_L;

                    _Ke_Local[4, 1] = -12.0 * EI_L3;
                    _Ke_Local[4, 2] = -6.0 * EI_L2;
                    _Ke_Local[4, 4] = 12.0 * EI_L3;
                    _Ke_Local[4, 5] = -6.0 * EI_L2;

                    _Ke_Local[5, 1] = 6.0 * EI_L2;
                    _Ke_Local[5, 2] = 2.0 * EI;
                    _Ke_Local[5, 4] = -6.0 * EI_L2;
                    _Ke_Local[5, 5] = 4.0 * EI;

                    // _Te rotates each node's (x, y) pair into member axes and passes rotations
                    // through unchanged. With l = 1 and m = 0 it is the identity, so _Ke equals
                    // _Ke_Local. With l = 0 and m = 1, the local axial DOF is global y and the
                    // local transverse DOF is minus global x.
                    _Te = DenseMatrix.Create(6, 6, 0);

                    _Te[0, 0] = l;
                    _Te[0, 1] = m;

                    _Te[1, 0] = -m;
                    _Te[1, 1] = l;

                    _Te[2, 2] = 1;

                    _Te[3, 3] = l;
                    _Te[3, 4] = m;

                    _Te[4, 3] = -m;
                    _Te[4, 4] = l;

                    _Te[5, 5] = 1;

                    _TeT = _Te.Transpose();

                    // The product gives the stiffness in global DOFs, keeping the same node and
                    // DOF order as the local matrix.
                    _Ke = _TeT * _Ke_Local * _Te;
                    linearStaticStatus = LinearStaticStatus.OK;
                }
                catch (Exception x)
                {
                    linearStaticStatus = LinearStaticStatus.Error;
                    fe.Msg(string.Format(Properties.Calc.LinearStatic_ElementInit_Exeption, x.Message));
                }
            }

            public override Vector<double> Fe(double Tx, double Ty, double Tz, double Rx, double Ry, double Rz,
                Boolean isSelfWeight = false)
            {
                try
                {
                    // Self weight is given in global axes. Turned into local ones, it takes the
                    // path of the other loads.
                    if (isSelfWeight) return Fe(l * Tx + m * Ty, -m * Tx + l * Ty, Tz, Rx, Ry, Rz);

                    // With L as half the length, L·L/3 equals length²/12. For example, length 4
                    // and Ty = 3 give a force of 6 at each node and end moments of 4 and -4 in
                    // local axes.
                    var L = length / 2.0; //Eleman boyunun yarısı
                    var vecFe = DenseVector.Create(6, 0);
                    vecFe[0] = Tx * L;
                    vecFe[1] = Ty * L;
                    vecFe[2] = Ty * L * L / 3.0;
                    vecFe[3] = Tx * L;
                    vecFe[4] = Ty * L;
                    vecFe[5] = -Ty * L * L / 3.0;

                    // The loads are given in local axes and rotated to global by T^T.
                    return _TeT * vecFe;
                }
                catch (Exception x)
                {
                    return DenseVector.Create(6, 0);
                }
            }
        }

        /// <summary>
        ///     Spring_TzRxRy
        /// </summary>
        public class CalcElement_Spring_TzRxRyD : Base3DLineCalcElement
        {
            public CalcElement_Spring_TzRxRyD(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override string ElementType()
            {
                return ("Spring_TzRxRy");
            }

            /// <summary>
            /// DGOF3_TzRxRy gives three DOFs per node, which matches the 6 × 6 matrix.
            /// </summary>
            public override DGOF DGOFType()
            {
                return (DGOF.DGOF3_TzRxRy);
            }

            public override ElementCoordSystem CoordSystem()
            {
                return (ElementCoordSystem.Coord2D);
            }

            public override void Init()
            {
                base.Init();
                try
                {
                    var E = mat.ElasticModulus;
                    var Ix = prof.Ix;
                    var Iy = prof.Iy;
                    var Iz = prof.Iz;
                    var J = prof.J;

                    // Local and global DOFs coincide: Tz, Rx and Ry for node 1 (0–2) and for node
                    // 2 (3–5). Each DOF couples the two nodes with +k and -k, where k is E, E·Ix
                    // or E·Iy, and no term depends on length. For example, E = 100 with node 2
                    // moved by 1 in Tz gives forces of -100 at node 1 and 100 at node 2.
                    _Ke_Local = DenseMatrix.Create(6, 6, 0);

                    _Ke_Local[0, 0] = E;
                    _Ke_Local[0, 3] = -E;

                    _Ke_Local[1, 1] = E * Ix;
                    _Ke_Local[1, 4] = -E * Ix;

                    _Ke_Local[2, 2] = E * Iy;
                    _Ke_Local[2, 5] = -E * Iy;

                    _Ke_Local[3, 0] = -E;
                    _Ke_Local[3, 3] = E;

                    _Ke_Local[4, 1] = -E * Ix;
                    _Ke_Local[4, 4] = E * Ix;

                    _Ke_Local[5, 2] = -E * Iy;
                    _Ke_Local[5, 5] = E * Iy;

                    // _Ke refers to the same matrix object as _Ke_Local, and no _Te is applied.
                    _Ke = _Ke_Local;
                    linearStaticStatus = LinearStaticStatus.OK;
                }
                catch (Exception x)
                {
                    linearStaticStatus = LinearStaticStatus.Error;
                    fe.Msg(string.Format(Properties.Calc.LinearStatic_ElementInit_Exeption, x.Message));
                }
            }

            public override Vector<double> Fe(double Tx, double Ty, double Tz, double Rx, double Ry, double Rz,
                Boolean isSelfWeight = false)
            {
                try
                {
                    // Each node takes half the length times the load per metre in Tz, the first
                    // of its Tz, Rx, Ry entries. Like the stiffness, the load is not transformed.
                    var L = length / 2.0; //Eleman boyunun yarısı
                    // Entries 1, 2, 4 and 5 stay zero, so no end moments are applied.
                    var vecFe = DenseVector.Create(6, 0);
                    vecFe[0] = Tz * L;
                    vecFe[3] = Tz * L;

                    return vecFe;
                }
                catch (Exception x)
                {
                    return DenseVector.Create(6, 0);
                }
            }
        }

        /// <summary>
        ///     Frame3D
        /// </summary>
        public class CalcElement_Frame3D : Base3DLineCalcElement
        {
            public CalcElement_Frame3D(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override string ElementType()
            {
                return ("Frame3D");
            }

            public override void Init()
            {
                base.Init();
                try
                {
                    // As in Frame2D, prof.Width is used as the area in the axial term AE_l.
                    var w = prof.Width;
                    var E = mat.ElasticModulus;
                    var Ix = prof.Ix;
                    var Iy = prof.Iy;
                    var Iz = prof.Iz;
                    var J = prof.J;
                    var G = mat.G;
                    var GJ_l = G * J / length;

                    GJ_l = 0; // stabilite

                    // Each EI term is E times that axis's inertia divided by length, length² or
                    // length³, as the suffix _l, _l2 or _l3 shows.
                    var AE_l = w * E / length;
                    var EIx_l = E * Ix / length;
                    var EIx_l2 = E * Ix / Math.Pow(length, 2);
                    var EIx_l3 = E * Ix / Math.Pow(length, 3);
                    var EIy_l = E * Iy / length;
                    var EIy_l2 = E * Iy / Math.Pow(length, 2);
                    var EIy_l3 = E * Iy / Math.Pow(length, 3);
                    var EIz_l = E * Iz / length;
                    var EIz_l2 = E * Iz / Math.Pow(length, 2);
                    var EIz_l3 = E * Iz / Math.Pow(length, 3);

                    // Local DOFs per node are u, v, w, θx, θy and θz, with node 1 at 0–5 and node
                    // 2 at 6–11. Iz drives bending in v and θz (1, 5, 7, 11), and Iy drives
                    // bending in w and θy (2, 4, 8, 10). In the Iy block, the force–rotation
                    // coupling terms carry the opposite sign.
                    _Ke_Local = DenseMatrix.Create(12, 12, 0);

                    _Ke_Local[0, 0] = AE_l;
                    _Ke_Local[0, 6] = -AE_l;

                    _Ke_Local[1, 1] = 12 * EIz_l3;
                    _Ke_Local[1, 5] = 6 * EIz_l2;
                    _Ke_Local[1, 7] = -12 * EIz_l3;
                    _Ke_Local[1, 11] = 6 * EIz_l2;

                    _Ke_Local[2, 2] = 12 * EIy_l3;
                    _Ke_Local[2, 4] = -6 * EIy_l2;
                    _Ke_Local[2, 8] = -12 * EIy_l3;
                    _Ke_Local[2, 10] = -6 * EIy_l2;

                    // Torsion couples θx of the two nodes, at 3 and 9, through GJ_l.
                    _Ke_Local[3, 3] = GJ_l;
                    _Ke_Local[3, 9] = -GJ_l;

                    _Ke_Local[4, 2] = -6 * EIy_l2;
                    _Ke_Local[4, 4] = 4 * EIy_l;
                    _Ke_Local[4, 8] = 6 * EIy_l2;
                    _Ke_Local[4, 10] = 2 * EIy_l;

                    _Ke_Local[5, 1] = 6 * EIz_l2;
                    _Ke_Local[5, 5] = 4 * EIz_l;
                    _Ke_Local[5, 7] = -6 * EIz_l2;
                    _Ke_Local[5, 11] = 2 * EIz_l;

                    _Ke_Local[6, 0] = -AE_l;
                    _Ke_Local[6, 6] = AE_l;

                    _Ke_Local[7, 1] = -12 * EIz_l3;
                    _Ke_Local[7, 5] = -6 * EIz_l2;
                    _Ke_Local[7, 7] = 12 * EIz_l3;
                    _Ke_Local[7, 11] = -6 * EIz_l2;

                    _Ke_Local[8, 2] = -12 * EIy_l3;
                    _Ke_Local[8, 4] = 6 * EIy_l2;
                    _Ke_Local[8, 8] = 12 * EIy_l3;
                    _Ke_Local[8, 10] = 6 * EIy_l2;

                    _Ke_Local[9, 3] = -GJ_l;
                    _Ke_Local[9, 9] = GJ_l;

                    _Ke_Local[10, 2] = -6 * EIy_l2;
                    _Ke_Local[10, 4] = 2 * EIy_l;
                    _Ke_Local[10, 8] = 6 * EIy_l2;
                    _Ke_Local[10, 10] = 4 * EIy_l;

                    _Ke_Local[11, 1] = 6 * EIz_l2;
                    _Ke_Local[11, 5] = 2 * EIz_l;
                    _Ke_Local[11, 7] = -6 * EIz_l2;
                    _Ke_Local[11, 11] = 4 * EIz_l;

                    // _Te repeats one 3 × 3 rotation four times on its diagonal. The four blocks
                    // cover node 1 translations, node 1 rotations, node 2 translations and node 2
                    // rotations, and everything off those blocks is zero.
                    _Te = DenseMatrix.Create(12, 12, 0);

                    _Te[0, 0] = cxx;
                    _Te[0, 1] = cyx;
                    _Te[0, 2] = czx;

                    _Te[1, 0] = cxy;
                    _Te[1, 1] = cyy;
                    _Te[1, 2] = czy;

                    _Te[2, 0] = cxz;
                    _Te[2, 1] = cyz;
                    _Te[2, 2] = czz;

                    _Te[3, 3] = cxx;
                    _Te[3, 4] = cyx;
                    _Te[3, 5] = czx;

                    _Te[4, 3] = cxy;
                    _Te[4, 4] = cyy;
                    _Te[4, 5] = czy;

                    _Te[5, 3] = cxz;
                    _Te[5, 4] = cyz;
                    _Te[5, 5] = czz;

                    _Te[6, 6] = cxx;
                    _Te[6, 7] = cyx;
                    _Te[6, 8] = czx;

                    _Te[7, 6] = cxy;
                    _Te[7, 7] = cyy;
                    _Te[7, 8] = czy;

                    _Te[8, 6] = cxz;
                    _Te[8, 7] = cyz;
                    _Te[8, 8] = czz;

                    _Te[9, 9] = cxx;
                    _Te[9, 10] = cyx;
                    _Te[9, 11] = czx;

                    _Te[10, 9] = cxy;
                    _Te[10, 10] = cyy;
                    _Te[10, 11] = czy;

                    _Te[11, 9] = cxz;
                    _Te[11, 10] = cyz;
                    _Te[11, 11] = czz;

                    _TeT = _Te.Transpose();

                    // The product gives a 12 × 12 global stiffness in the same node and DOF order.
                    _Ke = _TeT * _Ke_Local * _Te;
                    linearStaticStatus = LinearStaticStatus.OK;
                }
                catch (Exception x)
                {
                    linearStaticStatus = LinearStaticStatus.Error;
                    fe.Msg(string.Format(Properties.Calc.LinearStatic_ElementInit_Exeption, x.Message));
                }
            }

            public override Vector<double> Fe(double Tx, double Ty, double Tz, double Rx, double Ry, double Rz,
                Boolean isSelfWeight = false)
            {
                try
                {
                    // Self weight is given in global axes. Turned into local ones by the rotation
                    // block of _Te, it takes the path of the other loads.
                    if (isSelfWeight)
                    {
                        Vector<double> q = _Te.SubMatrix(0, 3, 0, 3) * DenseVector.OfArray(new double[] { Tx, Ty, Tz });
                        // The recursive call has isSelfWeight false, so it runs only once and
                        // returns the rotated global vector.
                        return Fe(q[0], q[1], q[2], Rx, Ry, Rz);
                    }

                    // The end moments use the same half-length formula as Frame2D: torsion (3, 9)
                    // takes none, 4 and 10 take Tz's with the signs of the Iy terms of _Ke_Local,
                    // 5 and 11 take Ty's.
                    var L = length / 2.0; //Eleman boyunun yarısı
                    // For example, length 6 and Tz = 2 give L = 3, forces of 6 at entries 2 and 8,
                    // and end moments of -6 and 6, that is Tz·length²/12.
                    var vecFe = DenseVector.Create(12, 0);
                    vecFe[0] = Tx * L;
                    vecFe[1] = Ty * L;
                    vecFe[2] = Tz * L;
                    vecFe[4] = -Tz * Math.Pow(L, 2) / 3;
                    vecFe[5] = Ty * Math.Pow(L, 2) / 3;
                    vecFe[6] = Tx * L;
                    vecFe[7] = Ty * L;
                    vecFe[8] = Tz * L;
                    vecFe[10] = Tz * Math.Pow(L, 2) / 3;
                    vecFe[11] = -Ty * Math.Pow(L, 2) / 3;

                    return _TeT * vecFe;
                }
                catch (Exception x)
                {
                    return DenseVector.Create(12, 0);
                }
            }
        }

        /// <summary>
        ///     Truss2d
        /// </summary>
        public class CalcElement_Truss2d : Base2DLineCalcElement
        {
            public CalcElement_Truss2d(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override string ElementType()
            {
                return ("Truss2D");
            }

            public override DGOF DGOFType()
            {
                return (DGOF.DGOF2_TxTy);
            }

            public override void Init()
            {
                base.Init();
                try
                {
                    // prof.Width is used as the area, so the axial stiffness is E·width/length.
                    var width = prof.Width;
                    var E = mat.ElasticModulus;
                    // Create fills every entry with 1, and flipping the off-diagonals gives [[1,
                    // -1], [-1, 1]], which is then scaled by E·width/length.
                    _Ke_Local = DenseMatrix.Create(2, 2, 1);
                    _Ke_Local[0, 1] = -1.0;
                    _Ke_Local[1, 0] = -1.0;
                    _Ke_Local *= E * width / length;
                    // _Te projects each node's (x, y) displacement onto the member axis. With l =
                    // 0.6, m = 0.8 and k = E·width/length, the result is _Ke[0, 0] = 0.36k, [0, 1]
                    // = 0.48k, [1, 1] = 0.64k and [0, 2] = -0.36k.
                    _Te = DenseMatrix.Create(2, 4, 0);
                    _Te[0, 0] = l;
                    _Te[0, 1] = m;
                    _Te[1, 2] = l;
                    _Te[1, 3] = m;
                    _TeT = _Te.Transpose();
                    _Ke = _TeT * _Ke_Local * _Te;
                    linearStaticStatus = LinearStaticStatus.OK;
                }
                catch (Exception x)
                {
                    linearStaticStatus = LinearStaticStatus.Error;
                    fe.Msg(string.Format(Properties.Calc.LinearStatic_ElementInit_Exeption, x.Message));
                }
            }

            public override Vector<double> Fe(double Tx, double Ty, double Tz, double Rx, double Ry, double Rz,
                Boolean isSelfWeight = false)
            {
                try
                {
                    // Each node takes half the length times the load per metre.
                    var L = length / 2.0;
                    // The values go straight into the global x and y entries with no _TeT
                    // rotation, and isSelfWeight changes nothing here.
                    var vecFe = DenseVector.Create(4, 0);
                    vecFe[0] = Tx * L;
                    vecFe[1] = Ty * L;
                    vecFe[2] = Tx * L;
                    vecFe[3] = Ty * L;
                    return vecFe;
                }
                catch (Exception x)
                {
                    return DenseVector.Create(4, 0);
                }
            }
        }

        /// <summary>
        ///     Beam2D
        /// </summary>
        public class CalcElement_Beam2D : Base2DLineCalcElement
        {
            public CalcElement_Beam2D(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override string ElementType()
            {
                return ("Beam2D");
            }

            public override DGOF DGOFType()
            {
                return (DGOF.DGOF3_TxTyRx);
            }

            public override void Init()
            {
                base.Init();
                try
                {
                    var width = prof.Width;
                    var E = mat.ElasticModulus;
                    var Ix = prof.Ix;

                    // Local DOFs are v1, θ1, v2 and θ2, with no axial term. The pattern is scaled
                    // by E·Ix/length³. For example, length 2 and E·Ix = 8 make the scale 1,
                    // leaving [0, 0] = 12 and [1, 1] = 16.
                    _Ke_Local = DenseMatrix.Create(4, 4, 0);

                    _Ke_Local[0, 0] = 12;
                    _Ke_Local[0, 1] = 6 * length;
                    _Ke_Local[0, 2] = -12;
                    _Ke_Local[0, 3] = 6 * length;
                    _Ke_Local[1, 0] = 6 * length;
                    _Ke_Local[1, 1] = 4 * Math.Pow(length, 2);
                    _Ke_Local[1, 2] = -6 * length;
                    _Ke_Local[1, 3] = 2 * Math.Pow(length, 2);
                    _Ke_Local[2, 0] = -12;
                    _Ke_Local[2, 1] = -6 * length;
                    _Ke_Local[2, 2] = 12;
                    _Ke_Local[2, 3] = -6 * length;
                    _Ke_Local[3, 0] = 6 * length;
                    _Ke_Local[3, 1] = 2 * Math.Pow(length, 2);
                    _Ke_Local[3, 2] = -6 * length;
                    _Ke_Local[3, 3] = 4 * Math.Pow(length, 2);
                    _Ke_Local *= E * Ix / Math.Pow(length, 3);

                    // Each node has rows for transverse (-m, l), as in Frame2D, and rotation. The
                    // 4 x 6 shape ties the 4 bending DOFs to the 6 global DOFs, axial included.
                    _Te = DenseMatrix.Create(4, 6, 0);
                    _Te[0, 0] = -m;
                    _Te[0, 1] = l;
                    _Te[1, 2] = 1;

                    _Te[2, 3] = -m;
                    _Te[2, 4] = l;
                    _Te[3, 5] = 1;

                    _TeT = _Te.Transpose();
                    // Moving both nodes by the same amount along (l, m) gives zero under _Te, so
                    // _Ke has no stiffness along the member axis.
                    _Ke = _TeT * _Ke_Local * _Te;
                    linearStaticStatus = LinearStaticStatus.OK;
                }
                catch (Exception x)
                {
                    linearStaticStatus = LinearStaticStatus.Error;
                    fe.Msg(string.Format(Properties.Calc.LinearStatic_ElementInit_Exeption, x.Message));
                }
            }

            public override Vector<double> Fe(double Tx, double Ty, double Tz, double Rx, double Ry, double Rz,
                Boolean isSelfWeight = false)
            {
                try
                {
                    // The six entries are built as in Frame2D: axial force, transverse force and
                    // end moment for each node.
                    var L = length / 2.0; //Eleman boyunun yarısı
                    var vecFe = DenseVector.Create(6, 0);
                    vecFe[0] = Tx * L;
                    vecFe[1] = Ty * L;
                    vecFe[2] = Ty * L * L / 3.0;
                    vecFe[3] = Tx * L;
                    vecFe[4] = Ty * L;
                    vecFe[5] = -Ty * L * L / 3.0;

                    // Outside self weight, only entries 1, 2, 4 and 5 reach _TeT, so Tx has no
                    // effect. With l = 1 and m = 0, the result is (0, Ty·L, Ty·L²/3, 0, Ty·L,
                    // -Ty·L²/3).
                    if (isSelfWeight)
                    {
                        // Self weight is given in global axes, so the end moments take its part
                        // across the member.
                        vecFe[2] = (l * Ty - m * Tx) * L * L / 3.0;
                        // The end moments are equal and opposite. The force entries 0, 1, 3 and 4
                        // keep Tx·L and Ty·L as global components, because this path returns
                        // without _TeT.
                        vecFe[5] = -vecFe[2];
                        return vecFe;
                    }
                    // _Te maps only the four bending entries.
                    return _TeT * DenseVector.OfArray(new double[] { vecFe[1], vecFe[2], vecFe[4], vecFe[5] });
                }
                catch (Exception x)
                {
                    return DenseVector.Create(6, 0);
                }
            }
        }

        /// <summary>
        ///  Truss3d
        /// </summary>
        public class CalcElement_Truss3d : Base3DLineCalcElement
        {
            public CalcElement_Truss3d(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override string ElementType()
            {
                return ("Truss3D");
            }

            /// <summary>
            /// DGOF3_TxTyTz gives three translational DOFs per node, which matches the 2 × 6 _Te.
            /// </summary>
            public override DGOF DGOFType()
            {
                return (DGOF.DGOF3_TxTyTz);
            }

            public override void Init()
            {
                base.Init();
                try
                {
                    var width = prof.Width;
                    var E = mat.ElasticModulus;

                    // alfa, beta and gama are the coordinate differences divided by length. For a
                    // member along x, they are 1, 0 and 0.
                    var DeltaX = node2.X - node1.X;
                    var DeltaY = node2.Y - node1.Y;
                    var DeltaZ = node2.Z - node1.Z;

                    var alfa = DeltaX / length;
                    var beta = DeltaY / length;
                    var gama = DeltaZ / length;

                    var _AE = E * width / length;

                    // _Ke first holds the 2 × 2 axial matrix, E·width/length times [[1, -1], [-1,
                    // 1]]. It is replaced below by the 6 × 6 global matrix.
                    _Ke = DenseMatrix.Create(2, 2, 1);
                    _Ke[0, 1] = -1.0;
                    _Ke[1, 0] = -1.0;
                    _Ke *= E * width / length;

                    // Each row projects the global (x, y, z) displacements of its node onto the
                    // member axis.
                    _Te = DenseMatrix.Create(2, 6, 0);
                    _Te[0, 0] = alfa;
                    _Te[0, 1] = beta;
                    _Te[0, 2] = gama;
                    _Te[1, 3] = alfa;
                    _Te[1, 4] = beta;
                    _Te[1, 5] = gama;
                    _TeT = _Te.Transpose();

                    // For a member along x, only [0, 0], [0, 3], [3, 0] and [3, 3] are nonzero: k,
                    // -k, -k and k, with k = E·width/length.
                    _Ke = _TeT * _Ke * _Te;
                    linearStaticStatus = LinearStaticStatus.OK;
                }
                catch (Exception x)
                {
                    linearStaticStatus = LinearStaticStatus.Error;
                    fe.Msg(string.Format(Properties.Calc.LinearStatic_ElementInit_Exeption, x.Message));
                }
            }

            public override Vector<double> Fe(double Tx, double Ty, double Tz, double Rx, double Ry, double Rz,
                Boolean isSelfWeight = false)
            {
                try
                {
                    // As in Truss2D, each node takes half the length times the load per metre.
                    var L = length / 2.0;
                    // The loads go to the global x, y and z entries with no rotation, and
                    // isSelfWeight has no effect.
                    var vecFe = DenseVector.Create(6, 0);
                    vecFe[0] = Tx * L;
                    vecFe[1] = Ty * L;
                    vecFe[2] = Tz * L;
                    vecFe[3] = Tx * L;
                    vecFe[4] = Ty * L;
                    vecFe[5] = Tz * L;
                    return vecFe;
                }
                catch (Exception x)
                {
                    return DenseVector.Create(6, 0);
                }
            }
        }

        #endregion
    }
}
