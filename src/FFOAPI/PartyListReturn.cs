/*
 * Holds a list of Party entries with sid and hash. ToString prints the hash before the parties,
 * then each party as a tab-indented row numbered from zero using its own ToString, or null when
 * the array is absent.
 */
namespace FFOAPI
{
    public class PartyListReturn : IFFOSession
    {
        public string sid { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public Party[] parties { get; set; }

        public override string ToString()
        {
            string result = "PartyListReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";
            result += "parties:" + (parties == null ? "null" : "\r\n");
            if (parties != null)
            {
                for (var i = 0; i < parties.Length; i++)
                {
                    result += "\t" + i + ": " + parties[i] + "\r\n";
                }
            }

            return result;
        }
    }
}
