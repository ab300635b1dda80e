/*
 * Holds gacha data: rarity weights, item and pickup lists, a consumes object and the hash.
 * ToString writes sid, then expands each of the three arrays into rows numbered from zero using
 * the nested types' ToString, then appends consumes and the hash through their own text. Each
 * nested type prints as a braced block of label:value lines.
 */
namespace FFOAPI
{
    public class GachaDataReturn : IFFOSession
    {
        public string sid { get; set; }

        public GachaRarityWeights[] rarity_weights { get; set; }

        public GachaItems[] items { get; set; }

        public GachaPickups[] pickups { get; set; }

        public GachaConsumes consumes { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string result = "GachaDataReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "rarity_weights:" + (rarity_weights == null ? "null" : "\r\n");
            if (rarity_weights != null)
            {
                for (var i = 0; i < rarity_weights.Length; i++)
                {
                    // Each nested block already ends with CRLF, so the extra CRLF here leaves a
                    // blank line between entries. For example, rarity 3 with weight 10 prints a
                    // tab, "0: GachaRarityWeights:{", then rarity:3, weight:10, the brace line and
                    // a blank line.
                    result += "\t" + i + ": " + rarity_weights[i] + "\r\n";
                }
            }

            result += "items:" + (items == null ? "null" : "\r\n");
            if (items != null)
            {
                for (var i = 0; i < items.Length; i++)
                {
                    result += "\t" + i + ": " + items[i] + "\r\n";
                }
            }

            result += "pickups:" + (pickups == null ? "null" : "\r\n");
            if (pickups != null)
            {
                for (var i = 0; i < pickups.Length; i++)
                {
                    result += "\t" + i + ": " + pickups[i] + "\r\n";
                }
            }

            result += "consumes:" + consumes + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";

            return result;
        }

        /// <summary>
        /// Pairs an integer rarity with an integer weight. Both default to 0 when unset and print
        /// on separate lines inside braces.
        /// </summary>
        public class GachaRarityWeights
        {
            public int rarity { get; set; }

            public int weight { get; set; }

            public override string ToString()
            {
                var result = "GachaRarityWeights:{\r\n";
                result += "rarity:" + rarity + "\r\n";
                result += "weight:" + weight + "\r\n";
                result += "}\r\n";

                return result;
            }
        }

        /// <summary>
        /// GachaItems and GachaPickups have identical fields and output apart from the heading, yet
        /// they are separate types, so an array of one cannot be assigned to the other.
        /// </summary>
        public class GachaItems
        {
            public string kind { get; set; }

            public int item_id { get; set; }

            public int count { get; set; }

            public override string ToString()
            {
                var result = "GachaItems:{\r\n";
                result += "kind:" + kind + "\r\n";
                result += "item_id:" + item_id + "\r\n";
                result += "count:" + count + "\r\n";
                result += "}\r\n";

                return result;
            }
        }

        public class GachaPickups
        {
            public string kind { get; set; }

            public int item_id { get; set; }

            public int count { get; set; }

            public override string ToString()
            {
                var result = "GachaPickups:{\r\n";
                result += "kind:" + kind + "\r\n";
                result += "item_id:" + item_id + "\r\n";
                result += "count:" + count + "\r\n";
                result += "}\r\n";

                return result;
            }
        }
    }
}
