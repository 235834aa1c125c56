/*
 * Validates a finite element model before it is used: each nested check class takes the FESystem,
 * returns Ok or HasError from Check, and reports through fe.Msg, stopping at the first problem it
 * meets. While checking, the classes fill the system's shared lookups, such as profIndex,
 * bearingIndex, coupleIndex, loadcaseIndex, usedNodes and coupleNodes, and the bounding box minX
 * to maxZ. Several checks read what others built, so order matters: ElementNodeMapping must fill
 * usedNodes before CouplingCheck and the node-load part of ElementLoadIndex, and ProfileIndexCheck
 * must fill profIndex before ElementMaterialProfileCheck. The rest holds data classes for
 * bearings, couplings, elements and loads bound to an owning system, with copy constructors that
 * bind the copy to a given system, plus LineLoadInfo, which places a line load's midpoint on an
 * element edge.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Solvers;

namespace SharpFELib
{
#region types
	/// <summary>
	/// description of a basic FESystem i.e. a number containing nodes, elements, materials, profiles, loads, bearings
	/// </summary>
	public partial class FESystem
	{
		/// <summary>
		/// basic check, if profiles in FE system are well defined (id>0 and no double use of ids)
		/// </summary>
		public class ProfileIndexCheck : BaseCheckFunction
		{
			/// <summary>
			/// The system is handed to the base class; the checks below reach it through fe.
			/// </summary>
			public ProfileIndexCheck(FESystem system)
				: base(system)
			{
			}
			/// <summary>
			/// Returns the resource text that announces this check; it performs no checking itself.
			/// </summary>
			public override string Desc()
			{
				return Properties.SystemCheck.StartBasicProfileCheck;
			}
			/// <summary>
			/// Fills profIndex with profile id to list position while checking; the dictionary is
			/// only added to here, so an id already present before the run also counts as a
			/// duplicate.
			/// </summary>
			public override SystemStatus Check()
			{
				try {
					// An empty profile list is an error, because elements are later looked up by
					// profile id in profIndex.
					if (fe.profileList.Count == 0) {
						fe.Msg(Properties.SystemCheck.ProfileEmpty);
						return SystemStatus.HasError;
					}
					foreach (FESystem.Profile prof in fe.profileList) {
						// Ids must be positive; the message carries the list position instead of
						// the id, e.g. 2 for the third profile.
						if (prof.ProfileId <= 0) {
							fe.Msg(String.Format(Properties.SystemCheck.ProfileID_Zero, fe.profileList.IndexOf(prof)));
							return SystemStatus.HasError;
						}
						//if no profile with that id - try to add to system
						if (!fe.profIndex.ContainsKey(prof.ProfileId))
							fe.profIndex.Add(prof.ProfileId, fe.profileList.IndexOf(prof));
						else {
							fe.Msg(String.Format(Properties.SystemCheck.DuplicateProfile, prof.ProfileId));
							return SystemStatus.HasError;
						}
					}
					// Ok is reported only after every profile passed both tests.
					fe.Msg(Properties.SystemCheck.MsgOk);
					return SystemStatus.Ok;
				}
				catch( Exception ) {
					// Any exception ends the check as failed without a message of its own; the
					// other checks handle exceptions the same way.
					return SystemStatus.HasError;
				}
			}
		}
		/// <summary>
		/// basic check, if Bearings in FE system are well defined (no double use of ids, existing nodes and no bearing redundance)
		/// </summary>
		public class BearingCheck : BaseCheckFunction
		{
			public BearingCheck(FESystem system)
				: base(system)
			{
			}
			public override string Desc()
			{
				return Properties.SystemCheck.StartBearingCheck;
			}
			/// <summary>
			/// Each bearing must sit on an existing node, must not set every degree of freedom flag
			/// of the active DGOF type, and must be the only bearing on its node; bearingIndex maps
			/// node number to list position.
			/// </summary>
			public override SystemStatus Check()
			{
				try {
					// A system without any bearing is rejected.
					if (fe.bearingList.Count == 0) {
						fe.Msg(Properties.SystemCheck.NoBearing);
						return SystemStatus.HasError;
					}
					foreach (FESystem.Bearing b in fe.bearingList) {
						//check node
						if (!fe.nodeIndex.ContainsKey(b.NodeNumber)) {
							fe.Msg(String.Format(Properties.SystemCheck.NodeNotExists, b.NodeNumber));
							return SystemStatus.HasError;
						}
						//some additional DGOF checks
						if (fe.dgofType == DGOF.DGOF2_TxTy) {
							if (b.Tx && b.Ty) {
								fe.Msg(String.Format(Properties.SystemCheck.BearingDGOFError, b.NodeNumber));
								return SystemStatus.HasError;
							}
						}
						if (fe.dgofType == DGOF.DGOF2_TyRx) {
							if (b.Ty && b.Rx) {
								fe.Msg(String.Format(Properties.SystemCheck.BearingDGOFError, b.NodeNumber));
								return SystemStatus.HasError;
							}
						}
						if (fe.dgofType == DGOF.DGOF3_TxTyRx) {
							if (b.Tx && b.Ty && b.Rx) {
								fe.Msg(String.Format(Properties.SystemCheck.BearingDGOFError, b.NodeNumber));
								return SystemStatus.HasError;
							}
						}
						if (fe.dgofType == DGOF.DGOF3_TxTyTz) {
							if (b.Tx && b.Ty && b.Tz) {
								fe.Msg(String.Format(Properties.SystemCheck.BearingDGOFError, b.NodeNumber));
								return SystemStatus.HasError;
							}
						}
						if (fe.dgofType == DGOF.DGOF3_TzRxRy) {
							if (b.Tz && b.Rx && b.Ry) {
								fe.Msg(String.Format(Properties.SystemCheck.BearingDGOFError, b.NodeNumber));
								return SystemStatus.HasError;
							}
						}
						if (fe.dgofType == DGOF.DGOF4_TxTyRxRy) {
							if (b.Tx && b.Ty && b.Rx && b.Ry) {
								fe.Msg(String.Format(Properties.SystemCheck.BearingDGOFError, b.NodeNumber));
								return SystemStatus.HasError;
							}
						}
						if (fe.dgofType == DGOF.DGOF6_TxTyTzRxRyRz) {
							if (b.Tx && b.Ty && b.Tz && b.Rx && b.Ry && b.Rz) {
								fe.Msg(String.Format(Properties.SystemCheck.BearingDGOFError, b.NodeNumber));
								return SystemStatus.HasError;
							}
						}
						//index check and add
						if (!fe.bearingIndex.ContainsKey(b.NodeNumber))
							fe.bearingIndex.Add(b.NodeNumber, fe.bearingList.IndexOf(b));
						else {
							// A second bearing on the same node is an error even if its flags
							// differ from the first.
							fe.Msg(String.Format(Properties.SystemCheck.DoubleBearing, b.NodeNumber));
							return SystemStatus.HasError;
						}
					}
					fe.Msg(Properties.SystemCheck.MsgOk);
					return SystemStatus.Ok;
				}
				catch( Exception ) {
					return SystemStatus.HasError;
				}
			}
		}
		/// <summary>
		/// basic check, if all couplings are well defined (all nodes exists, some redundance checks in DGOF)
		/// </summary>
		public class CouplingCheck : BaseCheckFunction
		{
			public CouplingCheck(FESystem system)
				: base(system)
			{
			}
			public override string Desc()
			{
				return Properties.SystemCheck.StartCouplingCheck;
			}
			/// <summary>
			/// Reads usedNodes, so ElementNodeMapping has to run first, otherwise every coupling
			/// fails as using an unused node. Fills coupleIndex and coupleNodes; an empty coupling
			/// list passes.
			/// </summary>
			public override SystemStatus Check()
			{
				try {
					foreach (FESystem.Coupling c in fe.couplingList) {
						//at least one of the nodes doen't exists
						if (!fe.nodeIndex.ContainsKey(c.Node1)) {
							fe.Msg(String.Format(Properties.SystemCheck.NodeNotExists, c.Node1));
							return SystemStatus.HasError;
						}
						if (!fe.nodeIndex.ContainsKey(c.Node2)) {
							fe.Msg(String.Format(Properties.SystemCheck.NodeNotExists, c.Node2));
							return SystemStatus.HasError;
						}
						//self coupling
						if (c.Node1 == c.Node2) {
							fe.Msg(String.Format(Properties.SystemCheck.SelfCoupling, c.Node1));
							return SystemStatus.HasError;
						}
						//unused node
						if (!fe.usedNodes.Contains(c.Node1)) {
							// Both nodes must belong to at least one element, as recorded in
							// usedNodes by ElementNodeMapping.
							fe.Msg(String.Format(Properties.SystemCheck.CouplingUnusedNode, c.Node1));
							return SystemStatus.HasError;
						}
						if (!fe.usedNodes.Contains(c.Node2)) {
							fe.Msg(String.Format(Properties.SystemCheck.CouplingUnusedNode, c.Node2));
							return SystemStatus.HasError;
						}
						//double index
						String nodeString1 = String.Format("{0}.{1}", c.Node1, c.Node2);
						String nodeString2 = String.Format("{0}.{1}", c.Node2, c.Node1);
						// Keys join both node numbers with a dot; testing both orders makes 3.5
						// and 5.3 the same pair, so a coupling 5-3 after 3-5 is a duplicate. Only
						// the first order is stored, with the coupling's list position as value.
						if ((fe.coupleIndex.ContainsKey(nodeString1)) || (fe.coupleIndex.ContainsKey(nodeString2))) {
							fe.Msg(String.Format(Properties.SystemCheck.CouplingDuplicate, c.Node1, c.Node2));
							return SystemStatus.HasError;
						}
						fe.coupleIndex.Add(nodeString1, fe.couplingList.IndexOf(c));
						// coupleNodes collects each coupled node once, in the order first met.
						if (!fe.coupleNodes.Contains(c.Node1))
							fe.coupleNodes.Add(c.Node1);

						if (!fe.coupleNodes.Contains(c.Node2))
							fe.coupleNodes.Add(c.Node2);

						//do we have some dofs in coupling ? 
						if (fe.dgofType == DGOF.DGOF2_TxTy) {
							// These DGOF branches mirror BearingCheck the other way round: a
							// coupling must set at least one flag of the active type, e.g. with
							// DGOF3_TxTyRx a coupling with only Tz set fails.
							if ((!c.Tx) && (!c.Ty)) {
								fe.Msg(String.Format(Properties.SystemCheck.CouplingNoDOGF, c.Node1, c.Node2));
								return SystemStatus.HasError;
							}
						}
						if (fe.dgofType == DGOF.DGOF2_TyRx) {
							if ((!c.Ty) && (!c.Rx)) {
								fe.Msg(String.Format(Properties.SystemCheck.CouplingNoDOGF, c.Node1, c.Node2));
								return SystemStatus.HasError;
							}
						}
						if (fe.dgofType == DGOF.DGOF3_TxTyRx) {
							if ((!c.Tx) && (!c.Ty) && (!c.Rx)) {
								fe.Msg(String.Format(Properties.SystemCheck.CouplingNoDOGF, c.Node1, c.Node2));
								return SystemStatus.HasError;
							}
						}
						if (fe.dgofType == DGOF.DGOF3_TxTyTz) {
							if ((!c.Tx) && (!c.Ty) && (!c.Tz)) {
								fe.Msg(String.Format(Properties.SystemCheck.CouplingNoDOGF, c.Node1, c.Node2));
								return SystemStatus.HasError;
							}
						}
						if (fe.dgofType == DGOF.DGOF3_TzRxRy) {
							if ((!c.Tz) && (!c.Rx) && (!c.Ry)) {
								fe.Msg(String.Format(Properties.SystemCheck.CouplingNoDOGF, c.Node1, c.Node2));
								return SystemStatus.HasError;
							}
						}
						if (fe.dgofType == DGOF.DGOF4_TxTyRxRy) {
							if ((!c.Tx) && (!c.Ty) && (!c.Rx) && (!c.Ry)) {
								fe.Msg(String.Format(Properties.SystemCheck.CouplingNoDOGF, c.Node1, c.Node2));
								return SystemStatus.HasError;
							}
						}
						if (fe.dgofType == DGOF.DGOF6_TxTyTzRxRyRz) {
							if ((!c.Tx) && (!c.Ty) && (!c.Tz) && (!c.Rx) && (!c.Ry) && (!c.Rz)) {
								fe.Msg(String.Format(Properties.SystemCheck.CouplingNoDOGF, c.Node1, c.Node2));
								return SystemStatus.HasError;
							}
						}
						//distance check
						Vector<double> v = (fe.N2v(c.Node2) - fe.N2v(c.Node1));
						// The nodes must lie within couplingTolerance of each other, measured as
						// the L2 norm of the difference of the vectors N2v gives for them; offsets
						// 0.3 and 0.4 give 0.5, which fails for a tolerance of 0.1.
						double d = v.L2Norm();
						if (d > fe.couplingTolerance) {
							fe.Msg(String.Format(Properties.SystemCheck.CouplingDist, c.Node1, c.Node2, d));
							return SystemStatus.HasError;
						}
					}
					fe.Msg(Properties.SystemCheck.MsgOk);
					return SystemStatus.Ok;
				}
				catch( Exception ) {
					return SystemStatus.HasError;
				}
			}
		}
		/// <summary>
		/// for each element check if nodes exists
		/// </summary>
		public class ElementNodeMapping : BaseCheckFunction
		{
			public ElementNodeMapping(FESystem system)
				: base(system)
			{
			}
			public override string Desc()
			{
				return Properties.SystemCheck.StartNodeMappingCheck;
			}
			/// <summary>
			/// for each element check if nodes exists and calc error hull
			/// </summary>
			public override SystemStatus Check()
			{
				// Builds usedNodes from the nodes of one- and two-dimensional elements, then sets
				// the system's bounding box from those nodes only; elements of any other type are
				// skipped. CouplingCheck and ElementLoadIndex read usedNodes afterwards.
				try {
					foreach (FESystem.BaseElement ele in fe.elementList) {
						//furhter 1D elements possible
						if (ele is FESystem.Element1D) {
							FESystem.Element1D e1d = ele as FESystem.Element1D;
							//first check if nodes exists
							if (!fe.nodeIndex.ContainsKey(e1d.Node1Number)) {
								fe.Msg(String.Format(Properties.SystemCheck.EleNodeNotExists, e1d.ElementNumber, e1d.Node1Number));
								return SystemStatus.HasError;
							}
							if (!fe.nodeIndex.ContainsKey(e1d.Node2Number)) {
								fe.Msg(String.Format(Properties.SystemCheck.EleNodeNotExists, e1d.ElementNumber, e1d.Node2Number));
								return SystemStatus.HasError;
							}
							//additional check of directionnode
							if (e1d.CalcElement.DirectionNode()) {
								// The direction node must exist only when the calculation element
								// asks for one, and it is not added to usedNodes, so it does not
								// widen the bounding box.
								if (!fe.nodeIndex.ContainsKey(e1d.DirectionNodeNumber)) {
									fe.Msg(String.Format(Properties.SystemCheck.DirectionNodeNotExists, e1d.ElementNumber, e1d.DirectionNodeNumber));
									return SystemStatus.HasError;
								}
							}
							//now this node is used
							if (!fe.usedNodes.Contains(e1d.Node1Number))
								fe.usedNodes.Add(e1d.Node1Number);

							if (!fe.usedNodes.Contains(e1d.Node2Number))
								fe.usedNodes.Add(e1d.Node2Number);
						}
						//2D elements are a litte bit more complicated (3 or 4 nodes)
						if (ele is FESystem.Element2D) {
							FESystem.Element2D e2d = ele as FESystem.Element2D;
							if (!fe.nodeIndex.ContainsKey(e2d.Node1Number)) {
								fe.Msg(String.Format(Properties.SystemCheck.EleNodeNotExists, e2d.ElementNumber, e2d.Node1Number));
								return SystemStatus.HasError;
							}
							if (!fe.nodeIndex.ContainsKey(e2d.Node2Number)) {
								fe.Msg(String.Format(Properties.SystemCheck.EleNodeNotExists, e2d.ElementNumber, e2d.Node2Number));
								return SystemStatus.HasError;
							}
							if (!fe.nodeIndex.ContainsKey(e2d.Node3Number)) {
								fe.Msg(String.Format(Properties.SystemCheck.EleNodeNotExists, e2d.ElementNumber, e2d.Node3Number));
								return SystemStatus.HasError;
							}
							// The fourth node is checked and recorded only when the calculation
							// element reports four nodes; with three, Node4Number is ignored.
							if (e2d.CalcElement.NumberOfNodes() == 4) {
								if (!fe.nodeIndex.ContainsKey(e2d.Node4Number)) {
									fe.Msg(String.Format(Properties.SystemCheck.EleNodeNotExists, e2d.ElementNumber, e2d.Node4Number));
									return SystemStatus.HasError;
								}
							}
							if (!fe.usedNodes.Contains(e2d.Node1Number))
								fe.usedNodes.Add(e2d.Node1Number);

							if (!fe.usedNodes.Contains(e2d.Node2Number))
								fe.usedNodes.Add(e2d.Node2Number);
							if (!fe.usedNodes.Contains(e2d.Node3Number))
								fe.usedNodes.Add(e2d.Node3Number);

							if (e2d.CalcElement.NumberOfNodes() == 4) {
								if (!fe.usedNodes.Contains(e2d.Node4Number))
									fe.usedNodes.Add(e2d.Node4Number);
							}
						}

					}
					// Sorted ascending by node number; the bounding box below does not depend on
					// the order.
					fe.usedNodes.Sort();

					//error hull

					fe.minX = Double.MaxValue;
					// Minima start at the largest and maxima at the most negative double so the
					// first node sets both; with no used nodes the box stays inverted, each
					// minimum above its maximum.
					fe.maxX = Double.MinValue;
					fe.minY = Double.MaxValue;
					fe.maxY = Double.MinValue;
					fe.minZ = Double.MaxValue;
					fe.maxZ = Double.MinValue;


					foreach (int i in fe.usedNodes) {
						// nodeIndex maps a node number to its position in nodeList; every used
						// node was checked to exist above, so the lookup finds it.
						FESystem.Node n = fe.nodeList[fe.nodeIndex[i]];
						fe.minX = Math.Min(fe.minX, n.X);
						fe.maxX = Math.Max(fe.maxX, n.X);
						fe.minY = Math.Min(fe.minY, n.Y);
						fe.maxY = Math.Max(fe.maxY, n.Y);
						fe.minZ = Math.Min(fe.minZ, n.Z);
						fe.maxZ = Math.Max(fe.maxZ, n.Z);
					}

					fe.Msg(Properties.SystemCheck.MsgOk);
					return SystemStatus.Ok;
				}
				catch( Exception ) {
					return SystemStatus.HasError;
				}
			}
		}
		/// <summary>
		/// for each loadtype, check if elements or nodes are well defined and exists
		/// </summary>
		public class ElementLoadIndex : BaseCheckFunction
		{
			public ElementLoadIndex(FESystem system)
				: base(system)
			{
			}
			public override string Desc()
			{
				return Properties.SystemCheck.StartElementLoadIndexCheck;
			}
			/// <summary>
			/// Start and End form an inclusive range whose meaning depends on LType: element
			/// numbers for surface, line and volume loads, node numbers for node loads. Start 3 and
			/// End 5 check 3, 4 and 5; Start above End checks nothing, and other load types pass
			/// unchecked.
			/// </summary>
			public override SystemStatus Check()
			{
				try {
					foreach (FESystem.Load load in fe.LoadList) {
						//surface, line or volume load. here every elements have to exists !
						if ((load.LType == LoadType.SurfaceLoad) || (load.LType == LoadType.LineLoad) || (load.LType == LoadType.VolumeLoad)) {
							// Every element number in the range must be in eleIndex, so a gap in
							// the element numbering fails the load.
							for (int ele = load.Start; ele <= load.End; ele++) {
								if (!fe.eleIndex.ContainsKey(ele)) {
									fe.Msg(String.Format(Properties.SystemCheck.UnknownLoadElement, ele));
									return SystemStatus.HasError;
								}

							}
						}
						else if (load.LType == LoadType.NodeLoad) {
							//a node load, from node -> endnode
							for (int node = load.Start; node <= load.End; node++) {
								// A node load may only act on nodes used by an element, so
								// usedNodes from ElementNodeMapping must already be filled.
								if( !fe.usedNodes.Contains(node)) {
									fe.Msg(String.Format(Properties.SystemCheck.UnknownLoadNode, node));
									return SystemStatus.HasError;
								}
							}
						}
						else if(load.LType==LoadType.LineLoad) {
							//a line load, from node -> endnode
							//not used nodes are allowed !
							if( !fe.nodeIndex.ContainsKey(load.Start)) {
								fe.Msg(String.Format(Properties.SystemCheck.UnknownLoadNode, load.Start));
								return SystemStatus.HasError;
							}
							if( !fe.nodeIndex.ContainsKey(load.End)) {
								fe.Msg(String.Format(Properties.SystemCheck.UnknownLoadNode, load.End));
								return SystemStatus.HasError;
							}
						}
					}
					fe.Msg(Properties.SystemCheck.MsgOk);
					return SystemStatus.Ok;
				}
				catch( Exception ) {
					return SystemStatus.HasError;
				}
			}
		}
		/// <summary>
		/// for each element, check if material and profile are well defined and exists
		/// </summary>
		public class ElementMaterialProfileCheck : BaseCheckFunction
		{
			public ElementMaterialProfileCheck(FESystem system)
				: base(system)
			{
			}
			public override string Desc()
			{
				return Properties.SystemCheck.StartElementMaterialProfileCheck;
			}
			/// <summary>
			/// Relies on matIndex and on profIndex from ProfileIndexCheck being filled beforehand;
			/// each element's material id and profile id must be found there.
			/// </summary>
			public override SystemStatus Check()
			{
				try {
					foreach (FESystem.BaseElement e in fe.elementList) {
						//do we know this material ?
						if (!fe.matIndex.ContainsKey(e.MaterialId)) {
							fe.Msg(String.Format(Properties.SystemCheck.UnknownMaterial, e.MaterialId, e.ElementNumber));
							return SystemStatus.HasError;
						}
						//do we know this profile ?
						if (!fe.profIndex.ContainsKey(e.ProfileId)) {
							fe.Msg(String.Format(Properties.SystemCheck.UnknownProfile, e.ProfileId, e.ElementNumber));
							return SystemStatus.HasError;
						}
					}
					fe.Msg(Properties.SystemCheck.MsgOk);
					return SystemStatus.Ok;
				}
				catch( Exception ) {
					return SystemStatus.HasError;
				}
			}
		}
		/// <summary>
		/// check if loadcases are well defined (unique ids > 0)
		/// </summary>
		public class LoadcaseIndexCheck : BaseCheckFunction
		{
			public LoadcaseIndexCheck(FESystem system)
				: base(system)
			{
			}
			public override string Desc()
			{
				return Properties.SystemCheck.StartBasicLoadcaseCheck;
			}
			/// <summary>
			/// Same pattern as the profile check: ids must be positive and unique, and
			/// loadcaseIndex maps id to list position.
			/// </summary>
			public override SystemStatus Check()
			{
				try {
					if (fe.loadcaseList.Count == 0) {
						fe.Msg(Properties.SystemCheck.LoadcaseEmpty);
						return SystemStatus.HasError;
					}
					foreach (FESystem.LoadCase mat in fe.loadcaseList) {

						if (mat.Id <= 0) {
							fe.Msg(String.Format(Properties.SystemCheck.LoadcaseID_Zero, fe.loadcaseList.IndexOf(mat)));
							return SystemStatus.HasError;
						}
						//if no loadcase with that id - try to add to system
						if (!fe.loadcaseIndex.ContainsKey(mat.Id))
							fe.loadcaseIndex.Add(mat.Id, fe.loadcaseList.IndexOf(mat));
						else {
							fe.Msg(String.Format(Properties.SystemCheck.DuplicateLoadcaseID, mat.Id));
							return SystemStatus.HasError;
						}
					}
					fe.Msg(Properties.SystemCheck.MsgOk);
					return SystemStatus.Ok;
				}
				catch( Exception ) {
					return SystemStatus.HasError;
				}
			}
		}
		/// <summary>
		/// holder class for common bearing, couplings, elements and loads entities
		/// </summary>
		public abstract class BaseSystemData
		{
			/// <summary>
			/// The owning system, used by subclasses for node and element lookups, as LineLoadInfo
			/// does.
			/// </summary>
			protected FESystem feSystem = null;
			public BaseSystemData(FESystem feSystem)
			{
				this.feSystem = feSystem;
			}
		}
		/// <summary>
		/// holder class for all bearign information
		/// </summary>
		public class Bearing : BaseSystemData
		{
			/// <summary>
			/// -1 marks a bearing not yet placed on a node; the flags are what BearingCheck tests
			/// against the active DGOF type.
			/// </summary>
			protected int nodeNr = -1;
			protected bool tx = false;
			protected bool ty = false;
			protected bool tz = false;
			protected bool rx = false;
			protected bool ry = false;
			protected bool rz = false;
			public Bearing(FESystem feSystem) : base( feSystem ) {
			}
			/// <summary>
			/// Copies every field of orig but binds the copy to the given system, which may differ
			/// from the original's.
			/// </summary>
			public Bearing(FESystem feSystem, Bearing orig): base( feSystem ) {
				this.nodeNr = orig.nodeNr;
				this.tx = orig.tx;
				this.ty = orig.ty;
				this.tz = orig.tz;
				this.rx = orig.rx;
				this.ry = orig.ry;
				this.rz = orig.rz;
			}
			public int NodeNumber
			{
				get{ return nodeNr;}
				set{ nodeNr=value;}
			}
			public bool Tx
			{
				get { return tx; }
				set { tx = value; }
			}
			public bool Ty
			{
				get { return ty; }
				set { ty = value; }
			}
			public bool Tz
			{
				get { return tz; }
				set { tz = value; }
			}
			public bool Rx
			{
				get { return rx; }
				set { rx = value; }
			}
			public bool Ry
			{
				get { return ry; }
				set { ry = value; }
			}
			public bool Rz
			{
				get { return rz; }
				set { rz = value; }
			}
		}
		/// <summary>
		/// holder class for all coupling systemdata
		/// </summary>
		public class Coupling : BaseSystemData
		{
			/// <summary>
			/// Node numbers default to -1; CouplingCheck requires at least one flag of the active
			/// DGOF type to be set.
			/// </summary>
			protected int node1 = -1;
			protected int node2 = -1;
			protected bool tx = false;
			protected bool ty = false;
			protected bool tz = false;
			protected bool rx = false;
			protected bool ry = false;
			protected bool rz = false;
			public Coupling(FESystem feSystem) : base( feSystem ) {
			}
			public Coupling(FESystem feSystem, Coupling orig) : base( feSystem ) {
				this.node1 = orig.node1;
				this.node2 = orig.node2;
				this.tx = orig.tx;
				this.ty = orig.ty;
				this.tz = orig.tz;
				this.rx = orig.rx;
				this.ry = orig.ry;
				this.rz = orig.rz;
			}
			public int Node1
			{
				get { return node1; }
				set { node1 = value; }
			}
			public int Node2
			{
				get { return node2; }
				set { node2 = value; }
			}
			public bool Tx
			{
				get { return tx; }
				set { tx = value; }
			}
			public bool Ty
			{
				get { return ty; }
				set { ty = value; }
			}
			public bool Tz
			{
				get { return tz; }
				set { tz = value; }
			}
			public bool Rx
			{
				get { return rx; }
				set { rx = value; }
			}
			public bool Ry
			{
				get { return ry; }
				set { ry = value; }
			}
			public bool Rz
			{
				get { return rz; }
				set { rz = value; }
			}
		}
		/// <summary>
		/// holder class for element data
		/// </summary>
		public abstract class BaseElement : BaseSystemData
		{
			protected int nr = -1;
			protected int matId = -1;
			protected int profId = -1;
			protected String eleType = "";
			protected int eleGroup = 0;
			/// <summary>
			/// Bounds start inverted, MaxValue for minima and MinValue for maxima, so any real
			/// coordinate replaces them; they can only be read from outside.
			/// </summary>
			protected Double minX = Double.MaxValue;
			protected Double minY = Double.MaxValue;
			protected Double minZ = Double.MaxValue; 
			protected Double maxX = Double.MinValue;
			protected Double maxY = Double.MinValue;
			protected Double maxZ = Double.MinValue; 
			protected BaseCalcElement calcElement = null;
			public BaseElement(FESystem feSystem) : base( feSystem ) {
			}
			/// <summary>
			/// Copies number, material, profile, type and group only; bounds and calcElement keep
			/// their defaults in the copy.
			/// </summary>
			public BaseElement(FESystem feSystem, BaseElement orig) : base( feSystem ) {
				this.nr = orig.nr;
				this.matId = orig.matId;
				this.profId = orig.profId;
				this.eleType = orig.eleType;
				this.eleGroup = orig.eleGroup;
			}
			public int ElementNumber
			{
				get { return nr; }
				set { nr = value; }
			}
			public int MaterialId
			{
				get { return matId; }
				set { matId = value; }
			}
			public int ProfileId
			{
				get { return profId; }
				set { profId = value; }
			}
			public String ElementType
			{
				get { return eleType; }
				set { eleType = value; }
			}
			public int ElementGroup
			{
				get { return eleGroup; }
				set { eleGroup = value; }
			}
			public BaseCalcElement CalcElement
			{
				get { return calcElement; }
				set { calcElement = value; }
			}
			public Double MinX
			{
				get{ return minX;}
			}
			public Double MinY{
				get{ return minY;}
			}
			public Double MinZ{
				get{ return minZ;}
			}
			public Double MaxX{
				get{ return maxX;}
			}
			public Double MaxY{
				get{ return maxY;}
			}
			public Double MaxZ{
				get{ return maxZ;}
			}
			/// <summary>
			/// returns the exact number of nodes
			/// </summary>
			/// <returns></returns>
			public abstract int NodeCount();
			/// <summary>
			/// scans the elements nodes, for storing the hitbox attributes of this element
			/// </summary>
			public abstract void CalcHitbox();
		}
		/// <summary>
		/// holder class for loads
		/// </summary>
		public class Load : BaseSystemData
		{
			/// <summary>
			/// Start and End are read per load type as ElementLoadIndex shows; loadcase stays -1
			/// until set.
			/// </summary>
			protected LoadType loadType = LoadType.SelfWeight;
			protected int start = -1;
			protected int end = -1;
			public List<LineLoadInfo> cuts=new List<LineLoadInfo>();
			public List<KeyValuePair<int,int>> nodePairList=new List<KeyValuePair<int, int>>();
			protected Double val1 = 0.0;
			protected Double val2 = 0.0;
			protected Double val3 = 0.0;
			protected Double val4 = 0.0;
			protected Double val5 = 0.0;
			protected Double val6 = 0.0;
			protected int loadcase = -1;
			public Load(FESystem feSystem) : base( feSystem ) {
			}
			/// <summary>
			/// The copy takes type, range, the six values and loadcase; cuts and nodePairList start
			/// as fresh empty lists.
			/// </summary>
			public Load(FESystem feSystem, Load orig) : base( feSystem ) {
				this.loadType = orig.loadType;
				this.start = orig.start;
				this.end = orig.end;
				this.val1 = orig.val1;
				this.val2 = orig.val2;
				this.val3 = orig.val3;
				this.val4 = orig.val4;
				this.val5 = orig.val5;
				this.val6 = orig.val6;
				this.loadcase = orig.loadcase;
			}
			public LoadType LType
			{
				get { return loadType; }
				set { loadType = value; }
			}
			public int Start
			{
				get { return start; }
				set { start = value; }
			}
			public int End
			{
				get { return end; }
				set { end = value; }
			}
			public Double Val1
			{
				get { return val1; }
				set { val1 = value; }
			}
			public Double Val2
			{
				get { return val2; }
				set { val2 = value; }
			}
			public Double Val3
			{
				get { return val3; }
				set { val3 = value; }
			}
			public Double Val4
			{
				get { return val4; }
				set { val4 = value; }
			}
			public Double Val5
			{
				get { return val5; }
				set { val5 = value; }
			}
			public Double Val6
			{
				get { return val6; }
				set { val6 = value; }
			}
			public int LoadCase
			{
				get { return loadcase; }
				set { loadcase = value; }
			}
		}
		//information about a line load
		// n1:node1 <->n2:node2 edge
		// ele: this edge is a boundary of a element
		// midpoint is the geometric midpoint of the line load
		// length is geometric length of a line load
		// nodeLoadInfo/cutInfo will be calculated
		public partial class LineLoadInfo : BaseSystemData
		{
			public LineLoadInfo(FESystem fESystem):base(fESystem) {
			}
			/// <summary>
			/// Keeps the given cut list and load as passed in; the node fields stay null until set.
			/// </summary>
			public LineLoadInfo(FESystem feSystem,List<EdgeCutInfo>cutInfo, Load load):base(feSystem) {
				this.cutInfo=cutInfo;
				this.load=load;
			}
			public List<EdgeCutInfo> cutInfo=null; 
			public Load load=null;
			public Node n1=null;
			public Node n2=null;
			public Node midpoint=null;
			public int ele=-1;
			public double length=0.0;
			public List<NodeLoadInfo> nodeLoadInfo=new List<NodeLoadInfo>();

			/// <summary>
			/// Needs n1, n2, midpoint and ele set before the call; only X and Y are used. Any
			/// exception, such as a null node or an element number missing from EleIndex, is
			/// swallowed and the method returns with whatever it had written.
			/// </summary>
			public void CalcLoads() {
				try {
					var n1Vec=DenseVector.Create(2,0.0);
					var n2Vec=DenseVector.Create(2,0.0);
					var nVec=DenseVector.Create(2,0.0);
					var midpointVec=DenseVector.Create(2,0.0);
					n1Vec[0]=n1.X;
					n1Vec[1]=n1.Y;
					n2Vec[0]=n2.X;
					n2Vec[1]=n2.Y;
					nVec=n2Vec-n1Vec;
					//distance of two points
					double dist=nVec.L2Norm();

					//midpint of the 2D edge here N goes to zero -> (0,0) globalPoint=((1.0-0)/2)*P1+((1.0+0)/2)*P2
					//               #-------------------#  
					//               P1                 P2
					midpointVec=n1Vec+0.5*nVec;
					// The midpoint is n1 plus half of n2 minus n1; for n1 at (0,0) and n2 at (4,2)
					// that gives (2,1), written into the existing midpoint node.
					midpoint.X=midpointVec[0];
					midpoint.Y=midpointVec[1];
					// The cast yields null when ele is not a two-dimensional element, and the
					// NodeCount call then throws into the catch.
					var e=feSystem.ElementList[feSystem.EleIndex[ele]] as Element2D;
					if( e.NodeCount()==3) {
						//tri3 element 
					}
					else if(e.NodeCount()==4) {
						//quad4 - shepard interpolation

						//#---------------#---------------#
						//P1               P=[?,?]         P2
						//#---------------#-------------- #
						var P1=NodeNrtoVect(e.Node1Number);
						var P2=NodeNrtoVect(e.Node2Number);
						var P3=NodeNrtoVect(e.Node3Number);
						var P4=NodeNrtoVect(e.Node4Number);
						//our weights in our quad are the distances
						var d1=(midpointVec-P1).L2Norm();
						var d2=(midpointVec-P2).L2Norm();
						var d3=(midpointVec-P3).L2Norm();
						var d4=(midpointVec-P4).L2Norm();

						//normalizer
						var wSum=d1+d2+d3+d4;
						//calculate the weights of each node
						var node1Weight=d1/wSum;
						var node2Weight=d2/wSum;
						var node3Weight=d3/wSum;
						var node4Weight=d4/wSum;
						//summary should be 1.0
						var check=node1Weight+node2Weight+node3Weight+node4Weight;
					}

				}
				catch(Exception) {
				}
			}
			/// <summary>
			/// Returns a node's X and Y as a 2-vector; an unknown node number makes the index
			/// lookup throw and yields (0,0) instead.
			/// </summary>
			private Vector<double> NodeNrtoVect(int node) {
				try {
					var ret=DenseVector.Create(2,0.0);
					var n=feSystem.NodeList[feSystem.NodeIndex[node]];
					ret[0]=n.X;
					ret[1]=n.Y;
					return ret;
				}
				catch(Exception) {
					return DenseVector.Create(2,0.0);
				}
			}
		}
	}
	#endregion
}
