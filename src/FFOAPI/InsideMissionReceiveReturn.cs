/*
 * Holds an inside-mission-receive reply: an is_success flag with sid, hash and header. ToString
 * prints these in declaration order, with the flag as True or False.
 */
namespace FFOAPI
{
    public class InsideMissionReceiveReturn : IFFOSession
    {
        public string sid { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public Header header { get; set; }

        public bool is_success { get; set; }

        public override string ToString()
        {
            string result = "InsideMissionReceiveReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";
            result += "header:" + header + "\r\n";
            result += "is_success:" + is_success + "\r\n";

            return result;
        }
    }
}
