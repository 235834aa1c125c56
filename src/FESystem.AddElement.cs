using System;
using System.Linq;

namespace SharpFELib
{
    public partial class FESystem
    {
        /// <summary>
        /// Fügt ein neues Linienelement dem System hinzu
        /// </summary>
        /// <param name="eleId">Typ des Elements</param>
        /// <param name="node1">Nummer des ersten Knotens</param>
        /// <param name="node2">Nummer des zweiten Knotens</param>
        /// <param name="matId">Id des Werkstoffs</param>
        /// <param name="profId">Id des Profils</param>
        /// <returns>Die Nummer des Elements. -1, wenn das Einfügen nicht geklappt hat</returns>
        public int AddElement1D(string eleId, int node1, int node2, int matId, int profId)
        {
            try
            {
                Element1D newEle = new Element1D(this);

                newEle.ElementType = eleId;
                newEle.MaterialId = matId;
                newEle.ProfileId = profId;
                newEle.Node1Number = node1;
                newEle.Node2Number = node2;
                // Elements of both kinds share one list, so this numbering, one above the highest
                // number in the list, runs across line and area elements.
                newEle.ElementNumber = elementList.Count == 0 ? 1 : elementList.Max(e => e.ElementNumber) + 1;

                elementList.Add(newEle);

                return newEle.ElementNumber;
            }
            catch (Exception e)
            {
                // -1 signals failure.
                return -1;
            }
        }

        /// <summary>
        /// Fügt ein bestehendes Linienelement dem System hinzu
        /// </summary>
        /// <param name="eleNr">Nummer des Elements</param>
        /// <param name="eleId">Typ des Elements</param>
        /// <param name="node1">Nummer des ersten Knotens</param>
        /// <param name="node2">Nummer des zweiten Knotens</param>
        /// <param name="matId">Id des Werkstoffs</param>
        /// <param name="profId">Id des Profils</param>
        public void AddElement1D(int eleNr, string eleId, int node1, int node2, int matId, int profId)
        {
            try
            {
                Element1D newEle = new Element1D(this);

                newEle.ElementType = eleId;
                newEle.MaterialId = matId;
                newEle.ProfileId = profId;
                newEle.Node1Number = node1;
                newEle.Node2Number = node2;
                // The number is stored as given, with no duplicate check.
                newEle.ElementNumber = eleNr;

                elementList.Add(newEle);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Fügt ein neues Flächenelement dem System hinzu
        /// </summary>
        /// <param name="eleId">Typ des Elements</param>
        /// <param name="node1">Nummer des ersten Knotens</param>
        /// <param name="node2">Nummer des zweiten Knotens</param>
        /// <param name="node3">Nummer des dritten Knotens</param>
        /// <param name="node4">Nummer des vierten Knotens</param>
        /// <param name="matId">Id des Werkstoffs</param>
        /// <param name="profId">Id des Profils</param>
        /// <returns>Die Nummer des Elements. -1, wenn das Einfügen nicht geklappt hat</returns>
        public int AddElement2D(string eleId, int node1, int node2, int node3, int node4, int matId, int profId)
        {
            try
            {
                Element2D newEle = new Element2D(this);

                newEle.ElementType = eleId;
                newEle.MaterialId = matId;
                newEle.ProfileId = profId;
                newEle.Node1Number = node1;
                newEle.Node2Number = node2;
                newEle.Node3Number = node3;
                newEle.Node4Number = node4;
                // A triangle can be stored with node4 unused; the 3-node base class reads only the
                // first three nodes.
                newEle.ElementNumber = elementList.Count == 0 ? 1 : elementList.Max(e => e.ElementNumber) + 1;

                elementList.Add(newEle);

                return newEle.ElementNumber;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Fügt ein bestehendes Flächenelement dem System hinzu
        /// </summary>
        /// <param name="eleId">Typ des Elements</param>
        /// <param name="eleNr">Nummer des Elements</param>
        /// <param name="node1">Nummer des ersten Knotens</param>
        /// <param name="node2">Nummer des zweiten Knotens</param>
        /// <param name="node3">Nummer des dritten Knotens</param>
        /// <param name="node4">Nummer des vierten Knotens</param>
        /// <param name="matId">Id des Werkstoffs</param>
        /// <param name="profId">Id des Profils</param>
        /// <returns>Die Nummer des Elements. -1, wenn das Einfügen nicht geklappt hat</returns>
        public int AddElement2D(string eleId, int eleNr, int node1, int node2, int node3, int node4, int matId, int profId)
        {
            try
            {
                // This overload takes the type before the number, the next one the number before
                // the type; both store the same fields.
                Element2D newEle = new Element2D(this);

                newEle.ElementType = eleId;
                newEle.MaterialId = matId;
                newEle.ProfileId = profId;
                newEle.Node1Number = node1;
                newEle.Node2Number = node2;
                newEle.Node3Number = node3;
                newEle.Node4Number = node4;
                newEle.ElementNumber = eleNr;

                elementList.Add(newEle);

                return newEle.ElementNumber;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Fügt ein bestehendes Flächenelement dem System hinzu
        /// </summary>
        /// <param name="eleNr">Nummer des Elements</param>
        /// <param name="eleId">Typ des Elements</param>
        /// <param name="node1">Nummer des ersten Knotens</param>
        /// <param name="node2">Nummer des zweiten Knotens</param>
        /// <param name="node3">Nummer des dritten Knotens</param>
        /// <param name="node4">Nummer des vierten Knotens</param>
        /// <param name="matId">Id des Werkstoffs</param>
        /// <param name="profId">Id des Profils</param>
        /// <returns>Die Nummer des Elements. -1, wenn das Einfügen nicht geklappt hat</returns>
        public int AddElement2D(int eleNr, string eleId, int node1, int node2, int node3, int node4, int matId, int profId)
        {
            try
            {
                // Same result as the overload with the type first; only the argument order
                // differs.
                Element2D newEle = new Element2D(this);

                newEle.ElementType = eleId;
                newEle.MaterialId = matId;
                newEle.ProfileId = profId;
                newEle.Node1Number = node1;
                newEle.Node2Number = node2;
                newEle.Node3Number = node3;
                newEle.Node4Number = node4;
                newEle.ElementNumber = eleNr;

                elementList.Add(newEle);

                return newEle.ElementNumber;
            }
            catch (Exception e)
            {
                return -1;
            }
        }
    }
}
