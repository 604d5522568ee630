using System;
using OSARemotableTypes;
namespace OsaSimulator.Utility
{
    /// <summary>
    /// Depth-first lookup of settings elements by their "sysname" attribute. Matching is exact and
    /// case-sensitive, and the first match in document order wins, so duplicate sysnames below one
    /// subtree are never reached.
    /// </summary>
    public class SuperDuperComplexNestedStructureNavigationHelper
    {
          #region Logger
            private static readonly log4net.ILog log = log4net.LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
          #endregion
        
        /// <summary>
        /// This routine locates the complex element in the XML tree from a given
        /// element <paramref name="t"/> having a attribute "sysname" that
        /// matches the supplied <paramref name="sysname"/> string.
        /// </summary>
        /// <param name="sysname">
        /// The system name of the complex element.
        /// </param>
        /// <param name="t">
        /// The XML complex element from the tree.
        /// </param>
        /// <returns>
        /// The XML complex element with a matching "sysname" attribute.
        /// </returns>
        public COMPLEX_SET_TYPE LocateComplex(
            String sysname,
            COMPLEX_SET_TYPE t)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("SuperDuperComplexNestedStructureNavigationHelper::LocateComplex() Begin");
            }
            // Make sure we have a valid XML complex element
            if (t == null)
                throw new ArgumentNullException("t", Resource.ResourceManager["INVARGS"]);

            // Make sure we have a vulid string
            if (sysname == null)
                throw new ArgumentNullException("sysname", Resource.ResourceManager["INVARGS"]);

            // Check for null sub complex elements to avoid wasting time and
            // resources.
            if (t.complex == null)
                return null;

            int i;

            // First let's look at this child complex element itself.
            for (i = 0; i < t.complex.Length; i++)
            {
                // Null entries in the child array are skipped here. The recursive pass below
                // passes them on as "t" and so throws ArgumentNullException.
                if (t.complex[i] != null && t.complex[i].sysname == sysname)
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info("SuperDuperComplexNestedStructureNavigationHelper::LocateComplex() End");
                    }
                    return t.complex[i];
                }
            }

            // Then explore down a level
            COMPLEX_SET_TYPE complex;
            // All direct children are checked before any grandchild, so a shallow match always
            // beats a deeper one with the same sysname. The search is breadth-first for one level,
            // then depth-first.
            for (int j = 0; j < t.complex.Length; j++)
            {
                if ((complex = this.LocateComplex(sysname, t.complex[j])) != null)
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info("SuperDuperComplexNestedStructureNavigationHelper::LocateComplex() End");
                    }
                    return complex;
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("SuperDuperComplexNestedStructureNavigationHelper::LocateComplex() End");
            }

            // If we haven't found it yet, there's nothing left to look
            // at over here.
            return null;
        }

        /// <summary>
        /// This routine locates the property element in the XML tree from a given
        /// element <paramref name="t"/> that has a "sysname" attribute matching the
        /// supplied <paramref name="sysname"/> string.
        /// </summary>
        /// <param name="sysname">
        /// The system name of the prformance element.
        /// </param>
        /// <param name="t">
        /// The XML complex element from the tree.
        /// </param>
        /// <param name="deepSearch">
        /// Whether to search beyond just our immediate children or not.
        /// </param>
        /// <returns>
        /// The XML property element that has a "sysname" attribute matching the
        /// supplied string.
        /// </returns>
        public PROPERTY_SET_TYPE LocateProperty(
            String sysname,
            COMPLEX_SET_TYPE t,
            bool deepSearch)
        {
            // Finds a property by exact, case-sensitive sysname. With deepSearch false, only the
            // properties held directly by "t" are looked at.
            if (log.IsInfoEnabled)
            {
                log.Info("SuperDuperComplexNestedStructureNavigationHelper::LocateProperty() Begin");
            }
            // Make sure we have a valid XML complex element.
            if (t == null)
                throw new ArgumentNullException("t", Resource.ResourceManager["INVARGS"]);

            // Make sure we have a valid string.
            if (sysname == null)
                throw new ArgumentNullException("sysname", Resource.ResourceManager["INVARGS"]);

            int i;

            // Look at this complex element itself.
            if (t.property != null)
            {
                for (i = 0; i < t.property.Length; i++)
                {
                    // Unlike LocateComplex, this does not skip null entries, so a null element in
                    // the property array throws NullReferenceException.
                    if (t.property[i].sysname == sysname)
                    {
                        if (log.IsInfoEnabled)
                        {
                            log.Info("SuperDuperComplexNestedStructureNavigationHelper::LocateProperty() End");
                        }
                        return t.property[i];
                    }
                }
            }

            // If we're supposed to explore the complex element
            if (deepSearch)
            {
                // No children from which to search? Get out.
                if (t.complex == null)
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info("SuperDuperComplexNestedStructureNavigationHelper::LocateProperty() End");
                    }
                    return null;
                }

                PROPERTY_SET_TYPE property;
                // Each child is searched fully, both its own properties and its descendants,
                // before the next sibling. The first hit in document order is returned.
                for (int j = 0; j < t.complex.Length; j++)
                {
                    if ((property = this.LocateProperty(sysname, t.complex[j], true)) != null)
                    {
                        if (log.IsInfoEnabled)
                        {
                            log.Info("SuperDuperComplexNestedStructureNavigationHelper::LocateProperty() End");
                        }
                        return property;
                    }
                }
            }
            if (log.IsInfoEnabled)
            {
                log.Info("SuperDuperComplexNestedStructureNavigationHelper::LocateProperty() End");
            }

            // If we haven't found it yet, there's nothing left to look
            // at over here.
            return null;
        }
    }
}
