/*
 * Builds a lookup table from a key of two ids joined by an underscore to the ordered list of ids
 * stepped through to get from the first id to the second. Each list leaves out the starting id and
 * ends with the destination id. Only 10000 and 10001 appear as starting ids, so a key with any
 * other start is absent from the returned dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.game.data
{
    public class RoadLinkData
    {
        /// <summary>
        /// A new dictionary is built on every call, so a caller may change the result without
        /// affecting what later calls return.
        /// </summary>
        public static Dictionary<string, List<uint>> GetRoadLinks()
        {
            Dictionary<string, List<uint>> ret = new Dictionary<string, List<uint>>();
            // Each key is added once with Dictionary.Add, which throws on a duplicate key, and
            // then filled through the indexer, which needs that key to exist already.
            ret.Add("10000_10001" , new List<uint>());
            ret["10000_10001"].Add(10001);
            ret.Add("10000_11001" , new List<uint>());
            ret["10000_11001"].Add(11001);
            ret.Add("10000_11002" , new List<uint>());
            ret["10000_11002"].Add(11002);
            ret.Add("10000_11003" , new List<uint>());
            ret["10000_11003"].Add(11003);
            ret.Add("10000_11004" , new List<uint>());
            ret["10000_11004"].Add(11004);
            ret.Add("10000_11005" , new List<uint>());
            ret["10000_11005"].Add(11005);
            ret.Add("10000_11006" , new List<uint>());
            ret["10000_11006"].Add(11006);
            ret.Add("10000_11007" , new List<uint>());
            // From 10000, destinations 11007 to 11012 pass through 10001 first, giving two-element
            // lists such as [10001, 11007].
            ret["10000_11007"].Add(10001);
            ret["10000_11007"].Add(11007);
            ret.Add("10000_11008" , new List<uint>());
            ret["10000_11008"].Add(10001);
            ret["10000_11008"].Add(11008);
            ret.Add("10000_11009" , new List<uint>());
            ret["10000_11009"].Add(10001);
            ret["10000_11009"].Add(11009);
            ret.Add("10000_11010" , new List<uint>());
            ret["10000_11010"].Add(10001);
            ret["10000_11010"].Add(11010);
            ret.Add("10000_11011" , new List<uint>());
            ret["10000_11011"].Add(10001);
            ret["10000_11011"].Add(11011);
            ret.Add("10000_11012" , new List<uint>());
            ret["10000_11012"].Add(10001);
            ret["10000_11012"].Add(11012);
            // The reverse of the first entry: 10001 reaches 10000 directly in one step.
            ret.Add("10001_10000" , new List<uint>());
            ret["10001_10000"].Add(10000);
            ret.Add("10001_11001" , new List<uint>());
            // From 10001, destinations 11001 to 11006 pass through 10000, mirroring the table
            // above, while 11007 to 11012 are reached directly.
            ret["10001_11001"].Add(10000);
            ret["10001_11001"].Add(11001);
            ret.Add("10001_11002" , new List<uint>());
            ret["10001_11002"].Add(10000);
            ret["10001_11002"].Add(11002);
            ret.Add("10001_11003" , new List<uint>());
            ret["10001_11003"].Add(10000);
            ret["10001_11003"].Add(11003);
            ret.Add("10001_11004" , new List<uint>());
            ret["10001_11004"].Add(10000);
            ret["10001_11004"].Add(11004);
            ret.Add("10001_11005" , new List<uint>());
            ret["10001_11005"].Add(10000);
            ret["10001_11005"].Add(11005);
            ret.Add("10001_11006" , new List<uint>());
            ret["10001_11006"].Add(10000);
            ret["10001_11006"].Add(11006);
            ret.Add("10001_11007" , new List<uint>());
            ret["10001_11007"].Add(11007);
            ret.Add("10001_11008" , new List<uint>());
            ret["10001_11008"].Add(11008);
            ret.Add("10001_11009" , new List<uint>());
            ret["10001_11009"].Add(11009);
            ret.Add("10001_11010" , new List<uint>());
            ret["10001_11010"].Add(11010);
            ret.Add("10001_11011" , new List<uint>());
            ret["10001_11011"].Add(11011);
            ret.Add("10001_11012" , new List<uint>());
            ret["10001_11012"].Add(11012);
            return ret;
        }
    }
}
