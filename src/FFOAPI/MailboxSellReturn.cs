/*
 * Holds a mailbox sell reply with sid, per-category counts and the hash, which ToString prints in
 * that order.
 */
namespace FFOAPI
{
    public class MailboxSellReturn : IFFOSession
    {
        public string sid { get; set; }

        public MailCategory category { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string result = "MailboxSellReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "category:" + category + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";

            return result;
        }

        /// <summary>
        /// Unlike the MailCategory types in the other mailbox replies, this one has unit and invite
        /// counts in place of unnei, four integers in all, each printing as 0 when unset.
        /// </summary>
        public class MailCategory
        {
            public int present { get; set; }

            public int vault { get; set; }

            public int unit { get; set; }

            public int invite { get; set; }

            public override string ToString()
            {
                var result = "MailCategory:{\r\n";
                result += "present:" + present + "\r\n";
                result += "vault:" + vault + "\r\n";
                result += "unit:" + unit + "\r\n";
                result += "invite:" + invite + "\r\n";
                result += "}\r\n";

                return result;
            }
        }
    }
}
