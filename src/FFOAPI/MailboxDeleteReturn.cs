/*
 * Holds a mailbox delete reply with sid, a per-category count block and the hash. ToString prints
 * them in that order, and the nested ToString expands the category.
 */
namespace FFOAPI
{
    public class MailboxDeleteReturn : IFFOSession
    {
        public string sid { get; set; }

        public MailCategory category { get; set; }

        public HashJsonHash hash_json_hash { get; set; }

        public override string ToString()
        {
            string result = "MailboxDeleteReturn:\r\n";
            result += "sid:" + sid + "\r\n";
            result += "category:" + category + "\r\n";
            result += "hash_json_hash:" + hash_json_hash + "\r\n";

            return result;
        }

        /// <summary>
        /// Has the same fields as the MailCategory nested in MailboxCountReturn, yet it is a
        /// distinct type, so values must be copied field by field to move between them.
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
