/*
 * FESystem holds a model as lists of nodes, materials, profiles, elements, bearings, couplings,
 * load cases and loads, which callers fill through the list properties or the add methods. Check
 * rebuilds the registry of calc element types and the list of check functions, clears every index
 * map and helper list, and then runs the checks in order while folding their results into status.
 * If no check reaches HasError, it builds the coupling groups, counts the global degrees of
 * freedom, computes element hitboxes in parallel and writes a summary through the message
 * function. Calc elements read the index maps and usedNodes afterwards to find nodes and number
 * their degrees of freedom, so those maps only fit the lists as they were during the last Check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MathNet.Numerics.LinearAlgebra;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Maps the name each calc element class returns from ElementType() to that class; it is
        /// rebuilt from scratch at the start of every Check.
        /// </summary>
        protected Dictionary<string, Type> calcElements = new Dictionary<string, Type>();
        protected Matrix<double> K = null;
        protected Matrix<double> K_complete = null;
        protected List<Node> nodeList = new List<Node>();
        protected List<Material> materialList = new List<Material>();
        protected List<Profile> profileList = new List<Profile>();
        protected List<BaseElement> elementList = new List<BaseElement>();
        protected List<Bearing> bearingList = new List<Bearing>();
        protected List<Coupling> couplingList = new List<Coupling>();
        protected List<LoadCase> loadcaseList = new List<LoadCase>();
        protected List<Load> loadList = new List<Load>();
        /// <summary>
        /// Starts as NeedCheck; Check sets it to Ok, combines it with each check's result, and sets
        /// it back to NeedCheck when an exception escapes.
        /// </summary>
        protected SystemStatus status = SystemStatus.NeedCheck;
        protected double minX = 0;
        protected double maxX = 0;
        protected double minY = 0;
        protected double maxY = 0;
        protected double minZ = 0;
        protected double maxZ = 0;
        protected DGOF dgofType = DGOF.none;
        /// <summary>
        /// Stride of the complete numbering: calc elements give the node at position p of usedNodes
        /// the indexes p*dgofPerNode up to p*dgofPerNode+dgofPerNode-1, so with 3 the node at
        /// position 2 owns 6, 7 and 8.
        /// </summary>
        protected int dgofPerNode = 0;
        protected ElementCoordSystem coordType = ElementCoordSystem.none;
        /// <summary>
        /// While this is null, Msg drops every message.
        /// </summary>
        protected Action<string> msgDelegate = null;
        /// <summary>
        /// Maps a node number to the node's position in nodeList; calc elements look nodes up as
        /// nodeList[nodeIndex[number]].
        /// </summary>
        protected Dictionary<int, int> nodeIndex = new Dictionary<int, int>();
        /// <summary>
        /// This map and the ones below are cleared at the start of every Check, so they never carry
        /// entries from an earlier run.
        /// </summary>
        protected Dictionary<int, int> eleIndex = new Dictionary<int, int>();
        protected Dictionary<int, int> matIndex = new Dictionary<int, int>();
        protected Dictionary<int, int> profIndex = new Dictionary<int, int>();
        protected Dictionary<int, int> bearingIndex = new Dictionary<int, int>();
        protected Dictionary<int, int> loadcaseIndex = new Dictionary<int, int>();
        protected Dictionary<string, int> coupleIndex = new Dictionary<string, int>();
        protected List<int> usedMats = new List<int>();
        protected List<int> usedProfs = new List<int>();
        /// <summary>
        /// Node numbers in a fixed order; the position of a node here, found with IndexOf, is the
        /// base of its indexes in the complete numbering, and a node that is not listed gives
        /// position -1.
        /// </summary>
        protected List<int> usedNodes = new List<int>();
        protected int globalDgof = 0;
        protected int totalDgof = 0;
        protected List<int> coupleNodes = new List<int>();
        protected List<List<int>> coupleCollection = new List<List<int>>();
        protected double couplingTolerance = 0.001;
        protected List<int> processedCoupleNodes = new List<int>();
        /// <summary>
        /// Run in list order by Check; InitAvailableCheckFunctions refills it on every call.
        /// </summary>
        protected List<BaseCheckFunction> checkFunctions = new List<BaseCheckFunction>();

        public FESystem()
        {
        }

        /// <summary>
        /// The setters swap the whole list without touching status or the index maps, so positions
        /// taken from the maps only fit the new list after Check has run again.
        /// </summary>
        public List<Node> NodeList
        {
            get { return nodeList; }
            set { nodeList = value; }
        }

        public List<Material> MaterialList
        {
            get { return materialList; }
            set { materialList = value; }
        }

        public List<Profile> ProfileList
        {
            get { return profileList; }
            set { profileList = value; }
        }

        public List<BaseElement> ElementList
        {
            get { return elementList; }
            set { elementList = value; }
        }

        public List<Bearing> BearingList
        {
            get { return bearingList; }
            set { bearingList = value; }
        }

        public List<Coupling> CouplingList
        {
            get { return couplingList; }
            set { couplingList = value; }
        }

        public List<LoadCase> LoadcaseList
        {
            get { return loadcaseList; }
            set { loadcaseList = value; }
        }

        public List<Load> LoadList
        {
            get { return loadList; }
            set { loadList = value; }
        }

        public SystemStatus Status
        {
            get { return status; }
        }

        public double MinX
        {
            get { return minX; }
        }

        public double MaxX
        {
            get { return maxX; }
        }

        public double MinY
        {
            get { return minY; }
        }

        public double MaxY
        {
            get { return maxY; }
        }

        public double MinZ
        {
            get { return minZ; }
        }

        public double MaxZ
        {
            get { return maxZ; }
        }

        public DGOF DgofType
        {
            get { return dgofType; }
        }

        public int DgofPerNode
        {
            get { return dgofPerNode; }
        }

        public ElementCoordSystem CoordType
        {
            get { return coordType; }
        }

        /// <summary>
        /// Setzt die Funktion, über die Meldungen des Systems ausgegeben werden
        /// </summary>
        /// <param name="func">Ausgabefunktion</param>
        public void SetMsgFunction(Action<string> func)
        {
            try
            {
                // Passing null turns message output off, since Msg skips a null delegate.
                msgDelegate = func;
            }
            catch (Exception e)
            {
                msgDelegate = null;
            }
        }

        /// <summary>
        /// Forwards s to the message function; anything that function throws is swallowed here, so
        /// a failing output never stops Check or any other caller.
        /// </summary>
        protected void Msg(string s)
        {
            try
            {
                if (msgDelegate != null)
                {
                    msgDelegate(s);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Each get wraps the live dictionary in a new ReadOnlyDictionary view without copying it,
        /// so a view held by a caller shows the entries that a later Check puts in.
        /// </summary>
        public ReadOnlyDictionary<int, int> NodeIndex
        {
            get { return new ReadOnlyDictionary<int, int>(nodeIndex); }
        }

        public ReadOnlyDictionary<int, int> EleIndex
        {
            get { return new ReadOnlyDictionary<int, int>(eleIndex); }
        }

        public ReadOnlyDictionary<int, int> MatIndex
        {
            get { return new ReadOnlyDictionary<int, int>(matIndex); }
        }

        public ReadOnlyDictionary<int, int> ProfIndex
        {
            get { return new ReadOnlyDictionary<int, int>(profIndex); }
        }

        public ReadOnlyDictionary<int, int> BearingIndex
        {
            get { return new ReadOnlyDictionary<int, int>(bearingIndex); }
        }

        public ReadOnlyDictionary<int, int> LoadcaseIndex
        {
            get { return new ReadOnlyDictionary<int, int>(loadcaseIndex); }
        }

        public ReadOnlyDictionary<string, int> CoupleIndex
        {
            get { return new ReadOnlyDictionary<string, int>(coupleIndex); }
        }

        public List<int> UsedNodes
        {
            // Returns a copy, so changing the result leaves usedNodes alone.
            get { return new List<int>(usedNodes.ToArray()); }
        }

        public int GlobalDgof
        {
            get { return globalDgof; }
        }

        public int TotalDgof
        {
            get { return totalDgof; }
        }

        public double CouplingTolerance
        {
            get { return couplingTolerance; }
            set { couplingTolerance = value; }
        }

        /// <summary>
        /// Prüft das System, baut die Indizes auf und berechnet die Freiheitsgrade
        /// </summary>
        public void Check()
        {
            try
            {
                // Both registries are rebuilt on every call through virtual methods, so a derived
                // system can replace the element types or the checks.
                InitAvailableCalcElements();
                InitAvailableCheckFunctions();

                // Set to Ok before the checks run, so the final status reflects only the results
                // of this run.
                status = SystemStatus.Ok;

                // Clearing the maps and lists first keeps entries from an earlier Check, or from a
                // model that has changed since then, out of this run.
                nodeIndex.Clear();
                eleIndex.Clear();
                matIndex.Clear();
                profIndex.Clear();
                bearingIndex.Clear();
                loadcaseIndex.Clear();
                coupleIndex.Clear();
                usedMats.Clear();
                usedProfs.Clear();
                usedNodes.Clear();
                coupleNodes.Clear();
                coupleCollection.Clear();
                processedCoupleNodes.Clear();

                // The order matters: later checks rely on indexes that earlier ones build, and the
                // loop stops at the first status of HasError or higher.
                foreach (var checkFunc in checkFunctions)
                {
                    Msg("");
                    Msg(checkFunc.Desc());
                    status = MaxStatus(status, checkFunc.Check());

                    // On this early return status keeps the error value, and the coupling groups,
                    // DOF counts, hitboxes and summary below are not produced for this run.
                    if (status >= SystemStatus.HasError)
                        return;
                }

                Msg("");
                Msg(Properties.SystemCheck.CalcDGOF);

                // Reached only when no check reached HasError; the coupling groups are formed
                // before the global degrees of freedom are counted.
                CreateCoupleCollection();
                CalcGlobalDGOFs();

                // Each element computes its own hitbox on a pool thread, and the calls run in no
                // fixed order.
                Parallel.ForEach(elementList, ele => ele.CalcHitbox());

                Msg("");
                // The summary counts come straight from the lists: elements are split by the
                // coordinate system of their calc element and by Element1D or Element2D, and loads
                // by NodeLoad against every other load type.
                Msg(string.Format(Properties.SystemCheck.SystemInfo,
                    elementList.Count(e => e.CalcElement.CoordSystem() == ElementCoordSystem.Coord2D),
                    elementList.Count(e => e.CalcElement.CoordSystem() == ElementCoordSystem.Coord3D),
                    usedNodes.Count, profileList.Count, materialList.Count, loadcaseList.Count,
                    elementList.Count(e => e is Element1D), elementList.Count(e => e is Element2D),
                    loadList.Count(l => l.LType == LoadType.NodeLoad), loadList.Count(l => l.LType != LoadType.NodeLoad),
                    bearingList.Count, couplingList.Count));
                // The node count is taken from usedNodes rather than nodeList, so it can differ
                // from the number of nodes that were added.
                Msg(string.Format(Properties.SystemCheck.SystemInfoNodes, usedNodes.Count));
                Msg(string.Format(Properties.SystemCheck.SystemInfoMaterials, materialList.Count));
                Msg(string.Format(Properties.SystemCheck.SystemInfoProfiles, profileList.Count));
                Msg(string.Format(Properties.SystemCheck.SystemInfoElements, elementList.Count(e => e is Element1D), elementList.Count(e => e is Element2D)));
                Msg(string.Format(Properties.SystemCheck.SystemInfoBearings, bearingList.Count));
                Msg(string.Format(Properties.SystemCheck.SystemInfoCouplings, couplingList.Count));
                Msg(string.Format(Properties.SystemCheck.SystemInfoLoadcases, loadcaseList.Count));
                Msg(string.Format(Properties.SystemCheck.SystemInfoLoads, loadList.Count(l => l.LType == LoadType.NodeLoad), loadList.Count(l => l.LType != LoadType.NodeLoad)));
            }
            catch (Exception e)
            {
                // Any exception from the steps above lands here and marks the system as unchecked,
                // instead of leaving Ok or a half-built status behind.
                status = SystemStatus.NeedCheck;
            }
        }

        /// <summary>
        /// Legt die Berechnungselemente fest, die beim Prüfen des Systems den Elementtypen zugeordnet werden
        /// </summary>
        protected virtual void InitAvailableCalcElements()
        {
            try
            {
                // Cleared first so that repeated calls do not hit duplicate keys.
                calcElements.Clear();

                Type[] types = new Type[]
                {
                    typeof(CalcElement_Truss2d), typeof(CalcElement_Beam2D), typeof(CalcElement_Frame2D),
                    typeof(CalcElement_Truss3d), typeof(CalcElement_Frame3D), typeof(CalcElement_Spring_TzRxRyD),
                    typeof(CalcElement_3Node_Plate2D), typeof(CalcElement_4Node_KirchhoffPlate2D),
                    typeof(CalcElement_4Node_KirchhoffPlate3D), typeof(CalcElement_4Node_MindlinPlate2D),
                    typeof(CalcElement_4Node_Plate2D)
                };

                // Each type is registered under the name its ElementType() returns.
                foreach (Type type in types)
                {
                    // A throwaway instance, built through the (FESystem, BaseElement) constructor
                    // with no element, exists only to supply the name; if two types return the
                    // same name, Add throws and the catch ends registration, leaving the remaining
                    // types out.
                    BaseCalcElement calcElement = Activator.CreateInstance(type, new object[] { this, null }) as BaseCalcElement;
                    calcElements.Add(calcElement.ElementType(), type);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Legt die Prüffunktionen fest, die beim Prüfen des Systems ausgeführt werden
        /// </summary>
        protected virtual void InitAvailableCheckFunctions()
        {
            try
            {
                // Cleared first so that each Check runs every check only once.
                checkFunctions.Clear();
                checkFunctions.Add(new NodeIndexCheck(this));
                checkFunctions.Add(new MaterialIndexCheck(this));
                checkFunctions.Add(new ProfileIndexCheck(this));
                checkFunctions.Add(new ElementIndexCheck(this));
                checkFunctions.Add(new BearingCheck(this));
                checkFunctions.Add(new ElementNodeMapping(this));
                checkFunctions.Add(new CouplingCheck(this));
                checkFunctions.Add(new ElementLoadIndex(this));
                checkFunctions.Add(new ElementMaterialProfileCheck(this));
                checkFunctions.Add(new LoadcaseIndexCheck(this));
            }
            catch (Exception e)
            {
            }
        }
    }
}
