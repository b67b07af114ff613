/*
 * Filters rights to those licensed, or to those whose every dependency type is among the rights
 * given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WebCore.Data.Model.Modules;

namespace WebCore.Data.Model.Rights
{
    public static class RightsCollectionExtensions
    {
        public static IEnumerable<IRight> FilterOnLicensedRights(this IEnumerable<IRight> rights, IEnumerable<IRight> licensedRights)
        {
            // Intersect matches by Equals and GetHashCode and yields each match once.
            return rights.Intersect(licensedRights);
        }

        public static IEnumerable<IRight> FilterOnDependentRights(this IEnumerable<IRight> rights)
        {
            var rightsCollection = rights as IList<IRight> ?? rights.ToList();
            // Rights with no dependencies always pass, since All over an empty set is true.
            return rightsCollection.Where(x => x.GetDependentRights().All(rightsCollection.ContainsRightType));
        }

        public static bool ContainsRightType(this IEnumerable<IRight> rights, Type right)
        {
            return rights.Any(x => x.GetType() == right);
        }
    }
}
