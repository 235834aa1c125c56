/*
 * Declares the nested enums and the delegate type shared across FESystem. These cover status
 * values, the element coordinate dimension, the per-node DGOF layouts and how two lines relate.
 * The file holds no executable logic.
 */
using System;
using System.Threading.Tasks;
using Math = System.Math;
using MathNet.Numerics.LinearAlgebra.Double;

using SharpFELib.Properties;

namespace SharpFELib
{
    public partial class FESystem
    {
        public delegate SystemStatus CheckFunction();

        #region Statuses
        public enum LinearStaticStatus
        {
            none,
            Error,
            OK
        }


        public enum ElementCoordSystem
        {
            none,
            Coord2D,
            Coord3D
        }

        #endregion //Statuses

        #region EnumTypes
        /// <summary>
        /// The digit after DGOF matches the number of components named after the underscore, for
        /// example DGOF4_TxTyRxRy lists four.
        /// </summary>
        public enum DGOF                //DGOF type for each node in the element
        {
            none,
            DGOF2_TxTy,
            DGOF2_TyRx,
            DGOF3_TxTyRx,
            DGOF3_TxTyTz,
            DGOF3_TzRxRy,
            DGOF4_TxTyRxRy,
            DGOF6_TxTyTzRxRyRz
        }


        #endregion //EnumTypes




        public enum LineType        // 1=parallel, 2=identical, 3=cut point, 4=skew
        {
            None,
            Parallel,
            Identical,
            Cut,
            Skew
        }
    }
}
