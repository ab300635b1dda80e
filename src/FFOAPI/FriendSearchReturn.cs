/*
 * Holds friend search results as an array of Friend plus sid and hash. Its ToString lists each
 * result as a tab-indented row numbered from zero, and prints null when the array is absent.
 */
namespace FFOAPI
{
    public class FriendSearchReturn : IFFOSession
    {
        public string sid { get; set; }

        public Friend[] result { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string text = "FriendSearchReturn:\r\n";
            text += "sid:" + sid + "\r\n";
            text += "result:" + (result == null ? "null" : "\r\n");
            if (result != null)
            {
                for (var i = 0; i < result.Length; i++)
                {
                    text += "\t" + i + ": " + result[i] + "\r\n";
                }
            }

            text += "hash_json_hash:" + hash_json_hash + "\r\n";

            return text;
        }
    }
}
