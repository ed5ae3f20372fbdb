/*
 * Hashes a room contour from the ids of its walls, so the result depends on which walls it has but
 * not on their order.
 */
using Garlarel.RoomBuilderModule.Tools;
using System.Collections.Generic;
using System.Linq;

namespace Garlarel
{
    public static class RoomHashGenerator
    {
        public static string CalculateHash(RoomContour roomContour)
        {
            List<string> idsCollection = new List<string>();

            foreach(OrientedWall wall in roomContour.Walls)
            {
                idsCollection.Add(wall.Ids.id);
            }

            // Sorting removes order: ids b, a and c are joined as "a;b;c" before the MD5 step.
            List<string> idsSorted = idsCollection.OrderBy(id => id).ToList();

            string preCash = "";

            for (int i = 0; i < idsSorted.Count; i++)
            {
                preCash += idsSorted[i];
                if (i != idsSorted.Count - 1)
                    preCash += ";";
            }

            return MD5HashGenerator.GetMd5HashANSI(preCash);
        }
    }
}
