/*
 * Holds a mailbox count reply whose MailCategory carries three integer counts named present, vault
 * and unnei. ToString prints sid, then the nested category as a braced block, then the hash.
 */
namespace FFOAPI
{
    public class MailboxCountReturn : IFFOSession
    {
        public string sid { get; set; }

        public MailCategory category { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string result = "MailboxCountReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "category:" + category + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";

            return result;
        }

        /// <summary>
        /// Nested here, so it is a different type from the same-named classes in the other mailbox
        /// replies even where the fields match. An unset count prints as 0.
        /// </summary>
        public class MailCategory
        {
            public int present { get; set; }

            public int vault { get; set; }

            public int unnei { get; set; }

            public override string ToString()
            {
                var result = "MailCategory:{\r\n";
                result += "present:" + present + "\r\n";
                result += "vault:" + vault + "\r\n";
                result += "unnei:" + unnei + "\r\n";
                result += "}\r\n";

                return result;
            }
        }
    }
}
