/*
 * Carries only sid and the hash object, and ToString prints both as labelled lines; a null hash
 * leaves an empty value after its label.
 */
namespace FFOAPI
{
    public class MailboxAddReturn : IFFOSession
    {
        public string sid { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string result = "MailboxAddReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";

            return result;
        }
    }
}
