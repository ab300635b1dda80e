/*
 * Holds recommended friends as a Friend array with sid and hash. ToString lists each friend as a
 * row numbered from zero between the sid and hash lines, and prints null when the array is absent.
 */
namespace FFOAPI
{
    public class RecommendedListReturn : IFFOSession
    {
        public string sid { get; set; }

        public Friend[] recommended { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string text = "RecommendedListReturn:\r\n";
            text += "sid:" + sid + "\r\n";
            text += "recommended:" + (recommended == null ? "null" : "\r\n");
            if (recommended != null)
            {
                for (var i = 0; i < recommended.Length; i++)
                {
                    text += "\t" + i + ": " + recommended[i] + "\r\n";
                }
            }

            text += "hash_json_hash:" + hash_json_hash + "\r\n";

            return text;
        }
    }
}
