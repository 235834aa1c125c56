/*
 * Stores a node's number, its x, y and z coordinates and a list of integers exposed as DgofList,
 * all through plain get and set properties.
 */
using System.Collections.Generic;

namespace SharpFELib
{
    public partial class FESystem
    {
        public partial class Node : BaseSystemData
        {
            /// <summary>
            /// nr stays at -1 until NodeNumber is set or the copy constructor copies it.
            /// </summary>
            protected int nr = -1;
            protected double x = 0;
            protected double y = 0;
            protected double z = 0;
            protected List<int> dgofList = new List<int>();

            public Node(FESystem feSystem) : base(feSystem)
            {
            }

            /// <summary>
            /// Copies the number and coordinates but not dgofList, so the copy starts with its own
            /// empty list.
            /// </summary>
            public Node(FESystem feSystem, Node orig) : base(feSystem)
            {
                nr = orig.nr;
                this.X = orig.X;
                this.Y = orig.Y;
                this.Z = orig.Z;
            }

            public Node(FESystem feSystem, double x, double y, double z) : base(feSystem)
            {
                this.x = x;
                this.y = y;
                this.z = z;
            }

            /// <summary>
            /// The two-coordinate constructor leaves z at 0.
            /// </summary>
            public Node(FESystem feSystem, double x, double y) : base(feSystem)
            {
                this.x = x;
                this.y = y;
            }

            public int NodeNumber
            {
                get { return nr; }
                set { nr = value; }
            }

            public double X
            {
                get { return x; }
                set { x = value; }
            }

            public double Y
            {
                get { return y; }
                set { y = value; }
            }

            public double Z
            {
                get { return z; }
                set { z = value; }
            }

            /// <summary>
            /// The getter hands out the node's own list, so edits made by callers change the node;
            /// the setter replaces the reference and accepts null.
            /// </summary>
            public List<int> DgofList
            {
                get { return dgofList; }
                set { dgofList = value; }
            }
        }
    }
}
