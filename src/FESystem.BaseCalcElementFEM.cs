/*
 * Base2DCalcElement marks calc elements as plane elements and gives them a polygon area helper.
 */
using System;
using System.Collections.Generic;

namespace SharpFELib
{
    public partial class FESystem
    {
        public abstract class Base2DCalcElement : BaseCalcElement
        {
            public Base2DCalcElement(FESystem feSystem, BaseElement ele) : base(feSystem, ele)
            {
            }

            public override FESystem.ElementCoordSystem CoordSystem()
            {
                return FESystem.ElementCoordSystem.Coord2D;
            }

            protected double Area(List<Node> nodeList)
            {
                try
                {
                    double sum = 0;
                    // This is a trapezoid sum over the edges, wrapping from the last node back to
                    // the first, and the absolute value makes node order irrelevant; for the unit
                    // square (0,0), (1,0), (1,1), (0,1) only the third edge adds 1. An empty list
                    // returns 0.
                    for (int i = 0; i < nodeList.Count; i++)
                        sum += (nodeList[i].X - nodeList[(i + 1) % nodeList.Count].X) * (nodeList[i].Y + nodeList[(i + 1) % nodeList.Count].Y) / 2;
                    sum = Math.Abs(sum);
                    return sum;
                }
                catch (Exception e)
                {
                    return 0;
                }
            }
        }
    }
}
