/*
 * Has the same fields and output layout as ReplaceAllReturn apart from the heading, but is a
 * separate type. ToString prints sid, each Party as a row numbered from zero (or null), then the
 * hash.
 */
namespace FFOAPI
{
    public class ReplaceSummonReturn : IFFOSession
    {
        public string sid { get; set; }

        public Party[] parties { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string result = "ReplaceSummonReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "parties:" + (parties == null ? "null" : "\r\n");
            if (parties != null)
            {
                for (var i = 0; i < parties.Length; i++)
                {
                    result += "\t" + i + ": " + parties[i] + "\r\n";
                }
            }

            result += "hash_json_hash:" + hash_json_hash + "\r\n";

            return result;
        }
    }
}
