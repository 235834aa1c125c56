/*
 * Computes per-element finite element data: an abstract base binds one model element to its
 * material, profile, node degree-of-freedom indices and stiffness matrices, and derived bases
 * handle 3D four-node elements, 3D two-node line elements and a three-node triangular plate. Init
 * on the base resets the status and then calls the virtual SetInternalVars and SetDGOF hooks, so
 * subclasses resolve their nodes before the degree-of-freedom lists are built from them. The
 * static constructor fills Gauss-Legendre tables once, and the bilinear quadrilateral helpers use
 * them to integrate an 8x8 in-plane stiffness. TransformDgof reduces matrices and vectors from six
 * entries per node to the Tz, Rx, Ry entries, which is the three-per-node layout the triangle
 * plate reports. The triangle plate builds a 9x9 bending stiffness and a Tz-only nodal load
 * vector, using a three-point midpoint rule for both.
 */
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Holds the state shared by every element kind: the owning system, the model element,
        /// resolved material and profile, degree-of-freedom lists, stiffness and transformation
        /// matrices, and the calculation status.
        /// </summary>
        public abstract class BaseCalcElement
        {
            //元素公共物理量
            protected FESystem fe = null;
            protected BaseElement ele = null;
            /// <summary>
            /// Set by Init through the fe.matIndex and fe.profIndex id-to-position maps; they stay
            /// null if that lookup throws.
            /// </summary>
            protected Material mat = null;
            protected Profile prof = null;
            //运算用矩阵
            protected Matrix<Double> _Ke = null;
            protected Matrix<Double> _Ke_Local = null;          //局部刚度矩阵
            protected Matrix<Double> _Te = null;                //转换矩阵

            //单元自由度列表
            protected List<int> dgofList = new List<int> { };
            /// <summary>
            /// Global equation positions of the element's unknowns, built from each node's position
            /// in fe.usedNodes; dgofList instead copies each node's own DgofList entries in node
            /// order.
            /// </summary>
            protected List<int> dgofListComplete = new List<int> { };

            /// <summary>
            /// Reset to none at the start of every Init; the triangle plate sets OK after a
            /// successful stiffness build or Error when it fails.
            /// </summary>
            protected LinearStaticStatus linearStaticStatus = LinearStaticStatus.none;  //元素当前计算状态

            //高斯积分公共数据
            protected static List<Vector<double>> gaussPoint = new List<Vector<double>>();
            /// <summary>
            /// Indexed like gaussPoint, so entry k holds the k+1 weights, e.g. entry 1 is {1, 1}
            /// for the points ±1/√3; every set sums to 2, the length of [-1, 1].
            /// </summary>
            protected static List<Vector<double>> gaussWeight = new List<Vector<double>>();
            /// <summary>
            /// Maps a table index to the number of points stored there, from 0→1 up to 5→6.
            /// </summary>
            protected static Dictionary<int, int> gpIndex = new Dictionary<int, int>();
            protected static List<List<Vector<double>>> gaussPoints = new List<List<Vector<double>>>();
            protected static List<List<Vector<double>>> gaussWeights = new List<List<Vector<double>>>();

            /// <summary>
            /// Runs once before the type is first used; clearing first means the six rules are
            /// added at indices 0 to 5, in order of point count.
            /// </summary>
            static BaseCalcElement()
            {
                try
                {
                    gaussPoint.Clear();
                    gaussWeight.Clear();
                    gpIndex.Clear();
                    gaussPoints.Clear();
                    gaussWeights.Clear();

                    Vector<Double> point = null;
                    Vector<Double> weight = null;

                    point = DenseVector.Create(1, 0);
                    point[0] = 0;
                    gaussPoint.Add(point);

                    weight = DenseVector.Create(1, 0);
                    weight[0] = 2;
                    gaussWeight.Add(weight);

                    gpIndex.Add(0, 1);

                    point = DenseVector.Create(2, 0);
                    // The two-point rule integrates polynomials up to cubic exactly;
                    // PlaneStiffness reads this entry.
                    point[0] = -1.0 / Math.Sqrt(3.0);
                    point[1] = 1.0 / Math.Sqrt(3.0);
                    gaussPoint.Add(point);

                    weight = DenseVector.Create(2, 0);
                    weight[0] = 1;
                    weight[1] = 1;
                    gaussWeight.Add(weight);

                    gpIndex.Add(1, 2);

                    point = DenseVector.Create(3, 0);
                    // The three-point rule uses ±√0.6 and 0, with weights 5/9, 8/9, 5/9 as
                    // decimals.
                    point[0] = -Math.Sqrt(0.6);
                    point[1] = 0;
                    point[2] = Math.Sqrt(0.6);
                    gaussPoint.Add(point);

                    weight = DenseVector.Create(3, 0);
                    weight[0] = 0.5555555555555556;
                    weight[1] = 0.8888888888888888;
                    weight[2] = weight[0];
                    gaussWeight.Add(weight);

                    gpIndex.Add(2, 3);

                    point = DenseVector.Create(4, 0);
                    point[0] = -0.861136311594053;
                    point[1] = -0.339981043584856;
                    // From four points on, only the negative half is written out; the remaining
                    // points are mirrored by negation and the weights are copied, so each rule
                    // stays symmetric about zero.
                    point[2] = -point[1];
                    point[3] = -point[0];
                    gaussPoint.Add(point);

                    weight = DenseVector.Create(4, 0);
                    weight[0] = 0.347854845137454;
                    weight[1] = 0.652145154862546;
                    weight[2] = weight[1];
                    weight[3] = weight[0];
                    gaussWeight.Add(weight);

                    gpIndex.Add(3, 4);

                    point = DenseVector.Create(5, 0);
                    point[0] = -0.906179845939;
                    point[1] = -0.538469310106;
                    point[2] = 0;
                    point[3] = -point[1];
                    point[4] = -point[0];
                    gaussPoint.Add(point);

                    weight = DenseVector.Create(5, 0);
                    weight[0] = 0.236926885056;
                    weight[1] = 0.478628670499;
                    weight[2] = 0.56888888889;
                    weight[3] = weight[1];
                    weight[4] = weight[0];
                    gaussWeight.Add(weight);

                    gpIndex.Add(4, 5);

                    point = DenseVector.Create(6, 0);
                    point[0] = -0.932469514203;
                    point[1] = -0.661209386466;
                    point[2] = -0.238619186083;
                    point[3] = -point[2];
                    point[4] = -point[1];
                    point[5] = -point[0];
                    gaussPoint.Add(point);

                    weight = DenseVector.Create(6, 0);
                    weight[0] = 0.171324492379;
                    weight[1] = 0.360761573048;
                    weight[2] = 0.467913934573;
                    weight[3] = weight[2];
                    weight[4] = weight[1];
                    weight[5] = weight[0];
                    gaussWeight.Add(weight);

                    gpIndex.Add(5, 6);
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Only stores the owning system and element; material, profile, nodes and matrices
            /// stay null until Init runs.
            /// </summary>
            public BaseCalcElement(FESystem feSystem, BaseElement ele)
            {
                this.fe = feSystem;
                this.ele = ele;
            }
            /// <summary>
            /// 单元初始化Init
            /// </summary>
            public virtual void Init()
            {
                try
                {
                    linearStaticStatus = LinearStaticStatus.none;
                    // SetInternalVars must run before SetDGOF because SetDGOF overrides read the
                    // node fields that SetInternalVars resolves. Any exception silently skips the
                    // remaining steps; an unknown MaterialId, for example, leaves prof unset and
                    // no degree-of-freedom lists built.
                    SetInternalVars();
                    mat = fe.materialList[fe.matIndex[ele.MaterialId]];
                    prof = fe.profileList[fe.profIndex[ele.ProfileId]];
                    SetDGOF();

                }
                catch (Exception)
                {
                }
            }

            public virtual void SetDGOF() 
            {
                try
                {
                    // Clearing first lets Init run again without appending duplicate entries;
                    // subclass overrides call this before adding their own.
                    dgofList.Clear();
                    dgofListComplete.Clear();
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Has no base behaviour; subclasses resolve node references and coordinates here.
            /// </summary>
            public virtual void SetInternalVars() { }

            public abstract string ElementType();
            /// <summary>
            /// Returns the element's own list object, so a caller sees later rebuilds, and any
            /// change a caller makes alters the element.
            /// </summary>
            public List<int> DgofList
            {
                get
                {
                    return dgofList;
                }
            }
            public List<int> DgofListComplete
            {
                get
                {
                    return dgofListComplete;
                }
            }
            /// <summary>
            /// Base3DCalcElement answers six entries per node, and the triangle plate answers three
            /// (Tz, Rx, Ry).
            /// </summary>
            public abstract DGOF DGOFType();
            public abstract Boolean DirectionNode();
            public abstract int NumberOfNodes();
            public abstract ElementCoordSystem CoordSystem();
            public LinearStaticStatus LinearStaticStatus
            {
                get
                {
                    return linearStaticStatus;
                }
            }


            /// <summary>
            /// Null until a subclass builds _Ke; the triangle plate assigns a 9x9 matrix in its
            /// Init.
            /// </summary>
            public Matrix<Double> Ke 
            {
                get
                {
                    return _Ke;
                }
            }
            public Matrix<Double> Ke_Local
            {
                get
                {
                    return _Ke_Local;
                }
            }
            /// <summary>
            /// Te and TeT return the stored matrices as they are; both stay null until a subclass
            /// assigns _Te and _TeT.
            /// </summary>
            public Matrix<Double> Te
            {
                get
                {
                    return _Te;
                }
            }

            public Matrix<Double> TeT
            {
                get
                {
                    return _TeT;
                }
            }

            protected Matrix<Double> _TeT = null;
            /// <summary>
            /// Supports only the reduction from DGOF6_TxTyTzRxRyRz to DGOF3_TzRxRy. It drops
            /// entries 0 (Tx), 1 (Ty) and 5 (Rz) of every node block, in both rows and columns, and
            /// returns true; any other pair returns false and leaves input untouched. RemoveColumn
            /// and RemoveRow return new matrices, so input is reassigned through ref at each step;
            /// if an exception occurs partway, the removals already made stay applied and false is
            /// returned.
            /// </summary>
            public Boolean TransformDgof(int nodeCount, ref Matrix<Double> input, DGOF inputDgof, DGOF outputDgof)
            {
                try
                {
                    if (inputDgof == DGOF.DGOF6_TxTyTzRxRyRz)
                    {
                        if (outputDgof == DGOF.DGOF3_TzRxRy)
                        {
                            // Nodes are walked from last to first, and within a node the highest
                            // index goes first, so indices still waiting to be removed never
                            // shift. With nodeCount 2 (12x12), indices 11, 7 and 6 go first, then
                            // 5, 1 and 0, leaving a 6x6 matrix ordered Tz, Rx, Ry per node.
                            for (int i = nodeCount - 1; i >= 0; i--)
                            {
                                input = input.RemoveColumn(i * 6 + 5);
                                input = input.RemoveColumn(i * 6 + 1);
                                input = input.RemoveColumn(i * 6 + 0);


                                input = input.RemoveRow(i * 6 + 5);
                                input = input.RemoveRow(i * 6 + 1);
                                input = input.RemoveRow(i * 6 + 0);
                            }
                            return true;
                        }
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            /// <summary>
            /// Applies the same reduction to a vector. It works on a copied list and assigns input
            /// only at the end, so a failure leaves input as it was; a null input passes through
            /// and still reports true.
            /// </summary>
            public Boolean TransformDgof(int nodeCount, ref Vector<Double> input, DGOF inputDgof, DGOF outputDgof)
            {
                try
                {
                    if (inputDgof == DGOF.DGOF6_TxTyTzRxRyRz)
                    {
                        if (outputDgof == DGOF.DGOF3_TzRxRy)
                        {
                            if (input != null)
                            {
                                List<Double> values = input.ToList();
                                for (int i = nodeCount - 1; i >= 0; i--)
                                {
                                    values.RemoveAt(i * 6 + 5);
                                    values.RemoveAt(i * 6 + 1);
                                    values.RemoveAt(i * 6 + 0);
                                }
                                input = DenseVector.OfEnumerable(values);
                            }
                            return true;
                        }
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /// <summary>
            /// 获取单元自重下的等效荷载
            /// </summary>
            /// <returns></returns>
            public abstract Double SelfWeight();
            /// <summary>
            /// 计算单元等效节点荷载
            /// </summary>
            /// <param name="Tx"></param>
            /// <param name="Ty"></param>
            /// <param name="Tz"></param>
            /// <param name="Rx"></param>
            /// <param name="Ry"></param>
            /// <param name="Rz"></param>
            /// <returns></returns>
            public abstract Vector<Double> Fe(Double Tx, Double Ty, Double Tz, Double Rx, Double Ry, Double Rz,Boolean isSelfWeight=false);

            /// <summary>
            /// Bilineare Formfunktionen eines Vierknotenelements an der Stelle xi, eta
            /// </summary>
            protected static Vector<double> BilinearN(double xi, double eta)
            {
                // Corners are taken counterclockwise at (ξ,η) = (-1,-1), (1,-1), (1,1), (-1,1).
                // Each function is 1 at its own corner and 0 at the others, so (-1,-1) gives
                // (1,0,0,0), and at the centre all four are 0.25, summing to 1.
                return DenseVector.OfArray(new double[]
                {
                    0.25 * (1 - xi) * (1 - eta), 0.25 * (1 + xi) * (1 - eta),
                    0.25 * (1 + xi) * (1 + eta), 0.25 * (1 - xi) * (1 + eta)
                });
            }

            /// <summary>
            /// Ableitungen der bilinearen Formfunktionen nach xi (Zeile 0) und eta (Zeile 1)
            /// </summary>
            protected static Matrix<double> BilinearDN(double xi, double eta)
            {
                // Columns follow the corner order of BilinearN. Each row sums to zero because the
                // four functions add up to 1 everywhere; at η = 0, for example, row 0 is (-0.25,
                // 0.25, 0.25, -0.25).
                return DenseMatrix.OfArray(new double[,]
                {
                    { -(1 - eta) / 4, (1 - eta) / 4, (1 + eta) / 4, -(1 + eta) / 4 },
                    { -(1 - xi) / 4, -(1 + xi) / 4, (1 + xi) / 4, (1 - xi) / 4 }
                });
            }

            /// <summary>
            /// Steifigkeit eines Vierknotenelements in seiner Ebene, Gauss-Integration 2x2
            /// </summary>
            /// <param name="xCoords">x-Koordinaten der vier Knoten</param>
            /// <param name="yCoords">y-Koordinaten der vier Knoten</param>
            /// <param name="C">Materialmatrix</param>
            /// <returns>8x8-Steifigkeitsmatrix, zwei Freiheitsgrade je Knoten</returns>
            protected static Matrix<double> PlaneStiffness(Vector<double> xCoords, Vector<double> yCoords, Matrix<double> C)
            {
                // Uses the two-point table entry in both directions, giving four sampling points
                // with unit weights. gpx and gpy are copies, so the shared static table is not
                // modified here.
                int nGaussP = 2;
                Vector<double> gp = gaussPoint[nGaussP - 1];
                Vector<double> w = gaussWeight[nGaussP - 1];

                Vector<double> gpx = DenseVector.OfVector(gp);
                Vector<double> gpy = DenseVector.OfVector(gp);

                // Rows and columns are ordered node by node with two components each, so node ii
                // occupies 2·ii and 2·ii+1.
                Matrix<double> Ke = DenseMatrix.Create(8, 8, 0);

                for (int i = 0 ; i < nGaussP ; ++i)
                {
                    for (int j = 0 ; j < nGaussP ; ++j)
                    {
                        //xi = gpx[i]
                        //eta = gpy[j]
                        Matrix<double> dN = BilinearDN(gpx[i], gpy[j]);
                        // dN (2x4) times the 4x2 matrix of nodal x and y gives the 2x2 Jacobian
                        // [∂x/∂ξ ∂y/∂ξ; ∂x/∂η ∂y/∂η].
                        Matrix<double> J = dN * DenseMatrix.OfColumnVectors(xCoords, yCoords);

                        // detJ scales the reference area. For an axis-aligned a×b rectangle
                        // numbered counterclockwise it is ab/4 at every point, so four unit
                        // weights sum to ab, e.g. 1 for a unit square; clockwise numbering makes
                        // it negative.
                        double detJ = J.Determinant();

                        // J.Inverse on a singular Jacobian (degenerate element) does not
                        // necessarily throw; the resulting non-finite values pass into the stiffness.
                        Matrix<double> J1 = J.Inverse();

                        // Multiplying by the inverse Jacobian turns the ξ, η derivatives into
                        // ∂N/∂x (row 0) and ∂N/∂y (row 1).
                        Matrix<double> dNx = J1 * dN;

                        for (int ii = 0 ; ii < 4 ; ++ii)
                        {
                            for (int jj = 0 ; jj < 4 ; ++jj)
                            {
                                // B1 and B2 are the strain-displacement blocks of nodes ii and jj,
                                // with rows εx, εy and γxy, so C must be 3x3.
                                Matrix<double> B1 = DenseMatrix.Create(3, 2, 0);
                                Matrix<double> B2 = DenseMatrix.Create(3, 2, 0);

                                B1[0, 0] = dNx[0, ii];
                                B1[0, 1] = 0;
                                B1[1, 0] = 0;
                                B1[1, 1] = dNx[1, ii];
                                B1[2, 0] = dNx[1, ii];
                                B1[2, 1] = dNx[0, ii];

                                B2[0, 0] = dNx[0, jj];
                                B2[0, 1] = 0;
                                B2[1, 0] = 0;
                                B2[1, 1] = dNx[1, jj];
                                B2[2, 0] = dNx[1, jj];
                                B2[2, 1] = dNx[0, jj];

                                // In-plane strain-displacement blocks, so the stiffness couples
                                // only the two in-plane components per node.
                                Matrix<double> vvv = B1.Transpose() * C * B2 * detJ * w[i] * w[j];

                                // Each point's 2x2 product is added to the same node-pair block,
                                // so all four Gauss points accumulate into these entries.
                                Ke[ii * 2 + 0, jj * 2 + 0] = Ke[ii * 2 + 0, jj * 2 + 0] + vvv[0, 0];
                                Ke[ii * 2 + 0, jj * 2 + 1] = Ke[ii * 2 + 0, jj * 2 + 1] + vvv[0, 1];
                                Ke[ii * 2 + 1, jj * 2 + 0] = Ke[ii * 2 + 1, jj * 2 + 0] + vvv[1, 0];
                                Ke[ii * 2 + 1, jj * 2 + 1] = Ke[ii * 2 + 1, jj * 2 + 1] + vvv[1, 1];
                            }
                        }
                    }
                }

                return Ke;
            }

        }


        /// <summary>
        /// Fixes the six-per-node layout and the 3D coordinate system for all elements derived from
        /// it, and leaves node handling to further subclasses.
        /// </summary>
        public abstract class Base3DCalcElement : BaseCalcElement
        {
            public Base3DCalcElement(FESystem feSystem, BaseElement ele) : base(feSystem, ele) { }
            #region BaseCalcElement
            public override DGOF DGOFType()
            {
                return DGOF.DGOF6_TxTyTzRxRyRz;
            }
            public override ElementCoordSystem CoordSystem()
            {
                return ElementCoordSystem.Coord3D;
            }
            #endregion

        }
        /// <summary>
        /// A four-node element in 3D space: it resolves its nodes from an Element2D, stores their
        /// coordinates and builds degree-of-freedom lists from four node blocks.
        /// </summary>
        public abstract class Base3D_4Node_CalcElement : Base3DCalcElement
        {
            protected Node node1 = null;
            protected Node node2 = null;
            protected Node node3 = null;
            protected Node node4 = null;

            protected Vector<Double> xCoords = null;
            protected Vector<Double> yCoords = null;
            protected Vector<Double> zCoords = null;

            public Base3D_4Node_CalcElement(FESystem feSystem, BaseElement ele) : base(feSystem, ele) { }
            #region BaseCalcElement

            public override Boolean DirectionNode()
            {
                return false;
            }

            public override int NumberOfNodes()
            {
                return 4;
            }

            public override void Init()
            {
                // base.Init already calls the overridden SetInternalVars and SetDGOF, so node1 to
                // node4 are set before the body below runs.
                base.Init();
                try
                {
                    //初始化

                    Vector<Double> X = fe.N2v(node1);
                    Vector<Double> Y = fe.N2v(node2);
                    Vector<Double> J = fe.N2v(node3);
                    Vector<Double> N = fe.N2v(node4);

                }
                catch (Exception)
                {
                }
            }


            public override void SetDGOF()
            {
                base.SetDGOF();
                try
                {
                    // Concatenates each node's own DgofList in node order 1 to 4.
                    dgofList.AddRange(node1.DgofList.ToArray());
                    dgofList.AddRange(node2.DgofList.ToArray());
                    dgofList.AddRange(node3.DgofList.ToArray());
                    dgofList.AddRange(node4.DgofList.ToArray());

                    // Each global position is the node's index in fe.usedNodes times
                    // fe.dgofPerNode, plus 0 to dgofPerNode-1; index 3 with 6 per node gives 18 to
                    // 23. A node missing from usedNodes gets IndexOf -1 and therefore the entries
                    // -6 to -1.
                    int nodePos = fe.usedNodes.IndexOf(node1.NodeNumber);

                    for (Int32 n = 0; n < fe.dgofPerNode; n++)
                    {
                        dgofListComplete.Add(nodePos * fe.dgofPerNode + n);
                    }
                    nodePos = fe.usedNodes.IndexOf(node2.NodeNumber);

                    for (Int32 n = 0; n < fe.dgofPerNode; n++)
                    {
                        dgofListComplete.Add(nodePos * fe.dgofPerNode + n);
                    }

                    nodePos = fe.usedNodes.IndexOf(node3.NodeNumber);

                    for (Int32 n = 0; n < fe.dgofPerNode; n++)
                    {
                        dgofListComplete.Add(nodePos * fe.dgofPerNode + n);
                    }
                    nodePos = fe.usedNodes.IndexOf(node4.NodeNumber);

                    for (Int32 n = 0; n < fe.dgofPerNode; n++)
                    {
                        dgofListComplete.Add(nodePos * fe.dgofPerNode + n);
                    }




                }
                catch (Exception)
                {
                }
            }

            public override void SetInternalVars()
            {
                base.SetInternalVars();
                try
                {
                    // The element is cast with as, so an element that is not an Element2D throws
                    // here, and the catch leaves the nodes and coordinate vectors at their
                    // previous values.
                    node1 = fe.nodeList[fe.nodeIndex[(ele as Element2D).Node1Number]];
                    node2 = fe.nodeList[fe.nodeIndex[(ele as Element2D).Node2Number]];
                    node3 = fe.nodeList[fe.nodeIndex[(ele as Element2D).Node3Number]];
                    node4 = fe.nodeList[fe.nodeIndex[(ele as Element2D).Node4Number]];

                    // The coordinates are stored in node order as three parallel 4-vectors, the
                    // same form PlaneStiffness takes for its x and y arguments.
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
                    zCoords = DenseVector.Create(4, 0);
                    zCoords[0] = node1.Z;
                    zCoords[1] = node2.Z;
                    zCoords[2] = node3.Z;
                    zCoords[3] = node4.Z;
                }
                catch (Exception)
                {
                }
            }
            public override Double SelfWeight()
            {
                try
                {
                    Double selfWeight = 0.0;


                    // The result is weight density times profile width and does not depend on node
                    // positions; a null mat or prof throws, and the catch returns 0.
                    selfWeight = mat.WeightDensity * prof.Width;


                    return selfWeight;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            #endregion






        }

        /// <summary>
        /// A two-node element in 3D space: it resolves its end nodes from an Element1D, and Init
        /// derives its length and a local axis system stored as nine direction cosines.
        /// </summary>
        public abstract class Base3DLineCalcElement : Base3DCalcElement
        {
            protected Node node1 = null;
            protected Node node2 = null;
            /// <summary>
            /// Set by Init to the distance between the two nodes.
            /// </summary>
            protected Double length = 0.0;
            protected Double alpha = 0.0;
            /// <summary>
            /// cxx, cyx, czx are the global components of local x (node1 towards node2); cxy, cyy,
            /// czy are those of local y; cxz, cyz, czz are those of local z.
            /// </summary>
            protected Double cxx = 0.0;
            protected Double cyx = 0.0;
            protected Double czx = 0.0;
            protected Double cxy = 0.0;
            protected Double cyy = 0.0;
            protected Double czy = 0.0;
            protected Double cxz = 0.0;
            protected Double cyz = 0.0;
            protected Double czz = 0.0;

            public Base3DLineCalcElement(FESystem feSystem, BaseElement ele) : base(feSystem, ele) { }
            #region BaseCalcElement

            public override Boolean DirectionNode()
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
                    //初始化

                    Vector<Double> N1 = fe.N2v(node1);
                    Vector<Double> N2 = fe.N2v(node2);


                    // Euclidean distance between the node vectors returned by fe.N2v.
                    length = (N2 - N1).L2Norm();

                    // Exactly equal X and Y mean a vertical member or coincident nodes, where the
                    // horizontal projection d below would be zero, so fixed axes are used instead.
                    if (node1.X == node2.X && node1.Y == node2.Y)
                    {
                        // Pointing up gives local x = global Z, local y = global Y and local z =
                        // -global X. Pointing down, including equal Z, flips x to -Z and z to +X;
                        // both sets are right-handed.
                        if (node2.Z > node1.Z)
                        {
                            czx = 1;
                            cyy = 1;
                            cxz = -1;
                        }
                        else
                        {
                            czx = -1;
                            cyy = 1;
                            cxz = 1;
                        }
                    }
                    else
                    {
                        // Unit vector along the member; node1 (0,0,0) and node2 (3,4,0) give
                        // length 5 and the axis (0.6, 0.8, 0).
                        cxx = (node2.X - node1.X) / length;
                        cyx = (node2.Y - node1.Y) / length;
                        czx = (node2.Z - node1.Z) / length;
                        // d is the length of the axis's horizontal projection. Local y is that
                        // projection turned 90° about global Z, so it stays horizontal: (-0.8,
                        // 0.6, 0) in the example above.
                        Double d = Math.Sqrt((cxx * cxx + cyx * cyx));

                        cxy = -cyx/d;
                        cyy = cxx/d;
                        czy = 0;

                        // Local z is local x crossed with local y, i.e. (-cxx·czx/d, -cyx·czx/d,
                        // d); in the example it is (0, 0, 1).
                        cxz = -cxx * czx / d;
                        cyz = -cyx * czx / d;
                        czz = d;
                    }
                }
                catch (Exception)
                {
                }
            }

            public override void SetDGOF()
            {
                base.SetDGOF();
                try
                {
                    dgofList.AddRange(node1.DgofList.ToArray());
                    dgofList.AddRange(node2.DgofList.ToArray());

                    // Same rule as the four-node element: two blocks of fe.dgofPerNode consecutive
                    // positions, each starting at the node's usedNodes index times dgofPerNode.
                    int nodePos = fe.usedNodes.IndexOf(node1.NodeNumber);

                    for (Int32 n = 0; n < fe.dgofPerNode; n++)
                    {
                        dgofListComplete.Add(nodePos * fe.dgofPerNode + n);
                    }
                    nodePos = fe.usedNodes.IndexOf(node2.NodeNumber);
                    for (Int32 n = 0; n < fe.dgofPerNode; n++)
                    {
                        dgofListComplete.Add(nodePos * fe.dgofPerNode + n);
                    }
                }
                catch (Exception)
                {
                }
            }

            public override void SetInternalVars()
            {
                base.SetInternalVars();
                try
                {
                    // Cast with as to Element1D; any other element kind throws here, and the catch
                    // leaves both nodes unset.
                    node1 = fe.nodeList[fe.nodeIndex[(ele as Element1D).Node1Number]];
                    node2 = fe.nodeList[fe.nodeIndex[(ele as Element1D).Node2Number]];
                }
                catch (Exception)
                {
                }
            }
            public override Double SelfWeight()
            {
                try
                {
                    Double selfWeight = 0.0;


                    // Weight density times profile width, with the length not entering; any
                    // exception, such as mat still being null, returns 0.
                    selfWeight = mat.WeightDensity * prof.Width;


                    return selfWeight;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            #endregion




        }

        public abstract partial class Base2D_4Node_CalcElement : Base2DCalcElement
        {
            #region BaseCalcElement

            public override Double SelfWeight()
            {
                try
                {
                    Double selfWeight = 0.0;

                    Double Area = this.Area(nodeList);

                    // The returned value is weight density times profile width; any exception,
                    // including one raised while evaluating Area, returns 0.
                    selfWeight = mat.WeightDensity * prof.Width;


                    return selfWeight;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            #endregion



        }

        #region 板元素

        /// <summary>
        /// A three-node plate with three unknowns per node. Init integrates a 9x9 stiffness from a
        /// 3x9 matrix and bending2d, and Fe distributes a transverse load Tz over the nodes.
        /// </summary>
        public class CalcElement_3Node_Plate2D : Base2D_3Node_CalcElement
        {
            public CalcElement_3Node_Plate2D(FESystem feSystem, BaseElement ele) : base(feSystem, ele) { }
            #region BaseCalcElement

            public override string ElementType()
            {
                return "3Plane2D";
            }
            public override void Init()
            {
                base.Init();
                try
                {
                    // _Ke starts at zero and is replaced by a new sum at each of the three
                    // integration points.
                    _Ke = DenseMatrix.Create(9, 9, 0);

                    // The profile-dependent material matrix multiplies the 3-row B below, so it
                    // must be 3x3.
                    Matrix<Double> bending2d = mat.Get_Bending_2d(prof);

                    //单元系数求解开始
                    Double b1 = node2.X - node3.X;
                    // For the edge opposite node k, b and c are the coordinate differences of the
                    // other two nodes, cyclically: b1 = x2 - x3, c1 = y2 - y3. For nodes (0,0),
                    // (1,0), (0,1) this gives b = (1, 0, -1) and c = (-1, 1, 0).
                    Double b2 = node3.X - node1.X;
                    Double b3 = node1.X - node2.X;
                    Double c1 = node2.Y - node3.Y;
                    Double c2 = node3.Y - node1.Y;
                    Double c3 = node1.Y - node2.Y;

                    // Squared edge lengths, 2, 1 and 1 for the example triangle; a zero-length
                    // edge makes the divisions below infinite or NaN without throwing.
                    Double lenthS1 = b1 * b1 + c1 * c1;
                    Double lenthS2 = b2 * b2 + c2 * c2;
                    Double lenthS3 = b3 * b3 + c3 * c3;


                    // H coefficients scale as 1/edge length, while the P and K coefficients depend
                    // only on edge direction. Edge 1 of the example (b1 = 1, c1 = -1, squared
                    // length 2) gives H23x = -0.5, P23x = -0.375 and K23 = 1.5.
                    Double H23x = -b1 / lenthS1;
                    Double H31x = -b2 / lenthS2;
                    Double H12x = -b3 / lenthS3;

                    Double P23x = 0.75 * b1 * c1 / lenthS1;
                    Double P31x = 0.75 * b2 * c2 / lenthS2;
                    Double P12x = 0.75 * b3 * c3 / lenthS3;

                    Double T23x = (0.25 * b1 * b1 - 0.5 * c1 * c1) / lenthS1;
                    Double T31x = (0.25 * b2 * b2 - 0.5 * c2 * c2) / lenthS2;
                    Double T12x = (0.25 * b3 * b3 - 0.5 * c3 * c3) / lenthS3;


                    Double H23y = -c1 / lenthS1;
                    Double H31y = -c2 / lenthS2;
                    Double H12y = -c3 / lenthS3;

                    Double P23y = (0.25 * c1 * c1 - 0.5 * b1 * b1) / lenthS1;
                    Double P31y = (0.25 * c2 * c2 - 0.5 * b2 * b2) / lenthS2;
                    Double P12y = (0.25 * c3 * c3 - 0.5 * b3 * b3) / lenthS3;


                    Double K23 = 3.0 * c1 * c1 / lenthS1;
                    Double K31 = 3.0 * c2 * c2 / lenthS2;
                    Double K12 = 3.0 * c3 * c3 / lenthS3;


                    // The factors 6 and 4 are applied once here, so the P, Q, PP and QQ entries
                    // below use the scaled values directly.
                    Double HH23x = 6 * H23x;
                    Double HH31x = 6 * H31x;
                    Double HH12x = 6 * H12x;


                    Double HH23y = 6 * H23y;
                    Double HH31y = 6 * H31y;
                    Double HH12y = 6 * H12y;



                    Double PTPp23 = 4.0 * P23x;
                    Double PTPp31 = 4.0 * P31x;
                    Double PTPp12 = 4.0 * P12x;


                    // Three-point rule at the midpoints (0.5, 0.5), (0, 0.5) and (0.5, 0) of the
                    // reference triangle's edges, each with weight 1/6; the weights sum to 0.5,
                    // the reference triangle's area, and the rule is exact for quadratics.
                    int np = 3;//高斯积分阶数
                    List<Double> gs = new List<Double>();
                    List<Double> gt = new List<Double>();
                    List<Double> weights = new List<Double>();
                    gs.Add(0.5);
                    gs.Add(0);
                    gs.Add(0.5);
                    gt.Add(0.5);
                    gt.Add(0.5);
                    gt.Add(0);

                    weights.Add(0.16666666666666666);
                    weights.Add(0.16666666666666666);
                    weights.Add(0.16666666666666666);
                    for (int i = 0; i < np; i++)
                    {

                        Double dJ = weights[i];//几何矩阵积分用的参数
                        Double gss = gs[i];
                        Double gtt = gt[i];

                        //[BPC]

                        Vector<Double> P = DenseVector.Create(9, 0);

                        // P and Q vary with the point through (1 - 2·gss) and gtt, while PP and QQ
                        // vary through (1 - 2·gtt) and gss; all four are linear in the point
                        // coordinates and have one entry per nodal unknown.
                        P[0] = HH12x * (1 - 2 * gss) + (HH31x - HH12x) * gtt;
                        P[1] = PTPp12 * (1 - 2 * gss) - (PTPp31 + PTPp12) * gtt;
                        P[2] = -4 + 6 * (gss + gtt) + K12 * (1 - 2 * gss) - gtt * (K31 + K12);

                        P[3] = -HH12x * (1 - 2 * gss) + (HH23x + HH12x) * gtt;
                        P[4] = PTPp12 * (1 - 2 * gss) - (PTPp12 - PTPp23) * gtt;
                        P[5] = -2 + 6 * gss + K12 * (1 - 2 * gss) + gtt * (K23 - K12);

                        P[6] = -gtt * (HH31x + HH23x);
                        P[7] = gtt * (PTPp23 - PTPp31);
                        P[8] = -gtt * (K31 - K23);

                        //[BQC]

                        Vector<Double> Q = DenseVector.Create(9, 0);

                        Q[0] = HH12y * (1 - 2 * gss) + (HH31y - HH12y) * gtt;
                        Q[1] = 1 + K12 * (1 - 2 * gss) - gtt * (K31 + K12);
                        Q[2] = -PTPp12 * (1 - 2 * gss) + gtt * (PTPp31 + PTPp12);

                        Q[3] = -HH12y * (1 - 2 * gss) + (HH23y + HH12y) * gtt;
                        Q[4] = -1 + K12 * (1 - 2 * gss) + gtt * (K23 - K12);
                        Q[5] = -PTPp12 * (1 - 2 * gss) - gtt * (PTPp23 - PTPp12);

                        Q[6] = -gtt * (HH23y + HH31y);
                        Q[7] = gtt * (K23 - K31);
                        Q[8] = -gtt * (PTPp23 - PTPp31);

                        //[BPC]

                        Vector<Double> PP = DenseVector.Create(9, 0);

                        PP[0] = -HH31x * (1 - 2 * gtt) - gss * (HH12x - HH31x);
                        PP[1] = PTPp31 * (1 - 2 * gtt) - gss * (PTPp31 + PTPp12);
                        PP[2] = -4 + 6 * (gss + gtt) + K31 * (1 - 2 * gtt) - gss * (K31 + K12);

                        PP[3] = gss * (HH23x + HH12x);
                        PP[4] = gss * (PTPp23 - PTPp12);
                        PP[5] = gss * (K23 - K12);

                        PP[6] = HH31x * (1 - 2 * gtt) - gss * (HH23x + HH31x);
                        PP[7] = PTPp31 * (1 - 2 * gtt) + gss * (PTPp23 - PTPp31);
                        PP[8] = -2 + 6 * gtt + K31 * (1 - 2 * gtt) + gss * (K23 - K31);

                        //[BQC]

                        Vector<Double> QQ = DenseVector.Create(9, 0);

                        QQ[0] = -HH31y * (1 - 2 * gtt) - gss * (HH12y - HH31y);
                        QQ[1] = 1 + K31 * (1 - 2 * gtt) - gss * (K31 + K12);
                        QQ[2] = -PTPp31 * (1 - 2 * gtt) + gss * (PTPp31 + PTPp12);

                        QQ[3] = gss * (HH23y + HH12y);
                        QQ[4] = gss * (K23 - K12);
                        QQ[5] = -gss * (PTPp23 - PTPp12);


                        QQ[6] = HH31y * (1 - 2 * gtt) - gss * (HH23y + HH31y);
                        QQ[7] = -1 + K31 * (1 - 2 * gtt) + gss * (K23 - K31);
                        QQ[8] = -PTPp31 * (1 - 2 * gtt) - gss * (PTPp23 - PTPp31);







                        Matrix<Double> B = DenseMatrix.Create(3, 9, 0);


                        // Row 0 combines P and PP with c2 and c3, row 1 combines Q and QQ with -b2
                        // and -b3, and row 2 mixes all four, giving a 3x9 matrix over the nine
                        // nodal unknowns.
                        B.SetRow(0, c2 * P + c3 * PP);
                        B.SetRow(1, -b2 * Q - b3 * QQ);
                        B.SetRow(2, -b2 * P - b3 * PP + c2 * Q + c3 * QQ);

                        // Scaling B by 1/(2·Area) and then multiplying by 2·Area in the sum leaves
                        // Bᵀ·bending2d·B/(2·Area) times the weight at each point; a zero Area
                        // gives non-finite entries instead of an exception.
                        B = 1.0 / (2.0 * Area) * B;



                        _Ke = _Ke + 2.0 * Area * B.Transpose() * bending2d * B * dJ;
                    }

                    // The index array swaps the second and third entries of each node's triple,
                    // and the sign array marks the third entry of every node (positions 2, 5 and
                    // 8) with -1.
                    fe.ReorderMatrix(ref _Ke, new Int32[] { 0, 2, 1, 3, 5, 4, 6, 8, 7 });
                    fe.SetMatrixSign(ref _Ke, new Int32[] { 1, 1, -1, 1, 1, -1, 1, 1, -1 });

                    // OK is set only after every step above completes; any exception sets Error
                    // instead and passes the formatted message to fe.Msg.
                    linearStaticStatus = LinearStaticStatus.OK;
                }
                catch (Exception ex)
                {
                    linearStaticStatus = LinearStaticStatus.Error;
                    fe.Msg( string.Format( Properties.Calc.LinearStatic_ElementInit_Exeption, ex.Message));
                }

            }
            public override DGOF DGOFType()
            {
                // Nine unknowns, three per node, matching the 9x9 _Ke and the Tz, Rx, Ry layout
                // that TransformDgof produces.
                return DGOF.DGOF3_TzRxRy;
            }
            public override Vector<Double> Fe(Double Tx, Double Ty, Double Tz, Double Rx, Double Ry, Double Rz,Boolean isSelfWeight=false)
            {
                Vector<Double> _Fe = null;
                try
                {
                    _Fe = DenseVector.Create(9, 0);

                    // Uses the same three midpoints and 1/6 weights as the stiffness in Init.
                    int np = 3;//高斯积分阶数
                    List<Double> gs = new List<Double>();
                    List<Double> gt = new List<Double>();
                    List<Double> weights = new List<Double>();
                    gs.Add(0.5);
                    gs.Add(0);
                    gs.Add(0.5);
                    gt.Add(0.5);
                    gt.Add(0.5);
                    gt.Add(0);

                    weights.Add(0.16666666666666666);
                    weights.Add(0.16666666666666666);
                    weights.Add(0.16666666666666666);
                    for (int i = 0; i < np; i++)
                    {

                        Double dJ = weights[i];//几何矩阵积分用的参数
                        Double gss = gs[i];
                        Double gtt = gt[i];

                        // Linear triangle functions, the third being 1 - gss - gtt. At each
                        // midpoint one function is 0 and the other two are 0.5, so over the three
                        // points every node collects a total N of 1.
                        Vector<Double> N = DenseVector.Create(3, 0);
                        N[0] = gss;
                        N[1] = gtt;
                        N[2] = 1 - gss - gtt;

                        // N1 holds the derivatives of the three functions with respect to gss
                        // (column 0) and gtt (column 1).
                        Matrix<Double> N1 = DenseMatrix.Create(3, 2, 0);
                        N1[0, 0] = 1;
                        N1[0, 1] = 0;
                        N1[1, 0] = 0;
                        N1[1, 1] = 1;
                        N1[2, 0] = -1;
                        N1[2, 1] = -1;

                        Matrix<Double> M1 = DenseMatrix.Create(3, 2, 0);
                        M1.SetColumn(0, xCoords);
                        M1.SetColumn(1, yCoords);

                        // M1ᵀ·N1 is the 2x2 matrix [x1 - x3, x2 - x3; y1 - y3, y2 - y3], and its
                        // determinant is twice the signed area of the triangle given by xCoords
                        // and yCoords.
                        Matrix<Double> MN = M1.Transpose() * N1;
                        Double det = MN.Determinant();

                        for (int k1 = 0; k1 < 3; k1++)
                        {
                            // Only the first entry of each node's triple gets load,
                            // Tz·N·det·weight, which sums to Tz·det/6 per node. The unit right
                            // triangle has det 1, so each node gets Tz/6, a third of Tz times the
                            // area 0.5; the other parameters do not enter the result.
                            Double f1 = det * dJ;
                            _Fe[k1 * 3] += f1 * Tz * N[k1];
                            _Fe[k1 * 3 + 1] += 0.0;
                            _Fe[k1 * 3 + 2] += 0.0;
                        }
                    }
                    return _Fe;
                }
                catch (Exception) 
                {
                    // A failure returns a zero vector of length 9, not null.
                    return DenseVector.Create(9, 0);
                }
            }
            #endregion


       
            
        }
        public partial class CalcElement_4Node_KirchhoffPlate2D : Base2D_4Node_CalcElement
        {
            /// <summary>
            /// Forwards the system and element unchanged to Base2D_4Node_CalcElement.
            /// </summary>
            public CalcElement_4Node_KirchhoffPlate2D(FESystem feSystem, BaseElement ele) : base(feSystem, ele) { }
            #region BaseCalcElement

            public override string ElementType()
            {
                return "4KirchhoffPlate2D";
            }
            #endregion
        }
        #endregion
    }
}
