/*
 * Validates the node, element and material lists of an FESystem and fills its number-to-position
 * lookups. Each check derives from BaseCheckFunction and works on the owning FESystem through the
 * shared fe field. It reports through fe.Msg and returns SystemStatus.Ok or HasError, stopping at
 * the first problem it finds. NodeIndexCheck fills nodeIndex and MaterialIndexCheck fills
 * matIndex. ElementIndexCheck fills eleIndex, creates each element's calculation object from the
 * calcElements type map, and sets the system-wide DGOF type and dgofPerNode.
 */
using System;
using System.Collections.Generic;
using MathNet.Numerics;

namespace SharpFELib
{
    public partial class FESystem
    {
        #region Checks

        /// <summary>
        ///     A base class for FESystem checking
        /// </summary>
        public abstract class BaseCheckFunction
        {
            /// <summary>
            /// The FESystem being checked. The index dictionaries filled by a check live on this
            /// object, so their entries outlast the check itself.
            /// </summary>
            protected FESystem fe = null;

            public BaseCheckFunction(FESystem feSystem)
            {
                fe = feSystem;
            }

            /// <summary>
            /// The implementations below stop at the first failing item and return HasError.
            /// </summary>
            public abstract SystemStatus Check();
            /// <summary>
            /// Returns the text describing the check, taken from the Properties.SystemCheck
            /// resources.
            /// </summary>
            public abstract string Desc();
        }

        /// <summary>
        /// Node indexleri ldr sistem check
        /// </summary>
        public class NodeIndexCheck : BaseCheckFunction
        {
            public NodeIndexCheck(FESystem system) : base(system)
            {
            }

            public override string Desc()
            {
                return (Properties.SystemCheck.StartBasicNodeCheck);
            }

            public override SystemStatus Check()
            {
                try
                {
                    // An empty list counts as an error, not as a model that passes.
                    if (fe.nodeList.Count == 0)
                    {
                        fe.Msg(Properties.SystemCheck.NodeEmpty);
                        return (SystemStatus.HasError);
                    }

                    foreach (var n in fe.nodeList)
                    {
                        // i is the node's position in nodeList, and nodeIndex maps NodeNumber to
                        // it. For example, nodes numbered 10, 20 and 30 give {10: 0, 20: 1, 30:
                        // 2}.
                        var i = fe.nodeList.IndexOf(n);
                        var nID = n.NodeNumber;
                        // Node numbers must be positive. Zero or a negative number stops the
                        // check, and the message reports the list position i.
                        if (nID <= 0)
                        {
                            fe.Msg(string.Format(Properties.SystemCheck.NodeID_Zero, i));
                            return (SystemStatus.HasError);
                        }

                        // A number already in nodeIndex means two nodes share it. Entries added
                        // before the failure stay in nodeIndex.
                        if (!fe.nodeIndex.ContainsKey(nID))
                        {
                            fe.nodeIndex.Add(nID, i);
                        }
                        else
                        {
                            fe.Msg(string.Format(Properties.SystemCheck.DuplicateNode, nID));
                            return (SystemStatus.HasError);
                        }
                    }

                    fe.Msg(Properties.SystemCheck.MsgOk);
                    return (SystemStatus.Ok);
                }
                catch (Exception x)
                {
                    // Any exception ends the check with HasError and sends no message.
                    return (SystemStatus.HasError);
                }
            }
        }

        /// <summary>
        /// Eleman indexleri ldr sistem check
        /// </summary>
        public class ElementIndexCheck : BaseCheckFunction
        {
            public ElementIndexCheck(FESystem system) : base(system)
            {
            }

            public override string Desc()
            {
                return (Properties.SystemCheck.StartBasicElementCheck);
            }

            public override SystemStatus Check()
            {
                try
                {
                    // Holds the DGOF type of the first element so that every later element can be
                    // compared with it. Only index 0 is read.
                    var dgofTypes = new List<DGOF>();
                    var elemCoordSys = new List<ElementCoordSystem>();

                    if (fe.elementList.Count == 0)
                    {
                        fe.Msg(Properties.SystemCheck.ElementEmpty);
                        return (SystemStatus.HasError);
                    }

                    // Only Element1D and Element2D items are checked, and items of other types are
                    // passed over. The two branches run the same steps and differ only in the
                    // zero-number message they send.
                    foreach (var ele in fe.elementList)
                    {
                        if (ele is Element1D)
                        {
                            var e = ele as Element1D;
                            var i = fe.elementList.IndexOf(e);
                            var eleID = e.ElementNumber;

                            if (eleID <= 0)
                            {
                                fe.Msg(string.Format(Properties.SystemCheck.ElementID_Zero_1D, i));
                                return (SystemStatus.HasError);
                            }

                            if (fe.eleIndex.ContainsKey(eleID))
                            {
                                fe.Msg(string.Format(Properties.SystemCheck.DuplicateElement, eleID));
                                return (SystemStatus.HasError);
                            }

                            fe.eleIndex.Add(eleID, i);

                            // calcElements maps an element type name to a calculation class. An
                            // empty or unknown name fails here, after the element has already been
                            // added to eleIndex.
                            if (e.ElementType == "" || !fe.calcElements.ContainsKey(e.ElementType))
                            {
                                fe.Msg(string.Format(Properties.SystemCheck.UnknownElementType, eleID));
                                return (SystemStatus.HasError);
                            }

                            // The calculation class is built with an (FESystem, element)
                            // constructor, so each element gets its own instance. If the created
                            // object is not a BaseCalcElement, CalcElement is null, the DGOFType
                            // call below throws, and the catch returns HasError.
                            e.CalcElement =
                                Activator.CreateInstance(fe.calcElements[e.ElementType], new object[] {fe, e}) as
                                    BaseCalcElement;

                            // All elements must share one DGOF type. For example, a Truss2D
                            // element (DGOF2_TxTy) mixed with a Frame2D element (DGOF3_TxTyRx)
                            // fails with DGOF_mismatch.
                            if (dgofTypes.Count == 0) dgofTypes.Add(e.CalcElement.DGOFType());
                            else if (dgofTypes[0] != e.CalcElement.DGOFType())
                            {
                                fe.Msg(Properties.SystemCheck.DGOF_mismatch);
                                return (SystemStatus.HasError);
                            }
                        }
                        else if (ele is Element2D)
                        {
                            var e = ele as Element2D;
                            var i = fe.elementList.IndexOf(e);
                            var eleID = e.ElementNumber;

                            if (eleID <= 0)
                            {
                                fe.Msg(string.Format(Properties.SystemCheck.ElementID_Zero_2D, i));
                                return (SystemStatus.HasError);
                            }

                            if (fe.eleIndex.ContainsKey(eleID))
                            {
                                fe.Msg(string.Format(Properties.SystemCheck.DuplicateElement, eleID));
                                return (SystemStatus.HasError);
                            }

                            fe.eleIndex.Add(eleID, i);

                            if (e.ElementType == "" || !fe.calcElements.ContainsKey(e.ElementType))
                            {
                                fe.Msg(string.Format(Properties.SystemCheck.UnknownElementType, eleID));
                                return (SystemStatus.HasError);
                            }

                            e.CalcElement =
                                Activator.CreateInstance(fe.calcElements[e.ElementType], new object[] {fe, e}) as
                                    BaseCalcElement;

                            if (dgofTypes.Count == 0) dgofTypes.Add(e.CalcElement.DGOFType());
                            else if (dgofTypes[0] != e.CalcElement.DGOFType())
                            {
                                fe.Msg(Properties.SystemCheck.DGOF_mismatch);
                                return (SystemStatus.HasError);
                            }
                        }
                    }

                    // The shared DGOF type becomes the system's, and dgofPerNode follows from it.
                    // DGOF2_TxTy and DGOF2_TyRx give 2, the three DGOF3 types give 3,
                    // DGOF4_TxTyRxRy gives 4 and DGOF6_TxTyTzRxRyRz gives 6. Any other type leaves
                    // dgofPerNode unchanged.
                    fe.dgofType = dgofTypes[0];
                    if (fe.dgofType == DGOF.DGOF2_TxTy || fe.dgofType == DGOF.DGOF2_TyRx) fe.dgofPerNode = 2;
                    else if (fe.dgofType == DGOF.DGOF3_TxTyRx || fe.DgofType == DGOF.DGOF3_TxTyTz ||
                             fe.DgofType == DGOF.DGOF3_TzRxRy) fe.dgofPerNode = 3;
                    else if (fe.dgofType == DGOF.DGOF4_TxTyRxRy) fe.dgofPerNode = 4;
                    else if (fe.dgofType == DGOF.DGOF6_TxTyTzRxRyRz) fe.dgofPerNode = 6;

                    fe.Msg(Properties.SystemCheck.MsgOk);
                    return (SystemStatus.Ok);
                }
                catch (Exception x)
                {
                    return (SystemStatus.HasError);
                }
            }
        }

        /// <summary>
        /// Malzeme indexleri ldr sistem check
        /// </summary>
        public class MaterialIndexCheck : BaseCheckFunction
        {
            public MaterialIndexCheck(FESystem system) : base(system)
            {
            }

            public override string Desc()
            {
                return (Properties.SystemCheck.StartBasicMaterialCheck);
            }

            public override SystemStatus Check()
            {
                try
                {
                    if (fe.materialList.Count == 0)
                    {
                        fe.Msg(Properties.SystemCheck.MaterialEmpty);
                        return (SystemStatus.HasError);
                    }

                    // Materials follow the same rules as nodes: MaterialId must be positive and
                    // unique. matIndex maps each id to the list position found by IndexOf.
                    foreach (var m in fe.materialList)
                    {
                        if (m.MaterialId <= 0)
                        {
                            fe.Msg(string.Format(Properties.SystemCheck.MaterialID_Zero, fe.materialList.IndexOf(m)));
                            return (SystemStatus.HasError);
                        }

                        if (!fe.matIndex.ContainsKey(m.MaterialId))
                        {
                            fe.matIndex.Add(m.MaterialId, fe.materialList.IndexOf(m));
                        }
                        else
                        {
                            fe.Msg(string.Format(Properties.SystemCheck.DuplicateMaterial, m.MaterialId));
                            return (SystemStatus.HasError);
                        }
                    }

                    fe.Msg(Properties.SystemCheck.MsgOk);
                    return (SystemStatus.Ok);
                }
                catch (Exception x)
                {
                    return (SystemStatus.HasError);
                }
            }
        }

        #endregion
    }
}
