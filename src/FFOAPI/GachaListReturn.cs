/*
 * Holds a gacha list reply: sid, header, a Gachas container with area and event gacha arrays, the
 * paid_gem count, a units array and the hash. ToString prints these in declaration order. It hands
 * the two gacha arrays to the nested Gachas.ToString and expands units inline as rows numbered
 * from zero.
 */
namespace FFOAPI
{
    public class GachaListReturn : IFFOSession
    {
        public string sid { get; set; }

        public Header header { get; set; }

        public Gachas gachas { get; set; }

        /// <summary>
        /// Printed as a plain integer that defaults to 0 when absent, so a zero in the dump does
        /// not tell an unset value from a real zero.
        /// </summary>
        public int paid_gem { get; set; }

        public Unit[] units { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string result = "GachaListReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "header:" + header + "\r\n";
            result += "gachas:" + gachas + "\r\n";
            result += "paid_gem:" + paid_gem + "\r\n";
            result += "units:" + (units == null ? "null" : "\r\n");
            if (units != null)
            {
                for (var i = 0; i < units.Length; i++)
                {
                    result += "\t" + i + ": " + units[i] + "\r\n";
                }
            }

            result += "hash_json_hash:" + hash_json_hash + "\r\n";

            return result;
        }

        public class Gachas
        {
            public Gacha[] area_gacha { get; set; }

            public Gacha[] event_gacha { get; set; }

            public override string ToString()
            {
                string result = "Gachas:{\r\n";
                // Both arrays follow the same rule: null prints null after the label, and
                // otherwise every Gacha element gets a tab-indented row starting at index 0.
                result += "area_gacha:" + (area_gacha == null ? "null" : "\r\n");
                if (area_gacha != null)
                {
                    for (var i = 0; i < area_gacha.Length; i++)
                    {
                        result += "\t" + i + ": " + area_gacha[i] + "\r\n";
                    }
                }

                result += "event_gacha:" + (event_gacha == null ? "null" : "\r\n");
                if (event_gacha != null)
                {
                    for (var i = 0; i < event_gacha.Length; i++)
                    {
                        result += "\t" + i + ": " + event_gacha[i] + "\r\n";
                    }
                }

                result += "}\r\n";

                return result;
            }
        }
    }
}
